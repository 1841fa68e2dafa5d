// Not an Android API: the phone under the Android stand-in. It holds the state the device console
// (stubs/AndroidDevice) drives and shows: the installed app, its data folder, the activity stack,
// network, night mode, notification permission, installed apps, camera picture, system windows
// (dialogs, permission prompts), toasts, started intents and posted notifications.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;

namespace Android.Emulator
{
    public static class Phone
    {
        static bool s_NightMode;
        static string s_CameraPicture;

        internal static readonly List<Activity> Activities = new List<Activity>();
        internal static readonly List<IWindow> Windows = new List<IWindow>();
        internal static readonly List<string> Events = new List<string>();
        internal static readonly Configuration SystemConfiguration = new Configuration { FontScale = 1f, UiMode = UiMode.TypeNormal | UiMode.NightNo };
        static List<Target> s_Targets = new List<Target>();

        public static AppPackage App { get; private set; }

        public static string DataDirectory { get; private set; }

        internal static Android.App.Application Application { get; private set; }

        public static readonly HashSet<string> InstalledPackages = new HashSet<string>();

        public static readonly List<PostedNotification> Notifications = new List<PostedNotification>();

        internal static readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();

        internal static readonly List<Android.Hardware.Camera> OpenCameras = new List<Android.Hardware.Camera>();

        public static bool NotificationsEnabled { get; set; } = true;

        /// <summary>The app's Firebase registration token, the last one handed to it.</summary>
        public static string FirebaseToken { get; set; }

        static string FirebaseTokenFile => Path.Combine(DataDirectory, "firebase-token");

        /// <summary>The network switch: off, the connectivity manager has no active network and
        /// outgoing HTTP fails.</summary>
        public static bool NetworkConnected { get; set; } = true;

        /// <summary>The system's dark theme setting; a change reaches the running activity as a
        /// configuration change (it is recreated unless its manifest entry handles uiMode).</summary>
        public static bool NightMode
        {
            get => s_NightMode;
            set
            {
                if (s_NightMode == value)
                    return;
                s_NightMode = value;
                SystemConfiguration.UiMode = (SystemConfiguration.UiMode & ~UiMode.NightMask) | (value ? UiMode.NightYes : UiMode.NightNo);
                if (Application != null)
                    Application.BaseResources.Configuration.UpdateFrom(SystemConfiguration);
                var top = CurrentActivity;
                if (top != null)
                {
                    if (top.Info?.HandlesUiMode == true)
                        top.DispatchConfigurationChanged(SystemConfiguration);
                    else
                        Recreate(top);
                }
            }
        }

        /// <summary>The picture in front of the camera: an image file, handed to every open camera.</summary>
        public static string CameraPicture
        {
            get => s_CameraPicture;
            set
            {
                s_CameraPicture = value;
                foreach (var camera in OpenCameras.ToList())
                    camera.DeliverFrame();
            }
        }

        public static Activity CurrentActivity => Activities.Count > 0 ? Activities[Activities.Count - 1] : null;

        public static void SetLocale(string name)
        {
            SystemConfiguration.Locale = new Java.Util.Locale(name);
        }

        /// <summary>Installs the app with its data folder and creates its Application context.
        /// Outgoing HTTP follows the network switch from here on.</summary>
        public static void Boot(AppPackage app, string dataDirectory)
        {
            App = app;
            DataDirectory = dataDirectory;
            Directory.CreateDirectory(dataDirectory);
            HttpClient.DefaultProxy = new NetworkSwitchProxy();
            Application = (Android.App.Application)Activator.CreateInstance(app.ApplicationType ?? typeof(Android.App.Application));
            Application.Attach(new ContextImpl(new Resources(new Configuration(SystemConfiguration))));
            Application.OnCreate();
            // Firebase hands the app its first token at its first start; the data folder keeps it.
            if (File.Exists(FirebaseTokenFile))
                FirebaseToken = File.ReadAllText(FirebaseTokenFile);
            else
                DeliverToken(Guid.NewGuid().ToString("N"));
        }

        /// <summary>Starts the activity an intent names, as the launcher or another app would.</summary>
        public static void StartActivity(Intent intent)
        {
            var component = intent.Component;
            if (component == null && intent.Package == null)
            {
                component = App?.Activities.FirstOrDefault(a => a.Accepts(intent))?.Type;
            }

            var info = App?.Activities.FirstOrDefault(a => a.Type == component);
            if (component == null || info == null)
            {
                Events.Add($"started: {intent.Action}{(intent.Data != null ? " " + intent.Data : "")}{(intent.Package != null ? " (" + intent.Package + ")" : "")}");
                return;
            }

            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                var existing = Activities.FindIndex(a => a.GetType() == component);
                if (existing >= 0)
                {
                    for (var i = Activities.Count - 1; i >= existing; i--)
                        Destroy(Activities[i]);
                }
            }

            var previous = CurrentActivity;
            previous?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(component);
            activity.Info = info;
            activity.Intent = intent;
            Activities.Add(activity);
            activity.PerformCreate(Application, null);
            previous?.PerformStop();
        }

        /// <summary>Removes a finished activity; the one below comes back to the front.</summary>
        internal static void Finish(Activity activity)
        {
            var wasTop = CurrentActivity == activity;
            Destroy(activity);
            if (wasTop)
                CurrentActivity?.PerformRestart();
        }

