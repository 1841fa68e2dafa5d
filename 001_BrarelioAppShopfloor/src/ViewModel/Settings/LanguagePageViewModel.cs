/*
 * Drives a language picker with three mutually exclusive options: English, German and Chinese.
 * Picking one switches the thread cultures and the resource culture, and saves the choice. It then
 * rebuilds the main flyout page so every screen is recreated under the new language. Most injected
 * services are used only to hand them to that rebuilt page.
 */
using System.Globalization;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Helper;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Brarelio.Common.App.Themes.Abstractions.Environment;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor.ViewModel.Settings
{
    public class LanguagePageViewModel : ModelBase
    {
        /// <summary>
        /// Preference key under which SetLanguage stores the chosen two-letter code.
        /// </summary>
        public const string KEY_LANGUAGE = "KEY_LANGUAGE";
        private const string LANG_CODE_EN = "en";
        private const string LANG_CODE_DE = "de";
        private const string LANG_CODE_ZH = "zh";

        readonly INavigationService _NavigationService;
        readonly IBusinessService _BusinessService;
        readonly ISettingsService _SettingsService;
        readonly IFavoriteSettingService _FavoriteSettingService;
        readonly IDeviceWrapper _DeviceWrapper;
        readonly IDialogService _DialogService;
        readonly IResourceManager _ResourceManager;
        readonly ILoginManager _LoginManager;
        readonly IEndPointManager _EndPointManager;
        readonly IThemeManager _ThemeManager;
        readonly IEnvironment _Environment;
        readonly IPushNotificationService _PushNotificationService;
        readonly ISharedDataPlatform _SharedDataPlatform;
        readonly ISecureStorageHandler _SecureStorageHandler;

        private bool _English;

        private bool _German;

        private bool _Chinese;

        public LanguagePageViewModel(
            INavigationService navigationService,
            IBusinessService businessService,
            ISettingsService settingsService,
            IFavoriteSettingService favoriteSettingService,
            IDeviceWrapper deviceWrapper,
            IDialogService dialogService,
            IResourceManager resourceManager,
            ILoginManager loginManager,
            IEndPointManager endPointManager,
            IThemeManager themeManager,
            IEnvironment environment,
            IPushNotificationService pushNotificationService,
            ISharedDataPlatform sharedDataPlatform,
            ISecureStorageHandler secureStorageHandler)
        {
            _NavigationService = navigationService;
            _BusinessService = businessService;
            _SettingsService = settingsService;
            _FavoriteSettingService = favoriteSettingService;
            _DeviceWrapper = deviceWrapper;
            _DialogService = dialogService;
            _ResourceManager = resourceManager;
            _LoginManager = loginManager;
            _EndPointManager = endPointManager;
            _ThemeManager = themeManager;
            _Environment = environment;
            _PushNotificationService = pushNotificationService;
            _SharedDataPlatform = sharedDataPlatform;
            _SecureStorageHandler = secureStorageHandler;

            // Seeds the backing flag for the current UI language; any language other than the
            // three listed leaves all flags false.
            var languageCode = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            switch (languageCode)
            {
                case LANG_CODE_EN:
                    _English = true;
                    break;
                case LANG_CODE_DE:
                    _German = true;
                    break;
                case LANG_CODE_ZH:
                    _Chinese = true;
                    break;
            }
        }

        public bool English
        {
            // The getter reads the live UI culture, while the setter compares against the backing
            // field. The two can differ, for example after another option switched the language.
            get => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == LANG_CODE_EN;
            set
            {
                // Clearing an option only updates the flag and notifies; only a true value
                // triggers a language switch.
                if (Equals(_English, value)) return;
                _English = value;
                OnPropertyChanged(nameof(English));

                if (_English)
                    SetLanguage(LANG_CODE_EN);
            }
        }

        public bool German
        {
            get => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == LANG_CODE_DE;
            set
            {
                if (Equals(_German, value)) return;
                _German = value;
                OnPropertyChanged(nameof(German));

                if (_German)
                    SetLanguage(LANG_CODE_DE);
            }
        }

        public bool Chinese
        {
            get => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == LANG_CODE_ZH;
            set
            {
                if (Equals(_Chinese, value)) return;
                _Chinese = value;
                OnPropertyChanged(nameof(Chinese));

                if (_Chinese)
                    SetLanguage(LANG_CODE_ZH);
            }
        }

        /// <summary>
        /// Both the UI culture and the formatting culture are set, so strings and number/date
        /// formats change together. For "de" the saved preference is "de", taken back from the new
        /// culture's two-letter name.
        /// </summary>
        private void SetLanguage(string cultureCode)
        {
            var culture = new CultureInfo(cultureCode);
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;

            // The generated resources read this culture explicitly, so it must be updated along
            // with the thread cultures.
            AppResources.Culture = culture;
            _SettingsService.SavePreference(KEY_LANGUAGE, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

            // The translation helper is skipped on UWP and runs after the culture switch.
            if (_DeviceWrapper.GetRuntimePlatform() != "UWP")
                PushNotificationTranslationHelper.WriteTranslations(_SharedDataPlatform);

            // Replaces the whole main page. The rebuilt flyout page and its children are
            // constructed after the culture change, so they load strings in the new language. The
            // service list is passed through unchanged.
            Application.Current.MainPage = _NavigationService.SetMasterPage("FlyoutMenuPage",
                _NavigationService, _BusinessService, _SettingsService, _FavoriteSettingService, _DeviceWrapper, _DialogService, _ResourceManager, _LoginManager, _EndPointManager, _ThemeManager, _Environment, _PushNotificationService, _SharedDataPlatform, _SecureStorageHandler);
        }
    }
}
