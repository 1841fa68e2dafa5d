/*
 * Xamarin.Forms login page that stores a device wrapper, a dialog service and two image paths,
 * then builds a LoginPageViewModel from them as its binding context. The first constructor creates
 * the view model at once. The second only loads the layout, so the caller must call
 * SetBindingContext with the navigation, login and endpoint managers before the page has a view
 * model.
 */
using System.Diagnostics.CodeAnalysis;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Permissions;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Login.ViewModel;
using Plugin.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.Common.App.Login.View
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Kept in fields so SetBindingContext can hand them to the view model after the short
        /// constructor has run.
        /// </summary>
        private readonly ILoginDeviceWrapper _LoginDeviceWrapper;
        private readonly IDialogService _DialogService;
        private readonly string _PathToBackgroundImage;
        private readonly string _PathToLogo;

        public LoginPage(INavigationHandler navigation, ILoginManager loginManager, IEndPointManager endPointManager,
            ILoginDeviceWrapper loginDeviceWrapper, IDialogService dialogService, string pathToBackgroundImage, string pathToLogo)
        {
            this._LoginDeviceWrapper = loginDeviceWrapper;
            this._DialogService = dialogService;
            this._PathToBackgroundImage = pathToBackgroundImage;
            this._PathToLogo = pathToLogo;

            InitializeComponent();

            // Each view model gets newly built secure-storage and permission handlers, so none of
            // their state carries over from another page.
            this.BindingContext = new LoginPageViewModel(navigation, loginManager, endPointManager, new SecureStorageHandler(new SecureStorageWrapper()), new PermissionHandler(CrossPermissions.Current, null), loginDeviceWrapper, dialogService, pathToBackgroundImage, pathToLogo);
        }

        public LoginPage(ILoginDeviceWrapper loginDeviceWrapper, IDialogService dialogService, string pathToBackgroundImage,
        string pathToLogo)
        {
            this._LoginDeviceWrapper = loginDeviceWrapper;
            this._DialogService = dialogService;
            this._PathToBackgroundImage = pathToBackgroundImage;
            this._PathToLogo = pathToLogo;

            // No binding context is set here, so bindings stay empty until SetBindingContext runs.
            InitializeComponent();
        }


        /// <summary>
        /// Each call replaces the current binding context with a fresh view model and discards the
        /// earlier one.
        /// </summary>
        public void SetBindingContext(INavigationHandler navigation, ILoginManager loginManager, IEndPointManager endPointManager)
        {
            this.BindingContext = new LoginPageViewModel(navigation, loginManager, endPointManager, new SecureStorageHandler(new SecureStorageWrapper()), new PermissionHandler(CrossPermissions.Current, null), this._LoginDeviceWrapper, this._DialogService, this._PathToBackgroundImage, this._PathToLogo);
        }
    }
}