        static void Destroy(Activity activity)
        {
            if (!Activities.Remove(activity))
                return;
            activity.PerformPause();
            activity.PerformStop();
            activity.PerformDestroy();
            Windows.RemoveAll(w => w.Owner == activity);
        }

        static void Recreate(Activity activity)
        {
            var index = Activities.IndexOf(activity);
            Destroy(activity);
            var again = (Activity)Activator.CreateInstance(activity.GetType());
            again.Info = activity.Info;
            again.Intent = activity.Intent;
            Activities.Insert(index, again);
            again.PerformCreate(Application, null);
        }

        /// <summary>The back key: the top system window, else the top activity.</summary>
        public static void Back()
        {
            if (Windows.Count > 0)
            {
                Windows[Windows.Count - 1].OnBack();
                return;
            }
            CurrentActivity?.OnBackPressed();
        }

        static Firebase.Messaging.FirebaseMessagingService s_MessagingService;

        // The manifest's messaging service, created on the first message and kept running.
        static Firebase.Messaging.FirebaseMessagingService MessagingService()
        {
            if (s_MessagingService == null)
            {
                var info = App.FindService("com.google.firebase.MESSAGING_EVENT")
                    ?? throw new InvalidOperationException("The manifest declares no com.google.firebase.MESSAGING_EVENT service.");
                s_MessagingService = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(info.Type);
                s_MessagingService.PerformCreate();
            }
            return s_MessagingService;
        }

        /// <summary>A Firebase data message for the app.</summary>
        public static void DeliverMessage(IDictionary<string, string> data) =>
            MessagingService().OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));

        /// <summary>A new Firebase registration token for the app.</summary>
        public static void DeliverToken(string token)
        {
            FirebaseToken = token;
            File.WriteAllText(FirebaseTokenFile, token);
            MessagingService().OnNewToken(token);
        }

        /// <summary>Taps notification N of the list (1-based): sends its intent; an auto-cancel one goes away.</summary>
        public static bool OpenNotification(int number)
        {
            PostedNotification posted;
            lock (Notifications)
            {
                if (number < 1 || number > Notifications.Count)
                    return false;
                posted = Notifications[number - 1];
                if (posted.Notification.AutoCancel)
                    Notifications.Remove(posted);
            }
            posted.Notification.ContentIntent?.Send();
            return true;
        }

        /// <summary>Another app shares plain text with this one.</summary>
        public static void Share(string subject, string text)
        {
            var intent = new Intent(Intent.ActionSend) { Type = "text/plain" };
            intent.PutExtra(Intent.ExtraSubject, subject);
            intent.PutExtra(Intent.ExtraText, text);
            StartActivity(intent.AddFlags(ActivityFlags.NewTask));
        }

        internal static void ShowWindow(IWindow window) => Windows.Add(window);

        internal static void CloseWindow(IWindow window) => Windows.Remove(window);

        /// <summary>A dialog or prompt is shown and waits for the user's answer.</summary>
        public static bool WaitsForUser => Windows.Count > 0;

        /// <summary>Draws the screen: the top activity, then system windows, then toasts and other
        /// one-time events. Only the topmost window takes touches, so only it is numbered.</summary>
        public static string Draw()
        {
            var screen = new Screen();
            var top = CurrentActivity;
            screen.Interactive = Windows.Count == 0;
            if (top == null)
                screen.Line("home screen");
            else if (top is IScreenContent content)
                content.Draw(screen);
            else
                screen.Line("activity: " + top.GetType().Name);

            for (var i = 0; i < Windows.Count; i++)
            {
                screen.Interactive = i == Windows.Count - 1;
                Windows[i].Draw(screen);
            }

            screen.Interactive = true;
            foreach (var line in Events)
                screen.Line(line);
            Events.Clear();
            s_Targets = screen.Targets;
            return screen.ToString();
        }

        /// <summary>The element numbered N on the last drawn screen.</summary>
        public static Target GetTarget(int number) =>
            number >= 1 && number <= s_Targets.Count ? s_Targets[number - 1] : null;

        /// <summary>A one-time line under the screen, such as a toast.</summary>
        internal static void Show(string line) => Events.Add(line);

        internal static string GrantedPermissionsFile => Path.Combine(DataDirectory, "granted_permissions.txt");

        internal static bool IsGranted(string permission) =>
            File.Exists(GrantedPermissionsFile) && File.ReadAllLines(GrantedPermissionsFile).Contains(permission);

        internal static void Grant(string permission)
        {
            if (!IsGranted(permission))
                File.AppendAllLines(GrantedPermissionsFile, new[] { permission });
        }

        // Sends outgoing HTTP straight out while the network is on; while it is off, through a
        // proxy address on which nothing listens, so the request fails as without a network.
        sealed class NetworkSwitchProxy : IWebProxy
        {
            public ICredentials Credentials { get; set; }

            public System.Uri GetProxy(System.Uri destination) => new System.Uri("http://127.0.0.1:9");

            public bool IsBypassed(System.Uri host) => NetworkConnected;
        }
    }

    /// <summary>A notification the app posted, as the notification shade lists it.</summary>
    public sealed class PostedNotification
    {
        internal PostedNotification(int id, Notification notification)
        {
            Id = id;
            Notification = notification;
        }

        public int Id { get; }

        public Notification Notification { get; }
    }
}
