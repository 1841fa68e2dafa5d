/*
 * Compile-time constants shared across the app: circular-progress colour limits, the package names
 * of two apps, per-platform deep-link URL prefixes, App Store links and the key of an Android push
 * intent extra.
 */
namespace Brarelio.App.Shopfloor.Common
{
    public class Constants
    {
        public const int CIRCULAR_PROGRESS_COLOR_TOP_MIDDLE_LIMIT = 60;
        public const int CIRCULAR_PROGRESS_COLOR_LOW_MIDDLE_LIMIT = 10;

        public const string PACKAGENAME_SHOPFLOOR = "velbefen.Mobile.TIGmobile";
        public const string PACKAGENAME_LOGBOOK = "velbefen.Mobile.Logbook";

        /// <summary>
        /// Each prefix ends in '?' so query parameters can be appended directly; Android uses https
        /// prefixes while iOS uses custom schemes.
        /// </summary>
        public const string ANDROID_URL_SCHEMES_SHOPFLOOR = "https://brarelio.app.shopfloor?";
        public const string ANDROID_URL_SCHEMES_LOGBOOK = "https://brarelio.app.logbook?";
        public const string IOS_URL_SCHEMES_SHOPFLOOR = "brarelio.app.shopfloor://?";
        public const string IOS_URL_SCHEMES_LOGBOOK = "brarelio.app.logbook://?";

        public const string IOS_SHOPFLOOR_STORE_URL = "https://apps.apple.com/us/app/brarelio-shopfloor/idAPP_STORE_ID?ls=1";
        public const string IOS_LOGBOOK_STORE_URL = "https://apps.apple.com/us/app/brarelio-shopfloor/idAPP_STORE_ID?ls=1";

        public const string ANDROID_PUSH_INTENT_EXTRA_DEVICEID = "deviceId";
    }
}
