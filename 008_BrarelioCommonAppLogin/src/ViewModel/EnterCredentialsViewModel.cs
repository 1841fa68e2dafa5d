/*
 * View model for a credentials form. On construction it fills the site text and username from the
 * endpoint manager and a remembered password from secure storage. Property setters skip unchanged
 * values and raise PropertyChanged so bound controls refresh. The login command stores or removes
 * the password based on the checkbox, then runs the login on a background task and maps each
 * failure type to an alert. The close command returns to the root page.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using static Brarelio.Common.Api.Interface.ExceptionIndex;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Localization;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;

namespace Brarelio.Common.App.Login.ViewModel
{
    public class EnterCredentialsViewModel : INotifyPropertyChanged
    {
        private readonly INavigationHandler _NavigationHandler;
        private readonly ILoginManager _LoginManager;
        private readonly IEndPointManager _EndPointManager;
        private readonly ISecureStorageHandler _SecureStorageHandler;
        private readonly IDialogService _DialogService;

        private bool _IsBusy;
        private string _Username;
        private string _Password;
        private bool _IsSavePasswordChecked;
        private string _CurrentInstallationText;

        public ICommand BtLoginClickedCommand { get; }
        public ICommand BtCloseClickedCommand { get; }

        /// <summary>
        /// The key is the constant's own name, so the password is saved and loaded under the
        /// literal text "KEY_PASSWORD".
        /// </summary>
        private const string KEY_PASSWORD = nameof(KEY_PASSWORD);

        public bool IsBusy
        {
            set
            {
                // This equality guard, repeated in each setter, stops PropertyChanged from firing
                // on assignments that do not change the value.
                if (Equals(value, _IsBusy)) return;

                _IsBusy = value;
                OnPropertyChanged();
            }
            get => _IsBusy;
        }

        public string Username
        {
            set
            {
                if (value == _Username)
                {
                    return;
                }

                _Username = value;
                OnPropertyChanged();
            }
            get => _Username;
        }

        public string Password
        {
            set
            {
                if (value == _Password)
                {
                    return;
                }

                _Password = value;
                OnPropertyChanged();
            }
            get => _Password;
        }

        public bool IsSavePasswordChecked
        {
            set
            {
                if (value == _IsSavePasswordChecked)
                {
                    return;
                }

                _IsSavePasswordChecked = value;
                OnPropertyChanged();
            }
            get => _IsSavePasswordChecked;
        }

        public string CurrentInstallationText
        {
            set
            {
                if (value == _CurrentInstallationText) return;

                _CurrentInstallationText = value;
                OnPropertyChanged();
            }
            get => _CurrentInstallationText;
        }
        public string BackgroundImagePath { get; set; }
        public string LogoImagePath { get; set; }

        public EnterCredentialsViewModel(INavigationHandler navigationHandler, ILoginManager loginManager, IEndPointManager endPointManager, ISecureStorageHandler secureStorageHandler, IDialogService dialogService, string pathToBackgroundImage, string pathToLogo, ILoggerFactory loggerFactory = null)
        {
            _NavigationHandler = navigationHandler;
            _LoginManager = loginManager;
            _EndPointManager = endPointManager;
            _SecureStorageHandler = secureStorageHandler;
            _DialogService = dialogService;
            BackgroundImagePath = pathToBackgroundImage;
            LogoImagePath = pathToLogo;
            InitializeDataAsync();
            BtLoginClickedCommand = new SimpleDelegateCommand(LoginButtonClickedCommand);
            BtCloseClickedCommand = new SimpleDelegateCommand(NavigateBackToLoginPage);
        }

        /// <summary>
        /// This runs from the constructor without being awaited, so the password and checkbox may
        /// be filled in after the view model is already bound. The checkbox starts ticked only when
        /// a non-empty password was stored.
        /// </summary>
        private async void InitializeDataAsync()
        {
            CurrentInstallationText = _EndPointManager.SiteId;
            Username = _EndPointManager.Username;
            Password = await _SecureStorageHandler.LoadAsync<string>(KEY_PASSWORD);
            IsSavePasswordChecked = !string.IsNullOrEmpty(Password);
        }

        #region Eventhandler

        private void LoginButtonClickedCommand(object obj)
        {
            _EndPointManager.Username = Username;

            // Saving or removing happens before the login result is known. An unchecked box
            // therefore clears a remembered password even if the login then fails.
            if(IsSavePasswordChecked)
            {
                _SecureStorageHandler.SaveAsync(KEY_PASSWORD, Password);
            }
            else
            {
                _SecureStorageHandler.Remove(KEY_PASSWORD);
            }

            // The login runs on a thread-pool task, so the command returns at once. Each catch
            // clears IsBusy after its dialog is dismissed.
            Task.Run(async () =>
            {
                try
                {
                    IsBusy = true;
                    _LoginManager.Login(Username, Password);
                    IsBusy = false;
                }
                catch (RetryableFailedAuthorizationException exception)
                {
                    // This clause is checked first, so a retryable failure shows the try-again
                    // message instead of the status-code handling below.
                    await _DialogService.ShowAlertAsync(AppResources.PLEASE_TRY_AGAIN, AppResources.AUTHORIZATION_FAILD, AppResources.OK);
                    IsBusy = false;
                }
                catch (FailedAuthorizationException ex)
                {
                    // A 401 means the server rejected the credentials, so the stored username and
                    // the typed password are cleared. Any other status code is reported as an
                    // unavailable server.
                    switch (ex.StatusCode)
                    {
                        case 401:
                            await _DialogService.ShowAlertAsync(AppResources.PLEASE_CHECK_USERNAME_AND_PASSWORD, AppResources.AUTHORIZATION_FAILD, AppResources.OK);
                            IsBusy = false;
                            // Only the endpoint manager's username is cleared, not the Username
                            // property. The form field keeps showing the old name, and only a
                            // later construction reads the empty value.
                            _EndPointManager.Username = string.Empty;
                            Password = string.Empty;
                            break;
                        default:
                            await _DialogService.ShowAlertAsync(AppResources.THE_REQUESTED_SERVER_IS_UNAVAILABLE_CONTACT_BRARELIO_SUPPORT, AppResources.SERVER_IS_UNAVAILABLE, AppResources.OK);
                            IsBusy = false;
                            break;
                    }
                }
                catch (Exception)
                {
                    // Any other exception type ends here with a generic error alert.
                    await _DialogService.ShowAlertAsync(AppResources.ERROR_OCCURRED, AppResources.ERROR, AppResources.OK);
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Bound to the close button, this navigates to the root rather than back by one page.
        /// </summary>
        private void NavigateBackToLoginPage(object obj)
        {
            _NavigationHandler.NavigateToRoot();
        }

        #endregion

        #region INotifyPropertyChanged Support

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter raises the event
        /// for itself without passing a string.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
