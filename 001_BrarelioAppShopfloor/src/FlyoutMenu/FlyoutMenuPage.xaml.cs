/*
 * Builds a flyout page whose menu and detail content come from a FlyoutMenuViewModel. The
 * constructor receives fourteen services and passes them, unchanged and in the same order, into
 * that view model. It then makes the view model the page's binding context. Finally it takes the
 * detail area from the view model's DetailPage, so the view model must have built that page by the
 * end of its own constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.App.Shopfloor.FlyoutMenu
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlyoutMenuPage : FlyoutPage
    {
        /// <summary>
        /// The page uses none of these services itself; each one goes straight to the view model,
        /// so adding a dependency means changing both this signature and the call below.
        /// </summary>
        public FlyoutMenuPage(
            Brarelio.App.Shopfloor.Common.Navigation.INavigationService navigationService,
            Brarelio.App.Shopfloor.BusinessLogic.Service.IBusinessService businessService,
            Brarelio.Common.App.Login.Settings.ISettingsService settingsService,
            Brarelio.App.Shopfloor.Common.Settings.IFavoriteSettingService favoriteSettingService,
            Brarelio.App.Shopfloor.Common.Device.IDeviceWrapper deviceWrapper,
            Brarelio.Common.App.Login.Dialog.IDialogService dialogService,
            Brarelio.App.Shopfloor.Resource.IResourceManager resourceManager,
            Brarelio.Common.App.Login.Common.ILoginManager loginManager,
            Brarelio.Common.App.Login.Settings.IEndPointManager endPointManager,
            Brarelio.Common.App.Themes.Abstractions.Common.IThemeManager themeManager,
            Brarelio.Common.App.Themes.Abstractions.Environment.IEnvironment environment,
            Brarelio.App.Shopfloor.Notification.IPushNotificationService pushNotificationService,
            Brarelio.App.Shopfloor.Common.Settings.ISharedDataPlatform sharedDataPlatform,
            Brarelio.Common.App.Login.SecureStorage.ISecureStorageHandler secureStorageHandler)
        {
            // Loads the compiled XAML first, so the bindings it declares are resolved against the
            // view model assigned next.
            InitializeComponent();

            // The Detail line below casts BindingContext back to FlyoutMenuViewModel, so this
            // assignment must stay in place before it or the cast fails.
            BindingContext = new FlyoutMenuViewModel(
                navigationService,
                businessService,
                settingsService,
                favoriteSettingService,
                deviceWrapper,
                dialogService,
                resourceManager,
                loginManager,
                endPointManager,
                themeManager,
                environment,
                pushNotificationService,
                sharedDataPlatform,
                secureStorageHandler);

            // Defines the detail page content ....
            Detail = ((FlyoutMenuViewModel)BindingContext).DetailPage;
        }
    }
}
