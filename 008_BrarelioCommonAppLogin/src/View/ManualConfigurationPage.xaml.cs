/*
 * Shows the manual configuration screen by loading its XAML layout and binding it to a view model
 * built from the navigation, login, endpoint, device and dialog services plus the background image
 * and logo paths.
 */
using System.Diagnostics.CodeAnalysis;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Login.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.Common.App.Login.View
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManualConfigurationPage : ContentPage
    {
        public ManualConfigurationPage(INavigationHandler navigationHandler, ILoginManager loginManager, IEndPointManager endPointManager, ISecureStorageHandler secureStorageHandler, ILoginDeviceWrapper loginDeviceWrapper, IDialogService dialogService, string pathToBackgroundImage, string pathToLogo)
        {
            // Loads the compiled XAML first, so the controls exist before the binding context is
            // set.
            InitializeComponent();
            // Each page instance gets its own view model, which the page's bindings read from.
            BindingContext = new ManualConfigurationViewModel(
                navigationHandler,
                loginManager,
                endPointManager,
                new SecureStorageHandler(new SecureStorageWrapper()),
                loginDeviceWrapper,
                dialogService,
                pathToBackgroundImage,
                pathToLogo);
        }
    }
}
