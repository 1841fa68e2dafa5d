/*
 * Sets up the settings screen. It builds the controls declared in the page's XAML, then creates a
 * settings view model from fourteen injected services and makes it the page's binding context. The
 * page keeps no services or state of its own. Any data or behaviour the screen shows comes through
 * bindings to that view model.
 */
using System.Diagnostics.CodeAnalysis;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Navigation;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.App.Shopfloor.ViewModel.Settings;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Brarelio.Common.App.Themes.Abstractions.Environment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.Views.Settings
{
    using BusinessLogic.Service;
    using Resource;

    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// The constructor does not store its parameters. It passes each one, unchanged and in the
        /// same order, to the view model's constructor.
        /// </summary>
        public SettingsPage(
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
            // Builds the control tree from the compiled XAML, which the bindings set on the next
            // line attach to.
            InitializeComponent();
            // Each page instance gets its own new view model. Setting BindingContext on the page
            // passes it down to child elements, so their XAML bindings read from this view model.
            BindingContext = new SettingsPageViewModel(navigationService, businessService, settingsService,
                favoriteSettingService, deviceWrapper, dialogService, resourceManager, loginManager, endPointManager,
                themeManager, environment, pushNotificationService, sharedDataPlatform, secureStorageHandler);
        }
    }
}
