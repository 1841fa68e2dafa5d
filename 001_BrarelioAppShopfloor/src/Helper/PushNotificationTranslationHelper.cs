using System.Collections.Generic;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Localization;

namespace Brarelio.App.Shopfloor.Helper
{
    /// <summary>
    /// Saves notification type names in translated and language dependent form in shared settings.
    /// So the backend can force push notification with the notification text in users language without any hardcoded texts. 
    /// Backend does not know anything about user specific language and needs a pre prepared texts.
    /// </summary>
    public class PushNotificationTranslationHelper
    {
        public const string KEY_PREFIX = "PushNotificationTranslations" + ".";

        // We also add language information independent keys of predefined notification types
        // Required so we can build common pushnotification translations on android side
        public const string KEY_DEVICE = "Device";

        public const string KEY_CULTURECODE = "CultureCode";

        public const string KEY_CUSTOM = "Custom";

        /// <summary>
        /// Writes pushnotification translations to shared storage.
        /// </summary>
        public static void WriteTranslations(ISharedDataPlatform sharedDataPlatform)
        {
            // Each key is the prefix plus the enum name, e.g.
            // "PushNotificationTranslations.Alarms". The texts come from AppResources.Culture.
            sharedDataPlatform.SaveData(KEY_PREFIX + InfoTypeKey.Alarms, AppResources.ALARMS);
            sharedDataPlatform.SaveData(KEY_PREFIX + InfoTypeKey.CycleTimeFast, AppResources.PRODUCTION_FASTER);
            sharedDataPlatform.SaveData(KEY_PREFIX + InfoTypeKey.CycleTimeSlow, AppResources.PRODUCTION_SLOWER);
            sharedDataPlatform.SaveData(KEY_PREFIX + InfoTypeKey.Downreason, AppResources.DOWNTIME_REASON);
            sharedDataPlatform.SaveData(KEY_PREFIX + InfoTypeKey.MachineLockTrigger, AppResources.MACHINE_LOCK);
            sharedDataPlatform.SaveData(KEY_PREFIX + InfoTypeKey.OrderDeliveryDateExceeds, AppResources.DELIVERY_DATE_EXCEEDED);
            sharedDataPlatform.SaveData(KEY_PREFIX + InfoTypeKey.ProcessValues, AppResources.PROCESS_VALUES);
            sharedDataPlatform.SaveData(KEY_PREFIX + InfoTypeKey.ProductionStatusTrigger, AppResources.PRODUCTION_STOPPED);
            sharedDataPlatform.SaveData(KEY_PREFIX + InfoTypeKey.ProgressOfOrder, AppResources.PROGRESS_OF_ORDER);

            // Following keys are language information independent, we only need one key for every language
            sharedDataPlatform.SaveData(KEY_PREFIX + KEY_DEVICE, AppResources.DEVICE);
            // AppResources.Culture must be set before this call, since its language name is read
            // directly; the stored code is two letters, e.g. "de".
            sharedDataPlatform.SaveData(KEY_PREFIX + KEY_CULTURECODE, AppResources.Culture.TwoLetterISOLanguageName);
        }

        /// <summary>
        /// Writes custom notification type translations to shared storage.
        /// </summary>
        public static void WriteCustomNotificationTypeTranslations(ISharedDataPlatform sharedDataPlatform, Dictionary<string, string> customNotificationTypes)
        {
            foreach (var kvp in customNotificationTypes)
            {
                // Custom keys get a second segment, e.g.
                // "PushNotificationTranslations.Custom.<key>". Types absent from the dictionary
                // are not removed here, and an empty dictionary writes nothing.
                sharedDataPlatform.SaveData(KEY_PREFIX + KEY_CUSTOM + "." + kvp.Key, kvp.Value);
            }
        }
    }
}
