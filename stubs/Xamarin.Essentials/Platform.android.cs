// Stand-in for Xamarin.Essentials.Platform (Android part): remembers the current activity.
#if __ANDROID__
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            CurrentActivity = activity;
        }

        // Essentials' own permission requests are not used here, so no request waits for this
        // result; the other handlers complete theirs.
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
#endif
