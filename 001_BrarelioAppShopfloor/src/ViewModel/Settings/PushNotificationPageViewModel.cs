/*
 * Backs the push notification settings page: one switch turns notifications on or off as a whole,
 * and one switch per built-in notification type adds that type to or removes it from the active
 * registration held by the push notification service. The constructor reads the active
 * registration once and sets the backing fields directly. It then loads the localized custom
 * notification types, stores their translations in the shared data platform and wraps each one in
 * its own view model. Each switch setter asks the service to make the change and keeps whatever
 * the service actually achieved. When that differs from the request it shows an alert, and in
 * every case it raises the change so the bound switch follows the real state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration;
using Brarelio.App.Shopfloor.Helper;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Localization;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.Common.App.Login.Common;
using Brarelio.Common.App.Login.Dialog;


namespace Brarelio.App.Shopfloor.ViewModel.Settings
{
    public class PushNotificationPageViewModel : ModelBase
    {
        /// <summary>
        /// Source of every switch's start value and target of every change; the page keeps no
        /// registration state of its own beyond the mirrored flags below.
        /// </summary>
        private readonly IPushNotificationService _PushNotificationService;
        private readonly IDialogService _DialogService;
        private readonly IResourceManager _ResourceManager;
        private readonly ILoginManager _LoginManager;
        private readonly ISharedDataPlatform _SharedDataPlatform;

        /// <summary>
        /// These flags mirror the service's registration. The constructor writes them directly, not
        /// through the public setters, so building the page calls no add or remove and shows no
        /// alerts.
        /// </summary>
        private bool _IsShowNotificationToggled;
        private bool _IsAlarmToggled;
        private bool _IsDownReasonToggled;
        private bool _IsProductionSlowerToggled;
        private bool _IsProductionFasterToggled;
        private bool _IsProductionStateChangedToggled;
        private bool _IsProcessValuesToleranceViolationToggled;
        private bool _IsProgressOfOrdersToggled;
        private bool _IsOrderDeliveryDateExceedsToggled;
        private bool _IsMachineLockedToggled;
        private bool _IsCustomNotificationToggled;

        /// <summary>
        /// Filled once in the constructor; it stays empty when no custom types could be loaded.
        /// </summary>
        private ObservableCollection<CustomNotificationTypeViewModel> _CustomNotificationTypeViewModels = new ObservableCollection<CustomNotificationTypeViewModel>();

        public PushNotificationPageViewModel(
            IPushNotificationService pushNotificationService,
            IDialogService dialogService,
            IResourceManager resourceManager,
            ILoginManager loginManager,
            ISharedDataPlatform sharedDataPlatform)
        {
            _PushNotificationService = pushNotificationService;
            _DialogService = dialogService;
            _ResourceManager = resourceManager;
            _LoginManager = loginManager;
            _SharedDataPlatform = sharedDataPlatform;

            // Read once, so the switches reflect the registration as it was when the page was
            // built.
            List<NotificationType> activeNotificationTypes = _PushNotificationService.ActiveNotificationRegistration.NotificationTypes;

            // custom
            if (activeNotificationTypes.Contains(NotificationType.Custom))
            {
                _IsCustomNotificationToggled = true;
            }

            // Starts as an empty list so that a failed lookup below leaves a usable, empty value.
            var customNotificationTypes = new List<LocalizedCustomNotificationType>();

            // Any exception from the lookup is swallowed, and the page then simply shows no custom
            // types.
            try
            {
                // The current AppResources culture name selects the language of the returned
                // values.
                customNotificationTypes = _PushNotificationService.GetLocalizedNotificationTypes(
                    AppResources.Culture.ToString());
            }
            catch
            {
                // do nothing
            }

            // The service may return null; both null and an empty list skip the translation write
            // and leave the list empty.
            if(customNotificationTypes != null && 
                customNotificationTypes.Count > 0)
            {
                // Translations are stored keyed by Key. ToDictionary needs each Key to be unique,
                // and a repeated Key throws ArgumentException here, outside the try above.
                PushNotificationTranslationHelper.WriteCustomNotificationTypeTranslations(
                    _SharedDataPlatform,
                    customNotificationTypes.ToDictionary(
                        x => x.Key, 
                        x => x.LocalizedValue));
                foreach (LocalizedCustomNotificationType customNotificationType in customNotificationTypes)
                {
                    // Each child view model gets the same service instance that this page uses.
                    CustomNotificationTypeViewModels.Add(new CustomNotificationTypeViewModel(_PushNotificationService)
                    {
                        Key = customNotificationType.Key,
                        LocalizedValue = customNotificationType.LocalizedValue
                    });
                }
            }

            // alarm
            if (activeNotificationTypes.Contains(NotificationType.Alarms))
            {
                _IsAlarmToggled = true;
            }

            // cycletime fast
            if (activeNotificationTypes.Contains(NotificationType.CycleTimeFast))
            {
                _IsProductionFasterToggled = true;
            }

            // cycletime slow
            if (activeNotificationTypes.Contains(NotificationType.CycleTimeSlow))
            {
                _IsProductionSlowerToggled = true;
            }

            //machine locked
            if (activeNotificationTypes.Contains(NotificationType.MachineLockTrigger))
            {
                _IsMachineLockedToggled = true;
            }

            //order delivery date triggered
            if (activeNotificationTypes.Contains(NotificationType.OrderDeliveryDateExceeds))
            {
                _IsOrderDeliveryDateExceedsToggled = true;
            }

            //process values
            if (activeNotificationTypes.Contains(NotificationType.ProcessValues))
            {
                _IsProcessValuesToleranceViolationToggled = true;
            }

            // runstatus trigger
            if (activeNotificationTypes.Contains(NotificationType.ProductionStatusTrigger))
            {
                _IsProductionStateChangedToggled = true;
            }

            // progress of orders
            if (activeNotificationTypes.Contains(NotificationType.ProgressOfOrder))
            {
                _IsProgressOfOrdersToggled = true;
            }

            // downreason
            if (activeNotificationTypes.Contains(NotificationType.DownReason))
            {
                _IsDownReasonToggled = true;
            }

            // The master switch comes from the service's IsNotificationEnabled, independently of
            // the type list read above.
            _IsShowNotificationToggled = _PushNotificationService.IsNotificationEnabled;

            // The command is created once here and exposed read-only.
            BtOpenAppSettingsClickedCommand = new SimpleDelegateCommand(BtOpenAppSettingsClicked);
        }

        /// <summary>
        /// Re-queried on every read; no change notification is raised for it here, so bindings see
        /// a new value only when they read it again.
        /// </summary>
        public bool IsNotificationRegisteredOnPlatform
            => _PushNotificationService.IsNotificationRegisteredOnPlatform();

        /// <summary>
        /// The switch shows on only when both the stored flag and the platform registration hold;
        /// for example, a stored true with no platform registration reads as false.
        /// </summary>
        public bool IsShowNotificationToggled
        {
            get => _IsShowNotificationToggled && IsNotificationRegisteredOnPlatform;
            set
            {
                // Compares against the stored flag, not against the combined value the getter
                // returns.
                if (Equals(_IsShowNotificationToggled, value))
                    return;

                _IsShowNotificationToggled = value;

                // The request is written to the service, which may not keep it.
                if (!value)
                {
                    _PushNotificationService.IsNotificationEnabled = false;
                }
                else
                {
                    _PushNotificationService.IsNotificationEnabled = true;
                }

                // Reading the service back detects a refused change. For example, if the user sets
                // true but the service stays false, the flag reverts to false and the register
                // error alert is shown.
                if (_IsShowNotificationToggled 
                    != _PushNotificationService.IsNotificationEnabled)
                {
                    _IsShowNotificationToggled = _PushNotificationService.IsNotificationEnabled;
                    ShowPushRegistrationErrorMessage(_IsShowNotificationToggled);
                }

                // Raised on every path past the early return, so the bound switch re-reads the
                // getter even after a refused change.
                OnPropertyChanged(nameof(IsShowNotificationToggled));
            }
        }

        /// <summary>
        /// The type switches from here down share one pattern: ask the service, store what actually
        /// took effect, alert on a mismatch, then notify.
        /// </summary>
        public bool IsAlarmToggled
        {
            get => _IsAlarmToggled;
            set
            {
                if (Equals(_IsAlarmToggled, value))
                    return;

                // AddNotificationType's result becomes the new flag, so a failed add leaves the
                // switch off.
                if (value)
                {
                    _IsAlarmToggled = _PushNotificationService.AddNotificationType(NotificationType.Alarms);
                }
                else
                {
                    // Remove returns true on success, so the switch stays on only when it fails.
                    _IsAlarmToggled = !_PushNotificationService.RemoveNotificationType(
                        NotificationType.Alarms);
                }

                // A mismatch means the service refused. For example, a request of true with a
                // failed add leaves false, and ShowPushRegistrationErrorMessage(false) shows the
                // register error text.
                if (value != _IsAlarmToggled)
                {
                    ShowPushRegistrationErrorMessage(_IsAlarmToggled);
                }

                // Raised even after a failure, so a bound switch that the user flipped returns to
                // the stored value.
                OnPropertyChanged(nameof(IsAlarmToggled));
            }
        }

        /// <summary>
        /// Same pattern as IsAlarmToggled, for NotificationType.DownReason.
        /// </summary>
        public bool IsDownReasonToggled
        {
            get => _IsDownReasonToggled;
            set
            {
                if (Equals(_IsDownReasonToggled, value))
                    return;

                if (value)
                {
                    _IsDownReasonToggled = _PushNotificationService.AddNotificationType(
                        NotificationType.DownReason);
                }
                else
                {
                    _IsDownReasonToggled = !_PushNotificationService.RemoveNotificationType(
                        NotificationType.DownReason);
                }

                if (value != _IsDownReasonToggled)
                {
                    ShowPushRegistrationErrorMessage(_IsDownReasonToggled);
                }

                OnPropertyChanged(nameof(IsDownReasonToggled));
            }
        }

        /// <summary>
        /// Same pattern, for NotificationType.CycleTimeSlow.
        /// </summary>
        public bool IsProductionSlowerToggled
        {
            get => _IsProductionSlowerToggled;
            set
            {
                if (Equals(_IsProductionSlowerToggled, value))
                    return;

                if (value)
                {
                    _IsProductionSlowerToggled = _PushNotificationService.AddNotificationType(
                        NotificationType.CycleTimeSlow);
                }
                else
                {
                    _IsProductionSlowerToggled = !_PushNotificationService.RemoveNotificationType(
                        NotificationType.CycleTimeSlow);
                }

                if (value != _IsProductionSlowerToggled)
                {
                    ShowPushRegistrationErrorMessage(_IsProductionSlowerToggled);
                }

                OnPropertyChanged(nameof(IsProductionSlowerToggled));
            }
        }

        /// <summary>
        /// Same pattern, for NotificationType.CycleTimeFast.
        /// </summary>
        public bool IsProductionFasterToggled
        {
            get => _IsProductionFasterToggled;
            set
            {
                if (Equals(_IsProductionFasterToggled, value))
                    return;

                if (value)
                {
                    _IsProductionFasterToggled = _PushNotificationService.AddNotificationType(
                        NotificationType.CycleTimeFast);
                }
                else
                {
                    _IsProductionFasterToggled = !_PushNotificationService.RemoveNotificationType(
                        NotificationType.CycleTimeFast);
                }

                if (value != _IsProductionFasterToggled)
                {
                    ShowPushRegistrationErrorMessage(_IsProductionFasterToggled);
                }

                OnPropertyChanged(nameof(IsProductionFasterToggled));
            }
        }

        /// <summary>
        /// Same pattern, for NotificationType.ProductionStatusTrigger.
        /// </summary>
        public bool IsProductionStateChangedToggled
        {
            get => _IsProductionStateChangedToggled;
            set
            {
                if (Equals(_IsProductionStateChangedToggled, value))
                    return;

                if (value)
                {
                    _IsProductionStateChangedToggled = _PushNotificationService.AddNotificationType(
                        NotificationType.ProductionStatusTrigger);
                }
                else
                {
                    _IsProductionStateChangedToggled = !_PushNotificationService.RemoveNotificationType(
                        NotificationType.ProductionStatusTrigger);
                }

                if (value != _IsProductionStateChangedToggled)
                {
                    ShowPushRegistrationErrorMessage(_IsProductionStateChangedToggled);
                }

                OnPropertyChanged(nameof(IsProductionStateChangedToggled));
            }
        }

        /// <summary>
        /// Same pattern, for NotificationType.ProcessValues.
        /// </summary>
        public bool IsProcessValuesToleranceViolationToggled
        {
            get => _IsProcessValuesToleranceViolationToggled;
            set
            {
                if (Equals(_IsProcessValuesToleranceViolationToggled, value))
                    return;

                if (value)
                {
                    _IsProcessValuesToleranceViolationToggled = _PushNotificationService.AddNotificationType(
                        NotificationType.ProcessValues);
                }
                else
                {
                    _IsProcessValuesToleranceViolationToggled = !_PushNotificationService.RemoveNotificationType(
                        NotificationType.ProcessValues);
                }

                if (value != _IsProcessValuesToleranceViolationToggled)
                {
                    ShowPushRegistrationErrorMessage(_IsProcessValuesToleranceViolationToggled);
                }

                OnPropertyChanged(nameof(IsProcessValuesToleranceViolationToggled));
            }
        }

        /// <summary>
        /// Same pattern, for NotificationType.ProgressOfOrder.
        /// </summary>
        public bool IsProgressOfOrdersToggled
        {
            get => _IsProgressOfOrdersToggled;
            set
            {
                if (Equals(_IsProgressOfOrdersToggled, value))
                    return;

                if (value)
                {
                    _IsProgressOfOrdersToggled = _PushNotificationService.AddNotificationType(
                        NotificationType.ProgressOfOrder);
                }
                else
                {
                    _IsProgressOfOrdersToggled = !_PushNotificationService.RemoveNotificationType(
                        NotificationType.ProgressOfOrder);
                }

                if (value != _IsProgressOfOrdersToggled)
                {
                    ShowPushRegistrationErrorMessage(_IsProgressOfOrdersToggled);
                }

                OnPropertyChanged(nameof(IsProgressOfOrdersToggled));
            }
        }

        /// <summary>
        /// Same pattern, for NotificationType.OrderDeliveryDateExceeds.
        /// </summary>
        public bool IsOrderDeliveryDateExceedsToggled
        {
            get => _IsOrderDeliveryDateExceedsToggled;
            set
            {
                if (Equals(_IsOrderDeliveryDateExceedsToggled, value))
                    return;

                if (value)
                {
                    _IsOrderDeliveryDateExceedsToggled = _PushNotificationService.AddNotificationType(
                        NotificationType.OrderDeliveryDateExceeds);
                }
                else
                {
                    _IsOrderDeliveryDateExceedsToggled = !_PushNotificationService.RemoveNotificationType(
                        NotificationType.OrderDeliveryDateExceeds);
                }

                if (value != _IsOrderDeliveryDateExceedsToggled)
                {
                    ShowPushRegistrationErrorMessage(_IsOrderDeliveryDateExceedsToggled);
                }

                OnPropertyChanged(nameof(IsOrderDeliveryDateExceedsToggled));
            }
        }

        /// <summary>
        /// Same pattern, for NotificationType.MachineLockTrigger.
        /// </summary>
        public bool IsMachineLockedToggled
        {
            get => _IsMachineLockedToggled;
            set
            {
                if (Equals(_IsMachineLockedToggled, value))
                    return;

                if (value)
                {
                    _IsMachineLockedToggled = _PushNotificationService.AddNotificationType(
                        NotificationType.MachineLockTrigger);
                }
                else
                {
                    _IsMachineLockedToggled = !_PushNotificationService.RemoveNotificationType(
                        NotificationType.MachineLockTrigger);
                }

                if (value != _IsMachineLockedToggled)
                {
                    ShowPushRegistrationErrorMessage(_IsMachineLockedToggled);
                }

                OnPropertyChanged(nameof(IsMachineLockedToggled));
            }
        }

        /// <summary>
        /// Covers NotificationType.Custom; the per-key entries in CustomNotificationTypeViewModels
        /// are separate view models, and this setter does not touch them.
        /// </summary>
        public bool IsCustomNotificationToggled
        {
            get => _IsCustomNotificationToggled;
            set
            {
                if (Equals(_IsCustomNotificationToggled, value))
                    return;

                if (value)
                {
                    _IsCustomNotificationToggled = _PushNotificationService.AddNotificationType(
                        NotificationType.Custom);
                }
                else
                {
                    _IsCustomNotificationToggled = !_PushNotificationService.RemoveNotificationType(
                        NotificationType.Custom);
                }

                if (value != _IsCustomNotificationToggled)
                {
                    ShowPushRegistrationErrorMessage(_IsCustomNotificationToggled);
                }

                OnPropertyChanged(nameof(IsCustomNotificationToggled));
            }
        }

        /// <summary>
        /// Replacing the collection compares by reference and raises a change only for a different
        /// instance; edits inside the collection are reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<CustomNotificationTypeViewModel> CustomNotificationTypeViewModels
        {
            get => _CustomNotificationTypeViewModels;
            set
            {
                if (_CustomNotificationTypeViewModels == value)
                    return;

                _CustomNotificationTypeViewModels = value;
                OnPropertyChanged(nameof(CustomNotificationTypeViewModels));
            }
        }

        public ICommand BtOpenAppSettingsClickedCommand { get; }

        /// <summary>
        /// The argument is the state that stuck after a refused change. True means a removal failed
        /// and the type is still on, so the unregister text is shown; false means an add failed, so
        /// the register text is shown. The alert is started without being awaited, so the calling
        /// setter finishes before the dialog closes.
        /// </summary>
        private void ShowPushRegistrationErrorMessage(bool isRegistered)
        {
            if (isRegistered)
            {
                _DialogService.ShowAlertAsync(
                    AppResources.PUSH_REGISTRATION_ERROR_UNREGISTER_TEXT,
                    AppResources.PUSH_REGISTRATION_ERROR_TITLE,
                    AppResources.OK);
            }
            else
            {
                _DialogService.ShowAlertAsync(
                    AppResources.PUSH_REGISTRATION_ERROR_REGISTER_TEXT,
                    AppResources.PUSH_REGISTRATION_ERROR_TITLE,
                    AppResources.OK);
            }
            
        }

        /// <summary>
        /// The command parameter is ignored; opening the phone's settings is left entirely to the
        /// service.
        /// </summary>
        private void BtOpenAppSettingsClicked(object obj)
        {
            _PushNotificationService.OpenAppSettingsOnPhone();
        }
    }
}
