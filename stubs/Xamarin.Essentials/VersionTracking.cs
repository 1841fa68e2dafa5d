// Stand-in for Xamarin.Essentials.VersionTracking: the installed package's version name and code.
#if __ANDROID__
using Android.App;
#endif

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        public static string CurrentVersion
        {
            get
            {
#if __ANDROID__
                return Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;
#else
                throw new NotImplementedInReferenceAssemblyException();
#endif
            }
        }

        public static string CurrentBuild
        {
            get
            {
#if __ANDROID__
                return Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).LongVersionCode.ToString(System.Globalization.CultureInfo.InvariantCulture);
#else
                throw new NotImplementedInReferenceAssemblyException();
#endif
            }
        }
    }
}
