/*
 * Code-behind for a XAML page that builds its visual tree and then passes every injected service,
 * plus the two image paths, unchanged to a new ScannerViewModel, which becomes the page's binding
 * context.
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
    public partial class ScannerPage
    {
        public ScannerPage(INavigationHandler navigation, ILoginManager loginManager, IEndPointManager endPointManager, ISecureStorageHandler secureStorageHandler, ILoginDeviceWrapper loginDeviceWrapper, IDialogService dialogService, string pathToBackgroundImage, string pathToLogo)
        {
            InitializeComponent();
            // The binding context is assigned after InitializeComponent, so the bindings declared
            // in XAML resolve against this view model.
            BindingContext = new ScannerViewModel(navigation, loginManager, endPointManager, secureStorageHandler, loginDeviceWrapper, dialogService, pathToBackgroundImage, pathToLogo);
        }
    }
}
