/*
 * Wraps one custom push-notification type as a bindable toggle. Setting Key turns the toggle on
 * when the active registration already lists that key. Flipping IsToggled asks the push service to
 * add or remove the type and keeps the state the service reports.
 */
using System;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.Notification;
namespace Brarelio.App.Shopfloor.ViewModel.Settings
{
    public class CustomNotificationTypeViewModel : ModelBase
    {
        private readonly IPushNotificationService _PushNotificationService;

        string _Key;

        string _LocalizedValue;

        bool _IsToggled;

        public CustomNotificationTypeViewModel(IPushNotificationService pushNotificationService)
        {
            _PushNotificationService = pushNotificationService;
        }

        public string Key
        {
            get => _Key;
            set
            {
                if (value == _Key) return;
                _Key = value;

                // Only ever switches the toggle on, and writes the field directly, so no IsToggled
                // notification is raised and the service is not called again.
                if (_PushNotificationService.ActiveNotificationRegistration.CustomNotificationTypes.Contains(_Key))
                    _IsToggled = true;

                OnPropertyChanged(nameof(Key));
            }
        }
        public string LocalizedValue
        {
            get => _LocalizedValue;
            set
            {
                if (value == _LocalizedValue) return;
                _LocalizedValue = value;
                OnPropertyChanged(nameof(LocalizedValue));
            }
        }

        public bool IsToggled
        {
            get => _IsToggled;
            set
            {
                if (Equals(_IsToggled, value)) return;

                // The field takes the service result, not the requested value. A failed add leaves
                // it false; a successful remove turns it false; a failed remove keeps it true. The
                // notification is raised either way, so a bound switch shows the real state.
                if (value)
                    _IsToggled = _PushNotificationService.AddNotificationType(NotificationType.Custom, Key);
                else
                    _IsToggled = !_PushNotificationService.RemoveNotificationType(NotificationType.Custom, Key);

                OnPropertyChanged(nameof(IsToggled));
            }
        }
    }
}
