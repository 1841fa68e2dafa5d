/*
 * Backs the login start page. It decides whether a previously configured installation can be
 * reused, and its three commands lead to the QR scanner, the manual configuration page or the
 * credentials page. Each target page is built with the same navigation, login, endpoint, storage
 * and dialog services, so all of them work against one shared endpoint configuration. Scanning
 * requires camera permission, which is requested before any navigation; if the permission is not
 * granted, the command only shows an alert.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using Plugin.Permissions.Abstractions;

using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Localization;
using Brarelio.Common.App.Login.Permissions;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Login.View;

using Xamarin.Forms;

namespace Brarelio.Common.App.Login.ViewModel
{
    public class LoginPageViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private readonly IPermissionHandler _PermissionHandler;
        private readonly ILoginManager _LoginManager;
        private readonly IEndPointManager _EndPointManager;
        private readonly INavigationHandler _NavigationHandler;
        private readonly ISecureStorageHandler _SecureStorageHandler;
        private readonly ILoginDeviceWrapper _LoginDeviceWrapper;
        private readonly IDialogService _DialogService;
        private string _CurrentInstallationName;
        private bool _IsBusy = false;
        public System.Windows.Input.ICommand BtScanQrClickedCommand { get; }
        public System.Windows.Input.ICommand BtLoginAgainClickedCommand { get; }
        public System.Windows.Input.ICommand BtManualConfigurationClickedCommand { get; }
        /// <summary>
        /// This is set once in the constructor and raises no change notification, so later changes
        /// to the endpoint settings are not reflected while this view model lives.
        /// </summary>
        public bool IsButtonLoginAgainVisible { get; set; }
        public string BackgroundImagePath { get; set; }
        public string LogoImagePath { get; set; }
        public string CurrentInstallationName
        {
            get { return _CurrentInstallationName; }
            set
            {
                // Equal values return early, so bindings are not notified when nothing changed.
                if (value == _CurrentInstallationName)
                    return;
                _CurrentInstallationName = value;
                OnPropertyChanged(nameof(CurrentInstallationName));
            }
        }
        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                if (Equals(value, _IsBusy))
                    return;
                _IsBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public LoginPageViewModel(INavigationHandler navigationHandler,
            ILoginManager loginManager,
            IEndPointManager endPointManager,
            ISecureStorageHandler secureStorageHandler,
            IPermissionHandler permissionHandler,
            ILoginDeviceWrapper loginDeviceWrapper,
            IDialogService dialogService, 
            string pathToBackgroundImage, 
            string pathToLogo)
        {
            _NavigationHandler = navigationHandler;
            _LoginManager = loginManager;
            _EndPointManager = endPointManager;
            _PermissionHandler = permissionHandler;
            _SecureStorageHandler = secureStorageHandler;
            _LoginDeviceWrapper = loginDeviceWrapper;
            _DialogService = dialogService;
            BackgroundImagePath = pathToBackgroundImage;
            LogoImagePath = pathToLogo;
            // Runs in the constructor, so the button state reflects the stored endpoint as soon as
            // the view model is created.
            SetLoginAgainButton();
            BtScanQrClickedCommand = new Common.SimpleDelegateCommand(ScanQrCode);
            BtLoginAgainClickedCommand = new Common.SimpleDelegateCommand(LoginAgainClickedForwardToEnterCredentialsPage);
            BtManualConfigurationClickedCommand = new Common.SimpleDelegateCommand(GoToManualConfigurationPage);
        }

        private void GoToManualConfigurationPage(object obj)
        {
            // The manual page receives every service except the permission handler, plus the same
            // image paths.
            _NavigationHandler.NavigateToPage(new ManualConfigurationPage(
                _NavigationHandler,
                _LoginManager,
                _EndPointManager,
                _SecureStorageHandler,
                _LoginDeviceWrapper,
                _DialogService,
                BackgroundImagePath,
                LogoImagePath));
        }

        private void SetLoginAgainButton()
        {
            try
            {
                // Both the endpoint and the site id must be non-empty to offer a repeat login; for
                // example, a saved endpoint with an empty site id hides the button.
                if ((!string.IsNullOrEmpty(_EndPointManager.ServerEndpoint)) && (!string.IsNullOrEmpty(_EndPointManager.SiteId)))
                {
                    IsButtonLoginAgainVisible = true;
                    // The site id is also used as the name shown for the current installation.
                    CurrentInstallationName = _EndPointManager.SiteId;
                }
                else
                {
                    IsButtonLoginAgainVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the settings hides the button instead of breaking page
                // construction.
                Console.WriteLine(ex);
                IsButtonLoginAgainVisible = false;
            }

        }

        private async void ScanQrCode(object obj)
        {
            // The permission is requested before IsBusy is set, so no busy state is shown while
            // the request is pending.
            PermissionStatus resultOfRequest = await _PermissionHandler.CheckPermissionForCamera();
            IsBusy = true;
            if (resultOfRequest == PermissionStatus.Granted)
            {
                if (Device.RuntimePlatform == Device.Android)
                {

                    // On Android the code waits one second before navigating while IsBusy stays
                    // true; other platforms navigate at once.
                    await Task.Delay(1000);

                }

                IsBusy = false;
                // The scanner page is wrapped in a NavigationPage, which gives it its own
                // navigation stack.
                _NavigationHandler.NavigateToPage(new NavigationPage(new ScannerPage(
                    _NavigationHandler,
                    _LoginManager,
                    _EndPointManager,
                    _SecureStorageHandler,
                    _LoginDeviceWrapper,
                    _DialogService,
                    BackgroundImagePath,
                    LogoImagePath)));
            }
            else
            {
                // Any status other than Granted, including Unknown from a failed request, ends
                // here with an alert and no navigation.
                await _DialogService.ShowAlertAsync(AppResources.ENABLE_PERMISSION_CAMERA_IN_SETTINGS,
                    AppResources.CAMERA_PERMISSION_REQUIRED, AppResources.OK);
                IsBusy = false;
            }
        }

        private void LoginAgainClickedForwardToEnterCredentialsPage(object obj)
        {
            // Goes straight to the credentials page with the shared endpoint manager, without any
            // URL check.
            _NavigationHandler.NavigateToPage(new EnterCredentialsPage(_NavigationHandler,
                _LoginManager,
                _EndPointManager,
                _SecureStorageHandler,
                _DialogService,
                BackgroundImagePath,
                LogoImagePath));
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers pass nameof explicitly; CallerMemberName only supplies the name when the
        /// argument is omitted.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }


    }
}
