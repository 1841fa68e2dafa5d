/*
 * Drives the QR scanner page. Each scan notification passes ScanQrCode to the device wrapper's
 * BeginInvokeOnMainThread; ScanQrCode hands the decoded text to ILoginManager for URL verification
 * and, on success, moves on to the credentials page. Three flags coordinate this: IsScanning is
 * cleared by cancel and never set again, IsAnalyzing is switched off while a result is checked,
 * and _IsProcessed ensures only one result is handled at a time. A failed check shows an alert and
 * then resets both IsAnalyzing and _IsProcessed so scanning resumes; a successful check leaves
 * them as they are, so no later frame is acted on.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;
using Brarelio.Common.App.Login.Localization;
using Brarelio.Common.App.Login.SecureStorage;
using Brarelio.Common.App.Login.Settings;
using Brarelio.Common.App.Login.View;

using ZXing;
using ZXing.Mobile;

namespace Brarelio.Common.App.Login.ViewModel
{
    public sealed class ScannerViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private readonly INavigationHandler _NavigationHandler;
        private readonly ILoginManager _LoginManager;
        private readonly IEndPointManager _EndPointManager;
        private readonly ISecureStorageHandler _SecureStorageHandler;
        private readonly ILoginDeviceWrapper _LoginDeviceWrapper;
        private readonly IDialogService _DialogService;
        private readonly string _PathToBackgroundImage;
        private readonly string _PathToLogo;
        private bool _IsBusy = false;
        /// <summary>
        /// A plain field without notification. Both QrScannedCommand and ScanQrCode test it, and it
        /// stays true after a successful check.
        /// </summary>
        private bool _IsProcessed;
        private bool _IsAnalyzing;
        private bool _IsScanning;
        /// <summary>
        /// Holds the latest scan result; ScanQrCode reads its Text, so it has to be set before the
        /// scanned command fires.
        /// </summary>
        private Result _Result;

        public ICommand OnQrScannedCommand { get; }

        public ICommand CancelButtonClickedCommand { get; }

        /// <summary>
        /// A new options object is built on every read instead of a cached one being returned.
        /// </summary>
        public MobileBarcodeScanningOptions ScannerOption => new MobileBarcodeScanningOptions()
        {
            DelayBetweenAnalyzingFrames = 2,
            DelayBetweenContinuousScans = 2
        };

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

        public bool IsAnalyzing
        {
            get { return _IsAnalyzing; }
            set
            {
                if (value == _IsAnalyzing)
                    return;
                _IsAnalyzing = value;
                OnPropertyChanged();
            }
        }

        public bool IsScanning
        {
            get { return _IsScanning; }
            set
            {
                if (value == _IsScanning)
                    return;
                _IsScanning = value;
                OnPropertyChanged();
            }
        }

        public Result Result
        {
            get => _Result;
            set
            {
                if (Equals(value, _Result))
                    return;
                _Result = value;
                OnPropertyChanged(nameof(Result));
            }
        }
        
        public ScannerViewModel(INavigationHandler navigationHandler,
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
            _PathToBackgroundImage = pathToBackgroundImage;
            _PathToLogo = pathToLogo;
            // Starts ready, with no result pending and both scanning and analysis switched on.
            _IsProcessed = false;
            IsScanning = true;
            IsAnalyzing = true;
            OnQrScannedCommand = new Common.SimpleDelegateCommand(QrScannedCommand);
            CancelButtonClickedCommand = new Common.SimpleDelegateCommand(CancelCommand);
        }

        public void QrScannedCommand(object obj)
        {
            // This early check stops repeated notifications from queuing more work after a result
            // was taken. ScanQrCode checks again because several calls can be queued before the
            // flag is set.
            if (_IsProcessed != true)
            {
                // The work is started without being awaited, so the command returns at once.
                Task.Run(async() =>
                {
                    try
                    {
                        IsBusy = true;
                        // IsBusy goes back to false as soon as this call returns, whatever
                        // ScanQrCode is still doing.
                        _LoginDeviceWrapper.BeginInvokeOnMainThread(ScanQrCode);
                        IsBusy = false;
                    }
                    catch (Exception)
                    {
                        // The catch covers failures in this block only; ScanQrCode is async void,
                        // so its own errors are not rethrown here.
                        IsBusy = false;
                        await _DialogService.ShowAlertAsync(AppResources.QR_SCANNING_NOT_WORKING, AppResources.QR_SCAN_ERROR, AppResources.OK);
                    }
                });
            }
        }

        /// <summary>
        /// Does nothing once the user has cancelled, or while an earlier result is processed.
        /// _IsProcessed is set and analysis stops before the check, so frames arriving meanwhile,
        /// also those already queued for the main thread, are ignored.
        /// </summary>
        private async void ScanQrCode()
        {
            if (IsScanning == true && _IsProcessed != true)
            {
                _IsProcessed = true;
                IsAnalyzing = false;
                // Result.Text is the decoded payload and is passed to the login manager unchanged.
                String resultText = Result.Text;
                System.Diagnostics.Debug.WriteLine("QR-value: " + resultText);

                // A result of UrlCheck.Ok leaves _IsProcessed true and analysis off, so no further
                // scan is acted on after navigating.
                switch (await _LoginManager.SetAndVerifyUrlAsync(resultText))
                {
                    case UrlCheck.Ok:
                         _NavigationHandler.NavigateToPage(new EnterCredentialsPage(
                             _NavigationHandler,
                             _LoginManager,
                             _EndPointManager,
                             _SecureStorageHandler,
                             _DialogService,
                             _PathToBackgroundImage,
                             _PathToLogo));
                        break;
                    // An empty or unreadable code and a failed scan share one alert.
                    case UrlCheck.QrEmptyOrNull:
                    case UrlCheck.ScanFailed:
                        await _DialogService.ShowAlertAsync(AppResources.PLEASE_USE_A_VALID_QR_CODE, AppResources.QR_SCAN_FAILED, AppResources.OK);
                        // Analysis and the flag are reset only after the awaited alert completes,
                        // so no new code is handled while the alert is shown.
                        IsAnalyzing = true;
                        _IsProcessed = false;
                        break;
                    case UrlCheck.NoInternet:
                        await _DialogService.ShowAlertAsync(AppResources.NO_INTERNET_CONNECTION_AVAILABLE, AppResources.INTERNET_CONNECTION, AppResources.OK);
                        IsAnalyzing = true;
                        _IsProcessed = false;
                        break;
                    case UrlCheck.NotWellFormed:
                        await _DialogService.ShowAlertAsync(AppResources.THE_QR_CONTENT_IS_NOT_WELL_FORMED, AppResources.NOT_WELL_FORMED, AppResources.OK);
                        IsAnalyzing = true;
                        _IsProcessed = false;
                        break;
                    case UrlCheck.NotSaveCredentials:
                        await _DialogService.ShowAlertAsync(AppResources.CREDENTILAS_NOT_SAVED_IN_STORAGE, AppResources.STORAGE, AppResources.OK);
                        IsAnalyzing = true;
                        _IsProcessed = false;
                        break;
                }
                
            }
            
        }

        public void CancelCommand(object obj)
        {
            // IsScanning is never set true again in this class, so after a cancel this view model
            // acts on no further scan.
            IsScanning = false;
            _NavigationHandler.NavigatePageBack();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setters either pass the name explicitly or rely on CallerMemberName; in both cases
        /// listeners receive the property name.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }


}
