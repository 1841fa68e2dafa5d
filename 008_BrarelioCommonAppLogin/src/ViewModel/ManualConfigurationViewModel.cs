/*
 * Backs the manual configuration page, where the user types the server and installation name
 * instead of scanning a QR code. Both fields start from the stored endpoint values. Continuing
 * joins them into a site URL and lets ILoginManager set and verify it; only a successful check
 * opens the credentials page, and every other handled outcome shows a matching alert. Closing
 * returns to the root of the navigation stack.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Localization;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Login.View;

using Xamarin.Forms;

namespace Brarelio.Common.App.Login.ViewModel
{
    public class ManualConfigurationViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private readonly ILoginManager _LoginManager;
        private readonly IEndPointManager _EndPointManager;
        private readonly INavigationHandler _NavigationHandler;
        private readonly ISecureStorageHandler _SecureStorageHandler;
        private readonly ILoginDeviceWrapper _LoginDeviceWrapper;
        private readonly IDialogService _DialogService;

        public ICommand BtContinueLoginClickedCommand { get; }

        public ICommand BtCloseClickedCommand { get; }

        private String _Server;
        public String Server
        {
            get { return _Server; }
            set
            {
                // Unchanged values return early without notifying; OnPropertyChanged fills in the
                // property name through CallerMemberName.
                if (value == _Server)
                    return;
                _Server = value;
                OnPropertyChanged();
            }
        }

        private string _NameOfInstallation;
        public string NameOfInstallation
        {
            get { return _NameOfInstallation; }
            set
            {
                if (value == _NameOfInstallation)
                    return;
                _NameOfInstallation = value;
                OnPropertyChanged();
            }
        }

        public string BackgroundImagePath { get; private set; }

        public string LogoImagePath { get; private set; }

        public ManualConfigurationViewModel(INavigationHandler navigationHandler,
            ILoginManager loginManager,
            IEndPointManager endPointManager,
            ISecureStorageHandler secureStorageHandler,
            ILoginDeviceWrapper loginDeviceWrapper,
            IDialogService dialogService, 
            string pathToBackgroundImage, 
            string pathToLogo)
        {
            _NavigationHandler = navigationHandler;
            _LoginManager = loginManager;
            _EndPointManager = endPointManager;
            _SecureStorageHandler = secureStorageHandler;
            _LoginDeviceWrapper = loginDeviceWrapper;
            _DialogService = dialogService;
            BackgroundImagePath = pathToBackgroundImage;
            LogoImagePath = pathToLogo;
            BtContinueLoginClickedCommand = new Common.SimpleDelegateCommand(GoToEnterCredentialsPage);
            BtCloseClickedCommand = new Common.SimpleDelegateCommand(NavigateBackToLoginPage);
            // The prefill runs after the commands are created and goes through the setters, so
            // bound fields show the stored endpoint and site id.
            Server = _EndPointManager.ServerEndpoint;
            NameOfInstallation = _EndPointManager.SiteId;
        }

        private void NavigateBackToLoginPage(object obj)
        {
            // Goes to the navigation root, not just one page back.
            _NavigationHandler.NavigateToRoot();
        }

        private async void GoToEnterCredentialsPage(object obj)
        {
            // Both fields must be non-empty; an empty value stops here with an input-required
            // alert, and nothing is sent to the login manager.
            if ((!string.IsNullOrEmpty(Server)) && (!string.IsNullOrEmpty(NameOfInstallation)))
            {
                // For example, server "srv" and installation "s1" give "srv/sites/s1". This is the
                // same path AuthUrl starts with, but without its "/register" suffix.
                string url = Server + "/sites/" + NameOfInstallation;
                // Only these four outcomes are handled; any other UrlCheck value leaves the page
                // as it is, with no message.
                switch (await _LoginManager.SetAndVerifyUrlAsync(url))
                {
                    case UrlCheck.NoInternet:
                        await _DialogService.ShowAlertAsync(AppResources.NO_INTERNET_CONNECTION_AVAILABLE, AppResources.INTERNET_CONNECTION, AppResources.OK);
                        break;
                    case UrlCheck.NotWellFormed:
                        await _DialogService.ShowAlertAsync(AppResources.THE_URL_IS_NOT_WELL_FORMED, AppResources.NOT_WELL_FORMED, AppResources.OK);
                        break;
                    case UrlCheck.NotSaveCredentials:
                        await _DialogService.ShowAlertAsync(AppResources.URL_NOT_SAVED_IN_STORAGE, AppResources.STORAGE, AppResources.OK);
                        break;
                    case UrlCheck.Ok:
                        // On success the same services and image paths are passed on to the
                        // credentials page; the login device wrapper is not passed.
                        _NavigationHandler.NavigateToPage(new EnterCredentialsPage(
                            _NavigationHandler,
                            _LoginManager,
                            _EndPointManager,
                            _SecureStorageHandler,
                            _DialogService,
                        BackgroundImagePath,
                            LogoImagePath));
                        break;
                }
            }
            else
            {
                await _DialogService.ShowAlertAsync(AppResources.PLEASE_ENTER_THE_SERVER_AND_THE_NAME_OF_THE_INSTALLATION, AppResources.INPUT_REQUIRED, AppResources.OK);
            }
            
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Because it is virtual, a derived class can override what happens on every notification.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
