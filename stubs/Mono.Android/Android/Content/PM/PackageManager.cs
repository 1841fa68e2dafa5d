// Stand-in for Android.Content.PM.PackageManager, PackageInfo, ApplicationInfo and the activity
// attribute enums (Mono.Android): the installed app and the other apps the phone has.
using System;
using Android.Emulator;

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags
    {
        None = 0
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
        UiMode = 0x200
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        // The first id Android gives to installed apps.
        public int Uid => 10000;
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }

        public long LongVersionCode { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Phone.App.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo { VersionName = Phone.App.VersionName, LongVersionCode = Phone.App.VersionCode };
        }

        /// <summary>The intent that opens an installed app as its launcher icon does; null when it is not installed.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            if (packageName == Phone.App.PackageName && Phone.App.LauncherActivity != null)
                return new Intent(null, Phone.App.LauncherActivity.Type) { Action = Intent.ActionMain };
            if (packageName != null && Phone.InstalledPackages.Contains(packageName))
                return new Intent(Intent.ActionMain) { Package = packageName };
            return null;
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
