/*
 * Login page that builds an EnterCredentialsViewModel from the injected services and image paths,
 * and sends the hardware back button to the navigation root instead of popping one page.
 */
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Login.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Brarelio.Common.App.Login.View
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterCredentialsPage : ContentPage
    {
        /// <summary>
        /// Kept only so the back-button override can reach the navigation handler.
        /// </summary>
        private readonly INavigationHandler _NavigationHandler;


        public EnterCredentialsPage(INavigationHandler navigation, ILoginManager loginManager,
            IEndPointManager endPointManager,
            ISecureStorageHandler secureStorageHandler, IDialogService dialogService, string pathToBackgroundImage,
            string pathToLogo)
        {
            _NavigationHandler = navigation;

            InitializeComponent();
            BindingContext = new EnterCredentialsViewModel(navigation, loginManager, endPointManager, secureStorageHandler, dialogService, pathToBackgroundImage, pathToLogo, null);
        }

        protected override bool OnBackButtonPressed()
        {
            _NavigationHandler.NavigateToRoot();
            // Returning true marks the back press as handled, so Xamarin.Forms does not also run
            // its default pop.
            return true;
        }
    }
}
