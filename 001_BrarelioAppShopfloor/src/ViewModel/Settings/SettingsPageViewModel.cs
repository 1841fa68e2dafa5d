/*
 * Backs the main settings page. Three commands open sub-pages by name and hand each one the
 * services its view model needs as an object array. A fourth command resets all stored settings
 * and restarts the app. DarkMode saves the theme choice and swaps the theme resource dictionaries.
 * Its start value comes from a stored nullable preference and falls back to the device setting
 * when nothing has been saved. Several services are held here just to pass them on to the pages
 * this view model opens.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ThemeResources;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Brarelio.Common.App.Themes.Abstractions.ThemeResources;
using Xamarin.Forms;
using LightTheme = Brarelio.Common.App.Themes.Abstractions.ThemeResources.LightTheme;
using SimpleDelegateCommand = Brarelio.App.Shopfloor.Common.SimpleDelegateCommand;

namespace Brarelio.App.Shopfloor.ViewModel.Settings
{
    public class SettingsPageViewModel : ModelBase
    {
        public ICommand BtLanguageClickedCommand { get; }
        public ICommand BtSystemInfoClickedCommand { get; }
        public ICommand BtPushNotificationClickedCommand { get; }
        public ICommand BtResetSettingsClickedCommand { get; }

        /// <summary>
        /// The choice is stored as a bool? under this key; no stored value means the user has never
        /// chosen.
        /// </summary>
        public const string KEY_DARK_MODE = "KEY_DARK_MODE";

        private readonly INavigationService _NavigationService;
        private readonly IBusinessService _BusinessService;
        private readonly ISettingsService _SettingsService;
        private readonly IFavoriteSettingService _FavoriteSettingService;
        private readonly IDeviceWrapper _DeviceWrapper;
        private readonly IDialogService _DialogService;
        private readonly IResourceManager _ResourceManager;
        private readonly ILoginManager _LoginManager;
        private readonly IEndPointManager _EndPointManager;
        private readonly IThemeManager _ThemeManager;
        private readonly Brarelio.Common.App.Themes.Abstractions.Environment.IEnvironment _Environment;
        private readonly IPushNotificationService _PushNotificationService;
        private readonly ISharedDataPlatform _SharedDataPlatform;
        private readonly ISecureStorageHandler _SecureStorageHandler;
        /// <summary>
        /// Current theme choice, kept in step with the saved preference by the DarkMode setter.
        /// </summary>
        private bool _DarkMode;

        public SettingsPageViewModel(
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
            Brarelio.Common.App.Themes.Abstractions.Environment.IEnvironment environment,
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

            // The null default tells "never set" apart from an explicit false.
            var darkMode = _SettingsService.GetPreference<bool?>(KEY_DARK_MODE, null);

            if (darkMode == null)
            {
                // With nothing saved, the value follows the device setting at construction time
                // and is not written back, so the preference stays unset until the user toggles
                // it.
                _DarkMode = _Environment.IsDarkModeEnabled();
            }
            else
            {
                _DarkMode = darkMode.Value;
            }

            BtLanguageClickedCommand = new SimpleDelegateCommand(BtLanguageClicked);
            BtSystemInfoClickedCommand = new SimpleDelegateCommand(BtSystemInfoClicked);
            BtPushNotificationClickedCommand = new SimpleDelegateCommand(BtPushNotificationClicked);
            BtResetSettingsClickedCommand = new SimpleDelegateCommand(BtResetSettingsClicked);
        }

        private void BtLanguageClicked(object obj)
        {
            // The array lists the services in the same order as this class's own constructor
            // parameters.
            _NavigationService.NavigateAsync(
                "LanguagePage",
                new object[]
                {
                    _NavigationService,
                    _BusinessService,
                    _SettingsService,
                    _FavoriteSettingService,
                    _DeviceWrapper,
                    _DialogService,
                    _ResourceManager,
                    _LoginManager,
                    _EndPointManager,
                    _ThemeManager,
                    _Environment,
                    _PushNotificationService,
                    _SharedDataPlatform,
                    _SecureStorageHandler
                },
                true);
        }

        private void BtSystemInfoClicked(object obj)
        {
            // The array order matches SystemInformationPageViewModel's constructor: business
            // service, dialog service, resource manager, login manager.
            _NavigationService.NavigateAsync(
                "SystemInformationPage",
                new object[]
                {
                    _BusinessService,
                    _DialogService,
                    _ResourceManager,
                    _LoginManager
                },
                true);
        }

        private void BtPushNotificationClicked(object obj)
        {
            // The array order matches PushNotificationPageViewModel's constructor, so changing one
            // means changing the other.
            _NavigationService.NavigateAsync(
                "PushNotificationPage",
                new object[]
                {
                    _PushNotificationService,
                    _DialogService,
                    _ResourceManager,
                    _LoginManager,
                    _SharedDataPlatform
                },
                true);
        }

        /// <summary>
        /// Declared async void because it runs as a command delegate; nothing happens unless the
        /// user confirms.
        /// </summary>
        private async void BtResetSettingsClicked(object obj)
        {
            var result =
                await _DialogService.ShowConfirmAsync(
                    AppResources.RESET_SETTINGS_CONFIRM_TEXT,
                    AppResources.RESET_SETTINGS_CONFIRM_TITLE,
                    AppResources.YES,
                    AppResources.NO);

            if (result)
            {
                // All four stores are cleared before logout and restart, so the restarted app
                // finds none of the old values.
                _SettingsService.Clear();
                _FavoriteSettingService.Clear();
                _EndPointManager.Clear();
                _SecureStorageHandler.Clear();

                _LoginManager.LogoutApp();

                // The cast requires the running Application to be App; any other type throws
                // InvalidCastException.
                App application = (App)Xamarin.Forms.Application.Current;

                application.Startup(null);
            }
        }

        /// <summary>
        /// Queried live on each read, unlike DarkMode, which holds the stored choice.
        /// </summary>
        public bool SystemDarkMode => _Environment.IsDarkModeEnabled();

        public bool DarkMode
        {
            get => _DarkMode;
            set
            {
                if (Equals(value, _DarkMode))
                    return;

                _DarkMode = value;
                OnPropertyChanged(nameof(DarkMode));

                // Saved before the themes are applied, so later constructions read this value
                // instead of the device setting.
                _SettingsService.SavePreference<bool?>(KEY_DARK_MODE, _DarkMode);

                if (_DarkMode)
                {
                    // The chosen theme's dictionaries, both the shared and the app-specific one,
                    // go first, and the other theme's go second.
                    _ThemeManager.AddOrUpdateResourceDictionary(Theme.Dark,
                        new List<ResourceDictionary>
                        {
                            new DarkTheme(),
                            new DarkThemeApp()
                        }, new List<ResourceDictionary>
                        {
                            new LightTheme(),
                            new LightThemeApp()
                        });
                }
                else
                {
                    // Mirror of the dark branch: the light dictionaries go first and the dark ones
                    // second.
                    _ThemeManager.AddOrUpdateResourceDictionary(Theme.Light,
                        new List<ResourceDictionary>
                        {
                            new LightTheme(),
                            new LightThemeApp()
                        }, new List<ResourceDictionary>
                        {
                            new DarkTheme(),
                            new DarkThemeApp()
                        });
                }
            }
        }
    }
}
