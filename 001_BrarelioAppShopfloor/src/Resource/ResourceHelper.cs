/*
 * String constants for colors, login imagery and icons, plus helpers that turn a raw state or
 * reason id into display text. Each helper checks the id against a few fixed sentinel values. A
 * sentinel is replaced by localized placeholder text, or by an empty string for a zero down
 * reason. Any other id returns the supplied name unchanged.
 */
using Xamarin.Forms;

using Brarelio.App.Shopfloor.Localization;

namespace Brarelio.App.Shopfloor.Resource
{
    public static class ResourceHelper
    {
        public const string COLOR_APP = "AppColor";
        public const string COLOR_THEME = "ThemeColor";
        public const string COLOR_COLLECTIONVIEW_ITEM = "CollectionViewItemColor";
        public const string COLOR_TEXT_STANDARD = "TextColorStandard";
        public const string COLOR_TEXT_LIGHT = "TextColorLight";
        public const string COLOR_TEXT_LIGHT_2 = "TextColorLight2";
        public const string COLOR_TEXT_POSITIVE_VALUE = "TextColorPositiveValue";
        public const string COLOR_TEXT_NEGATIVE_VALUE = "TextColorNegativeValue";
        public const string COLOR_NAVIGATION_BAR_UNSELECTED_ITEM = "ColorNavigationBarUnselectedItem";
        public const string COLOR_PROGRESS_TOP_VALUE = "ProgressColorTopValue";
        public const string COLOR_PROGRESS_MIDDLE_VALUE = "ProgressColorMiddleValue";
        public const string COLOR_PROGRESS_LOW_VALUE = "ProgressColorLowValue";
        public const string COLOR_PROGRESS_BACKGROUND = "BackgroundColorCircularProgressbar";
        public const string COLOR_TEXT_INFO_CIRCLE_INACTIVE = "TextColorInfoCircleInactive";

        public const string BACKGROUND_LOGIN = "LoginBackground";
        public const string LOGO_LOGIN_PRODUCT = "ProductLogoLogin";

        public const string ICON_INFO = "IconInfo";
        public const string ICON_HELP = "IconHelp";
        public const string ICON_SETTINGS = "IconSettings";
        public const string ICON_LOGOUT = "IconLogout";
        public const string ICON_FAVORITE = "IconFavorite";
        public const string ICON_GROUPS = "IconGroups";
        public const string ICON_ALL_MACHINE = "IconAllMachines";
        public const string ICON_FAVORITE_ACTIVE = "IconFavoriteActive";
        public const string ICON_GROUPS_ACTIVE = "IconGroupsActive";
        public const string ICON_ALL_MACHINE_ACTIVE = "IconAllMachinesActive";
        public const string ICON_INFO_WARNING = "IconInfoWarning";
        public const string ICON_INFO_CYCLE_TIME_SLOW = "IconInfoCycleTimeSlow";
        public const string ICON_INFO_CYCLE_TIME_FAST = "IconInfoCycleTimeFast";
        public const string ICON_INFO_DOWNREASON = "IconInfoDownreason";
        public const string ICON_INFO_MACHINE_LOCK_TRIGGER = "IconInfoMachineLockTrigger";
        public const string ICON_INFO_ORDER_DELIVERY_EXCEED = "IconInfoOrderDeliveryExceed";
        public const string ICON_INFO_PROGRESS_OF_ORDER = "IconInfoProgressOfOrder";
        public const string ICON_INFO_PRODUCTION_STATUS_TRIGGER = "IconInfoProductionStatusTrigger";
        public const string ICON_INFO_PROCESS_VALUES = "IconInfoProcessValues";
        public const string ICON_INFO_DUMMY = "IconInfoDummy";

        /// <summary>
        /// Only the exact ordinal string "0" is replaced, so "00", " 0" or a null id all return
        /// productionStateName as given, null included.
        /// </summary>
        public static string GetProductionStateNameById(string productionStateId, string productionStateName)
        {
            if (productionStateId == "0")
            {
                return AppResources.NOT_AVAILABLE;
            }
            else
            {
                return productionStateName;
            }
        }

        /// <summary>
        /// "0" gives NOT_AVAILABLE and "-3" gives UNKNOWN. Any other id, including null, falls
        /// through to deviceStatusName unchanged.
        /// </summary>
        public static string GetDeviceStateNameById(string deviceStatusId, string deviceStatusName)
        {
            switch (deviceStatusId)
            { 
                case "0":
                    return AppResources.NOT_AVAILABLE;
                case "-3":
                    return AppResources.UNKNOWN;
            }
            return deviceStatusName;
        }

        /// <summary>
        /// Unlike the device helper, "0" yields an empty string rather than NOT_AVAILABLE, and
        /// unknown is signalled by "-1" instead of "-3".
        /// </summary>
        public static string GetDownReasonNameById(string downReasonId, string downReasonName)
        {
            switch (downReasonId)
            {
                case "0":
                    return string.Empty;
                case "-1":
                    return AppResources.UNKNOWN;
            }
            return downReasonName;
        }
    }
}
