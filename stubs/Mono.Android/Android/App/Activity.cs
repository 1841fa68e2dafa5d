// Stand-in for Android.App.Activity and Android.Views.ContextThemeWrapper (Mono.Android): an
// activity of the phone's activity stack with its lifecycle, theme, permission requests and
// the back key.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Emulator;
using Android.OS;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        /// <summary>The theme style resource set last (0 for the manifest's).</summary>
        public int ThemeResId { get; private set; }

        /// <summary>
        /// Only records the id; Android also applies the style to the context's theme, which this
        /// stub leaves untouched.
        /// </summary>
        public virtual void SetTheme(int resid)
        {
            ThemeResId = resid;
        }
    }
}

namespace Android.App
{
    public class Activity : Android.Views.ContextThemeWrapper
    {
        public Intent Intent { get; set; }

        public Application Application { get; private set; }

        public bool IsFinishing { get; private set; }

        internal ComponentInfo Info { get; set; }

        /// <summary>
        /// The lifecycle callbacks are empty here and nothing checks that an override calls its
        /// base, unlike Android, which throws SuperNotCalledException when an override of OnCreate,
        /// OnStart or the other callbacks skips the base call.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            RunOnUiThread(() => Phone.Finish(this));
        }

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                new Handler(Looper.MainLooper).Post(action);
        }

        // From an activity no NewTask flag is needed.
        public override void StartActivity(Intent intent) => RunOnUiThread(() => Phone.StartActivity(intent));

        public Permission CheckSelfPermission(string permission) =>
            Phone.IsGranted(permission) ? Permission.Granted : Permission.Denied;

        /// <summary>Shows the system's prompt for each permission not yet granted; the answers come
        /// back through OnRequestPermissionsResult on the main thread.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            RunOnUiThread(() =>
            {
                var results = permissions.Select(CheckSelfPermission).ToArray();
                var pending = new Queue<int>(Enumerable.Range(0, permissions.Length).Where(i => results[i] != Permission.Granted));
                void Next()
                {
                    if (pending.Count == 0)
                    {
                        OnRequestPermissionsResult(requestCode, permissions, results);
                        return;
                    }
                    var index = pending.Dequeue();
                    Phone.ShowWindow(new PermissionPrompt(this, permissions[index], granted =>
                    {
                        if (granted)
                            Phone.Grant(permissions[index]);
                        results[index] = granted ? Permission.Granted : Permission.Denied;
                        Next();
                    }));
                }
                Next();
            });
        }

        internal void PerformCreate(Application application, Bundle savedInstanceState)
        {
            Application = application;
            Attach(new ContextImpl(new Resources(new Configuration(Phone.SystemConfiguration))));
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }

        internal void PerformRestart()
        {
            OnRestart();
            OnStart();
            OnResume();
        }

        internal void PerformPause() => OnPause();

        internal void PerformStop() => OnStop();

        internal void PerformDestroy() => OnDestroy();

        internal void DispatchConfigurationChanged(Configuration configuration)
        {
            Resources.Configuration.UpdateFrom(configuration);
            OnConfigurationChanged(Resources.Configuration);
        }

        // The system's runtime permission dialog.
        sealed class PermissionPrompt : IWindow
        {
            readonly string _Permission;
            readonly Action<bool> _Answer;

            public PermissionPrompt(Activity owner, string permission, Action<bool> answer)
            {
                Owner = owner;
                _Permission = permission;
                _Answer = answer;
            }

            public object Owner { get; }

            public void Draw(Screen screen)
            {
                var what = _Permission == Manifest.Permission.Camera ? "take pictures and record video" : "use " + _Permission;
                screen.Line($"permission: Allow {Phone.App.Label} to {what}?");
                screen.Depth++;
                screen.Line("Allow", new Target { Tap = () => Close(true) });
                screen.Line("Deny", new Target { Tap = () => Close(false) });
                screen.Depth--;
            }

            public void OnBack() => Close(false);

            void Close(bool granted)
            {
                Phone.CloseWindow(this);
                _Answer(granted);
            }
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        /// <summary>
        /// Holds only the camera permission, while Android's class defines a constant for each
        /// platform permission.
        /// </summary>
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
        }
    }
}
