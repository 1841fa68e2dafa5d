/*
 * Boots the Xamarin.Forms shopfloor app. The constructor registers service implementations,
 * resolves them into fields, maps page keys to page types and hands the connectivity wrapper to
 * the connectivity service. Startup, called from OnStart, applies the stored or system UI language
 * and builds the secure storage, endpoint, OAuth2 and login manager chain. It then tries a login
 * with stored token data, shows the login page if that fails, and applies the theme. On
 * LoginComplete the app builds the API client and business logic, configures push notifications
 * and favorites, switches to the flyout menu, and opens a pending machine detail page once; Logout
 * returns to the login page.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Microsoft.Extensions.Logging;
using Brarelio.App.Shopfloor.Api.Client;
using Brarelio.App.Shopfloor.BusinessLogic;
using Brarelio.App.Shopfloor.BusinessLogic.Exception;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common.Connectivity;
using Brarelio.App.Shopfloor.Common.Dependency;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.FlyoutMenu;
using Brarelio.App.Shopfloor.Login;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.Views;
using Brarelio.App.Shopfloor.Views.FilteredMachines;
using Brarelio.App.Shopfloor.Views.MachineDetailTab;
using Brarelio.App.Shopfloor.Views.MainTab;
using Brarelio.App.Shopfloor.Views.Settings;
using Brarelio.App.Shopfloor.Views.SingleGroup;
using Brarelio.App.Shopfloor.Views.Sort;
using Brarelio.Common.Api.Client;
using Brarelio.Common.Api.Client.Authorization.OAuth2;
using Brarelio.Common.Api.Interface.Authorization;
using Brarelio.Common.App.Login;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Login.View;
using Brarelio.Common.App.Themes.Abstractions;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Brarelio.Common.App.Themes.Abstractions.Environment;
using Brarelio.Common.App.Themes.Abstractions.ThemeResources;
using Brarelio.Common.Crypto;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Brarelio.App.Shopfloor
{
    [ExcludeFromCodeCoverage]
    public partial class App : Application
    {
        /// <summary>
        /// Services resolved once in the constructor and shared by Startup, the page builders and
        /// both event handlers; most are passed on to pages as constructor arguments.
        /// </summary>
        private IDependencyService _DependencyService;
        private INavigationService _NavigationService;
        private IBusinessService _BusinessService;
        private ISettingsService _SettingsService;
        private IFavoriteSettingService _FavoriteSettingService;
        private IConnectivityService _ConnectivityService;
        private IConnectivityWrapper _ConnectivityWrapper;
        private ILoginDeviceWrapper _LoginDeviceWrapper;
        private IDeviceWrapper _DeviceWrapper;
        private IDialogService _DialogService;
        private IResourceManager _ResourceManager;
        private IThemeManager _ThemeManager;
        private IPushNotificationService _PushNotificationService;
        private ISecureStorageHandler _SecureStorageHandler;
        private IEnvironment _Environment;
        private INotificationPlatform _NotificationPlatform;
        private ISharedDataPlatform _SharedDataPlatform;

        /// <summary>
        /// Rebuilt on every Startup call from the settings current at that moment, unlike the
        /// services above, which are resolved only once.
        /// </summary>
        private ILoginManager _LoginManager;
        private IEndPointManager _EndPointManager;

        private IOAuth2AuthorizationHandler _OAuth2AuthorizationHandler;
        /// <summary>
        /// Id of a machine to open right after login. It survives from the constructor to OnStart
        /// and is cleared once the detail page has been requested.
        /// </summary>
        private string _DeviceId;

        public App(string deviceId = null)
        {
            InitializeComponent();

            _DeviceId = deviceId;

            // Registration has to come before the Get calls below. IEnvironment,
            // INotificationPlatform and ISharedDataPlatform are resolved further down without
            // appearing in this list.
            Xamarin.Forms.DependencyService.Register<Common.Dependency.DependencyService>();
            Xamarin.Forms.DependencyService.Register<Common.Navigation.NavigationService>();
            Xamarin.Forms.DependencyService.Register<BusinessService>();
            Xamarin.Forms.DependencyService.Register<SettingsService>();
            Xamarin.Forms.DependencyService.Register<FavoriteSettingService>();
            Xamarin.Forms.DependencyService.Register<ConnectivityService>();
            Xamarin.Forms.DependencyService.Register<ConnectivityWrapper>();
            Xamarin.Forms.DependencyService.Register<LoginDeviceWrapper>();
            Xamarin.Forms.DependencyService.Register<DeviceWrapper>();
            Xamarin.Forms.DependencyService.Register<DialogService>();
            Xamarin.Forms.DependencyService.Register<ResourceManager>();
            Xamarin.Forms.DependencyService.Register<ThemeManager>();
            Xamarin.Forms.DependencyService.Register<PushNotificationService>();

            // Xamarin's DependencyService.Get returns a global instance by default, so every later
            // lookup of these interfaces yields the same shared objects.
            _DependencyService = Xamarin.Forms.DependencyService.Get<IDependencyService>();
            _NavigationService = _DependencyService.Get<INavigationService>();
            _BusinessService = _DependencyService.Get<IBusinessService>();
            _SettingsService = _DependencyService.Get<ISettingsService>();
            _ConnectivityService = _DependencyService.Get<IConnectivityService>();
            _ConnectivityWrapper = _DependencyService.Get<IConnectivityWrapper>();
            _FavoriteSettingService = _DependencyService.Get<IFavoriteSettingService>();
            _LoginDeviceWrapper = _DependencyService.Get<ILoginDeviceWrapper>();
            _DeviceWrapper = _DependencyService.Get<IDeviceWrapper>();
            _DialogService = _DependencyService.Get<IDialogService>();
            _ResourceManager = _DependencyService.Get<IResourceManager>();
            _ThemeManager = _DependencyService.Get<IThemeManager>();
            _PushNotificationService = _DependencyService.Get<IPushNotificationService>();
            _Environment = _DependencyService.Get<IEnvironment>();
            _NotificationPlatform = _DependencyService.Get<INotificationPlatform>();
            _SharedDataPlatform = _DependencyService.Get<ISharedDataPlatform>();

            // These string keys are what SetNavigationRootPage, SetMasterPage and NavigateAsync
            // look pages up by, so they must match the literals used in those calls, such as
            // "MachineDetailPage".
            _NavigationService.Configure("MainPage", typeof(MainPage));
            _NavigationService.Configure("FlyoutMenuPage", typeof(FlyoutMenuPage));
            _NavigationService.Configure("MachineDetailPage", typeof(MachineDetailPage));
            _NavigationService.Configure("FilteredMachinePage", typeof(FilteredMachinePage));
            _NavigationService.Configure("SettingsPage", typeof(SettingsPage));
            _NavigationService.Configure("InfoPage", typeof(InfoPage));
            _NavigationService.Configure("ThirdPartiesPage", typeof(ThirdPartiesPage));
            _NavigationService.Configure("SingleGroupPage", typeof(SingleGroupPage));
            _NavigationService.Configure("MainTabbedPage", typeof(MainTabbedPage));
            _NavigationService.Configure("LoginPage", typeof(LoginPage));
            _NavigationService.Configure("SortPage", typeof(SortPage));
            _NavigationService.Configure("LanguagePage", typeof(LanguagePage));
            _NavigationService.Configure("SystemInformationPage", typeof(SystemInformationPage));
            _NavigationService.Configure("PushNotificationPage", typeof(PushNotificationPage));

            // The connectivity service is given its wrapper here, before Startup passes the
            // service to the login manager.
            _ConnectivityService.Configure(_ConnectivityWrapper);
        }

        protected override void OnStart()
        {
            // Passes the constructor's device id on. Startup overwrites the field, so calling it
            // with null drops any pending id.
            Startup(_DeviceId);
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        public void Startup(string deviceId = null)
        {
            _DeviceId = deviceId;

            // Falls back to the device UI language, for example "de", when no KEY_LANGUAGE
            // preference is stored. CultureInfo throws for a name it does not recognise.
            var defaultLanguage = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            var language = _SettingsService.GetPreference<string>("KEY_LANGUAGE", defaultLanguage).ToString();
            var cultureInfo = new System.Globalization.CultureInfo(language);
            // Both the UI culture and the formatting culture are set, and AppResources.Culture is
            // pinned too, so generated resource lookups use the chosen language.
            System.Globalization.CultureInfo.CurrentUICulture = cultureInfo;
            System.Globalization.CultureInfo.CurrentCulture = cultureInfo;
            Localization.AppResources.Culture = cultureInfo;

            // Translations for push notifications are written to shared data on every platform
            // except UWP.
            if (Xamarin.Forms.Device.RuntimePlatform != "UWP")
            {
                Helper.PushNotificationTranslationHelper.WriteTranslations(_SharedDataPlatform);
            }

            // The order is required here. The endpoint manager must exist before its AuthUrl seeds
            // the OAuth2 handler, and the secure storage handler must exist before the token
            // storage wraps it.
            _SecureStorageHandler = new SecureStorageHandler(new SecureStorageWrapper());

            _EndPointManager = new EndPointManager(_SettingsService);

            _OAuth2AuthorizationHandler = new OAuth2AuthorizationHandler(_EndPointManager.AuthUrl);

            var accessTokenSecureStorageHandler = new AccessTokenSecureStorageHandler(_SecureStorageHandler);

            _LoginManager = new ShopFloorLoginManager(_ConnectivityService, _EndPointManager, _OAuth2AuthorizationHandler, accessTokenSecureStorageHandler);
            // A fresh manager is created on each Startup, so these subscriptions attach to the new
            // instance.
            _LoginManager.LoginComplete += LoginManager_LoginComplete;
            _LoginManager.Logout += _loginManager_Logout;

            // When the stored token data is accepted, no page is set here and the root page is
            // left to the LoginComplete handler.
            if (!_LoginManager.LoginWithCurrentAccessTokenData())
            {
                SetLoginPage();
            }

            // The theme is applied after the page choice, on both the login and the stored-token
            // path.
            SetTheme();
        }

        private void SetTheme()
        {
            // A stored KEY_DARK_MODE value wins. Null means the user never chose, so the system
            // dark mode setting decides.
            bool darkTheme = false;
            var systemDarkTheme = _Environment.IsDarkModeEnabled();
            var storedDarkMode = _SettingsService.GetPreference<bool?>("KEY_DARK_MODE", null);
            if (!storedDarkMode.HasValue)
            {
                darkTheme = systemDarkTheme;
            }
            else
            {
                darkTheme = storedDarkMode.Value;
            }

            if (darkTheme)
            {
                // The first list holds the selected theme's dictionaries and the second the other
                // theme's. The light branch below passes the same two sets in swapped order.
                _ThemeManager.AddOrUpdateResourceDictionary(
                    Theme.Dark,
                    new System.Collections.Generic.List<ResourceDictionary>
                    {
                        new DarkTheme(),
                        new ThemeResources.DarkThemeApp()
                    },
                    new System.Collections.Generic.List<ResourceDictionary>
                    {
                        new LightTheme(),
                        new ThemeResources.LightThemeApp()
                    }
                );
            }
            else
            {
                _ThemeManager.AddOrUpdateResourceDictionary(
                    Theme.Light,
                    new System.Collections.Generic.List<ResourceDictionary>
                    {
                        new LightTheme(),
                        new ThemeResources.LightThemeApp()
                    },
                    new System.Collections.Generic.List<ResourceDictionary>
                    {
                        new DarkTheme(),
                        new ThemeResources.DarkThemeApp()
                    }
                );
            }
        }

        private void SetLoginPage()
        {
            // The login page becomes the navigation root and receives the device wrapper, dialog
            // service and the icon paths for the background and the login logo.
            MainPage = _NavigationService.SetNavigationRootPage(
                "LoginPage",
                _LoginDeviceWrapper,
                _DialogService,
                _ResourceManager.GetPathToIcon("LoginBackground"),
                _ResourceManager.GetPathToIcon("ProductLogoLogin")
            );

            // The root is cast back to LoginPage. If the cast yields null, no binding context,
            // navigation handler or login manager is attached.
            var login = _NavigationService.GetCurrentNavigationRootPage() as LoginPage;
            login?.SetBindingContext(new NavigationHandler(MainPage.Navigation), _LoginManager, _EndPointManager);
        }

        private void SetFlyOutPage()
        {
            // Replaces whatever root was shown, such as the login page, with the flyout menu and
            // hands it every service it needs.
            MainPage = _NavigationService.SetMasterPage(
                "FlyoutMenuPage",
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
            );
        }

        private void ConfigureBusinessService()
        {
            // Builds the API client against the server endpoint from the current settings. The
            // handler field is always created as OAuth2AuthorizationHandler in Startup, so the
            // cast finds that type.
            var brarelioAppShopfloorApiClient = new BrarelioAppShopfloorApiClient<OAuth2AuthorizationHandler>(
                new Brarelio.Common.Api.Client.ApiClient<OAuth2AuthorizationHandler>(_EndPointManager.ServerEndpoint, _OAuth2AuthorizationHandler as OAuth2AuthorizationHandler)
            );

            IBrarelioShopFloorResponseHandler brarelioShopFloorResponseHandler = new BrarelioShopFloorResponseHandler();

            // The business logic is bound to the site id read at login time, so a later site
            // change takes effect only after the next login.
            var logic = new Logic(_EndPointManager.SiteId, brarelioAppShopfloorApiClient, brarelioShopFloorResponseHandler);

            _BusinessService.Configure(logic);
        }

        private void LoginManager_LoginComplete(object sender, EventArgs e)
        {            
            // The UI changes below have to run on the main thread, so the whole handler body is
            // marshalled there.
            MainThread.InvokeOnMainThreadAsync(() =>
            {
                // Any exception while configuring services or switching pages sends the user back
                // to the login page instead of leaving a half-built flyout.
                try
                {
                    ConfigureBusinessService();

                    // The push service is configured before the favorites service because
                    // favorites take it as a dependency. The registration check runs only after
                    // both are set up.
                    _PushNotificationService.Configure(
                        _BusinessService,
                        _SettingsService,
                        _FavoriteSettingService,
                        _NavigationService,
                        _DeviceWrapper,
                        _EndPointManager,
                        _NotificationPlatform
                    );

                    _FavoriteSettingService.Configure(
                        _SettingsService,
                        _PushNotificationService,
                        _EndPointManager.SiteId
                    );

                    _PushNotificationService.CheckNotificationRegistration();

                    SetFlyOutPage();

                    // A pending device id from app launch opens that machine's detail page on top
                    // of the flyout. The arguments are the services, 0 and a one-element list
                    // holding the id, and true is passed on to NavigateAsync.
                    if (_DeviceId != null)
                    {
                        _NavigationService.NavigateAsync(
                            "MachineDetailPage",
                            new object[]
                            {
                                _BusinessService,
                                _DeviceWrapper,
                                _DialogService,
                                _ResourceManager,
                                _LoginManager,
                                0,
                                new System.Collections.Generic.List<string>() { _DeviceId }
                            },
                            true
                        );
                        // Cleared so a later LoginComplete, for example after logout and login,
                        // does not open the same machine again.
                        _DeviceId = null;
                    }
                }
                catch (System.Exception)
                {
                    // The fallback login page reuses the current login manager and endpoint
                    // manager.
                    SetLoginPage();
                }
            });
        }

        private void _loginManager_Logout(object sender, System.EventArgs e)
        {
            // Logout only swaps the root page. Services already configured at login remain as they
            // are until the next LoginComplete configures them again.
            SetLoginPage();
        }
    }
}
