// Stand-in for Android.Content.Context, ContextWrapper and the platform's context
// implementation (Mono.Android). Every context of the app shares the app's data folder.
using System;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Emulator;

namespace Android.Content
{
    public enum PackageContextFlags
    {
        IncludeCode = 1,
        IgnoreSecurity = 2
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string ConnectivityService = "connectivity";

        public abstract string PackageName { get; }

        public abstract ApplicationInfo ApplicationInfo { get; }

        public abstract Resources Resources { get; }

        public abstract Resources.Theme Theme { get; }

        public abstract PackageManager PackageManager { get; }

        public abstract Context ApplicationContext { get; }

        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);

        public abstract Java.Lang.Object GetSystemService(string name);

        public abstract void StartActivity(Intent intent);

        public abstract Context CreatePackageContext(string packageName, PackageContextFlags flags);

        public abstract Context CreateConfigurationContext(Configuration overrideConfiguration);
    }

    public class ContextWrapper : Context
    {
        public Context BaseContext { get; private set; }

        protected virtual void AttachBaseContext(Context @base)
        {
            BaseContext = @base;
        }

        internal void Attach(Context @base) => AttachBaseContext(@base);

        public override string PackageName => BaseContext.PackageName;

        public override ApplicationInfo ApplicationInfo => BaseContext.ApplicationInfo;

        public override Resources Resources => BaseContext.Resources;

        public override Resources.Theme Theme => BaseContext.Theme;

        public override PackageManager PackageManager => BaseContext.PackageManager;

        public override Context ApplicationContext => BaseContext.ApplicationContext;

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => BaseContext.GetSharedPreferences(name, mode);

        public override Java.Lang.Object GetSystemService(string name) => BaseContext.GetSystemService(name);

        public override void StartActivity(Intent intent) => BaseContext.StartActivity(intent);

        public override Context CreatePackageContext(string packageName, PackageContextFlags flags) => BaseContext.CreatePackageContext(packageName, flags);

        public override Context CreateConfigurationContext(Configuration overrideConfiguration) => BaseContext.CreateConfigurationContext(overrideConfiguration);
    }

    // The platform's context: the app's package, its resources with one configuration, and the
    // system services.
    sealed class ContextImpl : Context
    {
        readonly Resources _Resources;
        readonly Resources.Theme _Theme;

        public ContextImpl(Resources resources)
        {
            _Resources = resources;
            _Theme = new Resources.Theme(resources);
        }

        public override string PackageName => Phone.App.PackageName;

        /// <summary>
        /// A fresh, unfilled ApplicationInfo for each context, whereas Android fills it with the
        /// app's package data.
        /// </summary>
        public override ApplicationInfo ApplicationInfo { get; } = new ApplicationInfo();

        public override Resources Resources => _Resources;

        public override Resources.Theme Theme => _Theme;

        public override PackageManager PackageManager { get; } = new PackageManager();

        public override Context ApplicationContext => Phone.Application;

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferencesFile.Open(name);

        /// <summary>
        /// Knows only the notification and connectivity services and gives null for any other name,
        /// where Android returns a service for each name it defines.
        /// </summary>
        public override Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService:
                    return NotificationManager.FromContext(this);
                case ConnectivityService:
                    return new Android.Net.ConnectivityManager();
                default:
                    return null;
            }
        }

        // Started outside an activity: Android asks for NewTask here. The system starts it on the
        // main thread.
        public override void StartActivity(Intent intent)
        {
            if ((intent.Flags & ActivityFlags.NewTask) == 0)
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => Phone.StartActivity(intent));
        }

        /// <summary>
        /// Only the app's own package is known, so any other name throws NameNotFoundException and
        /// the flags are ignored; Android returns a context for any installed package.
        /// </summary>
        public override Context CreatePackageContext(string packageName, PackageContextFlags flags)
        {
            if (packageName != PackageName)
                throw new PackageManager.NameNotFoundException(packageName);
            return new ContextImpl(_Resources);
        }

        // The new context's configuration is the system's, with the defined fields of the
        // override applied (fields left undefined, such as a reset night mode, keep the system's).
        public override Context CreateConfigurationContext(Configuration overrideConfiguration)
        {
            var configuration = new Configuration(Phone.SystemConfiguration);
            configuration.UpdateFrom(overrideConfiguration);
            return new ContextImpl(new Resources(configuration));
        }
    }
}

namespace Android.Util
{
    public class AndroidRuntimeException : Exception
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }
}
