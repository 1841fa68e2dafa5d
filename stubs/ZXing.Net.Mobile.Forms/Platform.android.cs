// Stand-in for ZXing.Net.Mobile.Forms.Android.Platform and ZXing.Net.Mobile.Android.PermissionsHandler.
#if __ANDROID__
using Android.Content.PM;

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        // Keeps the scanner's Android assembly (and its renderer) loaded.
        public static void Init()
        {
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        // The scanner asks for no permission itself (the app asks before it opens the scanner),
        // so no request of its own waits for this result.
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}
#endif
