/*
 * Hosts the Xamarin.Forms app in a portrait activity. OnCreate shows a toast for any shared text
 * and reads an optional deviceId extra. It then initializes the plugins and Forms and loads the
 * app with that id. After that it applies the stored theme and keeps following theme changes,
 * checks for Play Services, and registers the notification channel. Permission results are passed
 * to each permission library in use, and the base context is rebuilt so the system font scale is
 * not applied.
 */
using Acr.UserDialogs;
using Android.OS;
using CarouselView.FormsPlugin.Droid;
using Plugin.Permissions;
using Brarelio.App.Shopfloor.Common.Dependency;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.Common.App.Themes.Android;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Xamarin.Forms;
using ZXing.Net.Mobile.Android;
using Android.Content;
using Android;
using Toast = Android.Widget.Toast;
using Android.Gms.Common;
using Xamarin.Essentials;
using AndroidApp = Android.App;
using AndroidContent = Android.Content;

// Ignore Spelling: App Android

namespace Brarelio.App.Shopfloor.Droid
{
    [AndroidApp.Activity(Label = "shopfloor", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = AndroidContent.PM.ConfigChanges.Orientation | AndroidContent.PM.ConfigChanges.ScreenSize, ScreenOrientation = AndroidContent.PM.ScreenOrientation.Portrait)]

    [AndroidApp.IntentFilter(new[] { Intent.ActionSend }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataMimeType = "text/plain")]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        // Set at the start of OnCreate so other code can reach the running activity. It refers to
        // the most recently created instance.
        internal static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Instance = this;

            // Set before base.OnCreate so the Forms AppCompat host uses these layouts for its tab
            // bar and toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            // Handles an ACTION_SEND share matched by the intent filter. If shared text is
            // present, its subject is shown briefly as a toast, or a placeholder when no subject
            // was sent.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra(Intent.ExtraText)))
            {
                string subject = Intent.GetStringExtra(Intent.ExtraSubject) ?? "subject not available";
                Toast.MakeText(this, subject, Android.Widget.ToastLength.Long).Show();
            }


            string deviceIdFromIntent = null;
            // Stays null unless the launching intent carries a deviceId extra. The value is passed
            // to the App constructor below.
            if (Intent != null && Intent.HasExtra("deviceId"))
            {
                deviceIdFromIntent = Intent.GetStringExtra("deviceId");
            }

            // The flag must be set before Forms.Init to enable the experimental CollectionView.
            Xamarin.Forms.Forms.SetFlags("CollectionView_Experimental");
            UserDialogs.Init(this);
            Brarelio.Common.App.Themes.Android.Platform.Init();
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            CarouselViewRenderer.Init();
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            LoadApplication(new global::Brarelio.App.Shopfloor.App(deviceIdFromIntent));

            IDependencyService dependencyService = Xamarin.Forms.DependencyService.Get<IDependencyService>();
            IThemeManager themeManager = dependencyService.Get<IThemeManager>();
            // Applies the theme the manager holds now, then subscribes so that later changes
            // switch between the dark and light styles.
            SetBrarelioTheme(themeManager.Theme);
            themeManager.ThemeChanged += ThemeManager_ThemeChanged;

            IsPlayServiceAvailable();
            CreateNotificationChannel();
        }

        private void ThemeManager_ThemeChanged(object sender, ThemeChangedEventArgs e)
        {
            SetBrarelioTheme(e.Theme);
        }

        private void SetBrarelioTheme(Theme theme)
        {
            if (theme == Brarelio.Common.App.Themes.Abstractions.Common.Theme.Dark)
            {
                this.SetTheme(Resource.Style.MainTheme_Dark);
            }
            else
            {
                this.SetTheme(Resource.Style.MainTheme_Light);
            }
        }

        /// <summary>
        /// Check if play service are available on the device.
        /// </summary>
        /// <returns><c>true</c>, if play service is available, <c>false</c> otherwise.</returns>
        private bool IsPlayServiceAvailable()
        {
            var resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);

            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    var resultMessage = GoogleApiAvailability.Instance.GetErrorString(resultCode);
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Create notification channel, if device api level meets
        /// </summary>
        private void CreateNotificationChannel()
        {
            // Channels exist only from API 26 onward. On older versions no channel is needed, so
            // nothing is created.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                return;
            }

            var name = NotificationConstants.NotificationChannelName;

            //Notification channel Description
            var desc = string.Empty;
            // The constant serves as both the channel id and its visible name, so notifications
            // must be posted with that same id.
            var channel = new AndroidApp.NotificationChannel(name, name, AndroidApp.NotificationImportance.Default)
            {
                Description = desc
            };

            //Notification channel Creation
            var notificationManager = (AndroidApp.NotificationManager)GetSystemService(global::Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            // Forwards the result to Essentials and both permission plugins before the base call,
            // so whichever library made the request can finish its pending check.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void AttachBaseContext(Android.Content.Context @base)
        {
            var configuration = @base.Resources.Configuration;
            // Resets the configuration to its defaults and pins FontScale at 1, so text is sized
            // as if the system font scale were 100%.
            configuration.SetToDefaults();
            configuration.FontScale = 1f;
            var context = @base.CreateConfigurationContext(configuration);
            base.AttachBaseContext(context);
        }
    }
}
