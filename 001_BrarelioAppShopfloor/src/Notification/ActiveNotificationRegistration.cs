/*
 * Holds the notification types a device is registered for, kept in the app's flat NotificationType
 * form plus a list of custom keys, and converts between that form and the API's two-level model.
 * In the API model, a registration Type of InfoLogs is refined by a separate InfoLogType list,
 * while Custom and Downreasons stand alone. The second constructor flattens the API model into one
 * NotificationType per info-log kind. The two Get methods rebuild the two API lists and drop
 * duplicates through the private Add helpers. PushNotificationService edits NotificationTypes and
 * CustomNotificationTypes in place and converts the instance back when it sends an update.
 */
using System;
using System.Collections.Generic;
using Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration;

namespace Brarelio.App.Shopfloor.Notification
{
    public class ActiveNotificationRegistration
    {
        /// <summary>
        /// Empty registration used before anything is loaded; both lists are non-null, so callers
        /// can add entries directly.
        /// </summary>
        public ActiveNotificationRegistration()
        {
            NotificationTypes = new List<NotificationType>();
            CustomNotificationTypes = new List<string>();
        }

        /// <summary>
        /// Creates a new instance of <see cref="ActiveNotificationRegistration"/> by a given <see cref="BusinessLogic.Model.NotificationRegistration.Type"/>s and <see cref="BusinessLogic.Model.NotificationRegistration.InfoLogType"/>s
        /// These are Types and InfoLogTypes which are currently registered for a device and received from the Notification API.
        /// </summary>
        /// <param name="notificationRegistrationTypes">Specifies <see cref="BusinessLogic.Model.NotificationRegistration.Type"/>s which are currently registered for the device</param>
        /// <param name="notificationRegistrationInfoLogTypes">Specifies the <see cref="BusinessLogic.Model.NotificationRegistration.InfoLogType"/>s which are currently registered for the device</param>
        /// <param name="notificationRegistrationCustomTypes">Specifies the keys of Custom NotificationTypes which are currently registered.</param>
        public ActiveNotificationRegistration(List<BusinessLogic.Model.NotificationRegistration.Type> notificationRegistrationTypes, List<InfoLogType> notificationRegistrationInfoLogTypes, List<string> notificationRegistrationCustomTypes = null)
        {
            // The lists start empty, so a null types argument yields an empty registration rather
            // than null properties.
            NotificationTypes = new List<NotificationType>();
            CustomNotificationTypes = new List<string>();
            if (notificationRegistrationTypes != null)
            {
                // For example, types [InfoLogs, Custom] with info-log types [Alarms,
                // CycleTimeSlow] give NotificationTypes [Alarms, CycleTimeSlow, Custom]. Values
                // with no matching case are skipped.
                foreach (BusinessLogic.Model.NotificationRegistration.Type type in notificationRegistrationTypes)
                {
                    switch (type)
                    {
                        case BusinessLogic.Model.NotificationRegistration.Type.Custom:
                            NotificationTypes.Add(NotificationType.Custom);
                            break;
                        case BusinessLogic.Model.NotificationRegistration.Type.Downreasons:
                            NotificationTypes.Add(NotificationType.DownReason);
                            break;
                        case BusinessLogic.Model.NotificationRegistration.Type.InfoLogs:
                            // The info-log list is read only when InfoLogs appears. It is walked
                            // once per InfoLogs entry, so a repeated InfoLogs adds each kind
                            // again, and a null list here throws.
                            foreach (InfoLogType infoLogType in notificationRegistrationInfoLogTypes)
                            {
                                switch (infoLogType)
                                {
                                    case InfoLogType.Alarms:
                                        NotificationTypes.Add(NotificationType.Alarms);
                                        break;
                                    case InfoLogType.CycleTimeFast:
                                        NotificationTypes.Add(NotificationType.CycleTimeFast);
                                        break;
                                    case InfoLogType.CycleTimeSlow:
                                        NotificationTypes.Add(NotificationType.CycleTimeSlow);
                                        break;
                                    case InfoLogType.MachineLockTrigger:
                                        NotificationTypes.Add(NotificationType.MachineLockTrigger);
                                        break;
                                    case InfoLogType.OrderDeliveryDateExceeds:
                                        NotificationTypes.Add(NotificationType.OrderDeliveryDateExceeds);
                                        break;
                                    case InfoLogType.ProcessValues:
                                        NotificationTypes.Add(NotificationType.ProcessValues);
                                        break;
                                    case InfoLogType.ProductionStatusTrigger:
                                        NotificationTypes.Add(NotificationType.ProductionStatusTrigger);
                                        break;
                                    case InfoLogType.ProgressOfOrder:
                                        NotificationTypes.Add(NotificationType.ProgressOfOrder);
                                        break;
                                }
                            }
                            break;
                    }
                }
            }

            if (notificationRegistrationCustomTypes != null)
            {
                // The caller's list is kept by reference, so later edits through
                // CustomNotificationTypes also change the list the caller passed in.
                CustomNotificationTypes = notificationRegistrationCustomTypes;
            }
        }

        /// <summary>
        /// The property is get-only, but the list itself is mutable; callers add and remove entries
        /// in place.
        /// </summary>
        public List<NotificationType> NotificationTypes { get; }
        public List<string> CustomNotificationTypes { get; }

        /// <summary>
        /// Gets all <see cref="BusinessLogic.Model.NotificationRegistration.Type"/>s derived from this instance
        /// </summary>
        /// <returns></returns>
        public List<BusinessLogic.Model.NotificationRegistration.Type> GetNotificationRegistrationTypes()
        {
            // All eight info-log kinds map to the single InfoLogs type, and order follows first
            // appearance. For example, [Alarms, CycleTimeFast, DownReason] yields [InfoLogs,
            // Downreasons].
            List<BusinessLogic.Model.NotificationRegistration.Type> notificationTypes = new List<BusinessLogic.Model.NotificationRegistration.Type>();
            foreach (NotificationType type in NotificationTypes)
            {
                switch (type)
                {
                    case NotificationType.Alarms:
                    case NotificationType.CycleTimeSlow:
                    case NotificationType.CycleTimeFast:
                    case NotificationType.MachineLockTrigger:
                    case NotificationType.OrderDeliveryDateExceeds:
                    case NotificationType.ProgressOfOrder:
                    case NotificationType.ProductionStatusTrigger:
                    case NotificationType.ProcessValues:
                        AddNotificationRegistrationType(notificationTypes, BusinessLogic.Model.NotificationRegistration.Type.InfoLogs);
                        break;
                    case NotificationType.DownReason:
                        AddNotificationRegistrationType(notificationTypes, BusinessLogic.Model.NotificationRegistration.Type.Downreasons);
                        break;
                    case NotificationType.Custom:
                        AddNotificationRegistrationType(notificationTypes, BusinessLogic.Model.NotificationRegistration.Type.Custom);
                        break;
                }
            }

            return notificationTypes;
        }

        /// <summary>
        /// Gets all <see cref="InfoLogType"/>s derived from this instance
        /// </summary>
        /// <returns></returns>
        public List<InfoLogType> GetNotificationRegistrationInfoLogTypes()
        {
            // Only info-log kinds contribute; DownReason and Custom are skipped. For example,
            // [Custom, ProcessValues, Alarms, ProcessValues] yields [ProcessValues, Alarms].
            List<InfoLogType> infoLogTypes = new List<InfoLogType>();
            foreach (NotificationType type in NotificationTypes)
            {
                switch (type)
                {
                    case NotificationType.Alarms:
                        AddInfoLogType(infoLogTypes, InfoLogType.Alarms);
                        break;
                    case NotificationType.CycleTimeFast:
                        AddInfoLogType(infoLogTypes, InfoLogType.CycleTimeFast);
                        break;
                    case NotificationType.CycleTimeSlow:
                        AddInfoLogType(infoLogTypes, InfoLogType.CycleTimeSlow);
                        break;
                    case NotificationType.MachineLockTrigger:
                        AddInfoLogType(infoLogTypes, InfoLogType.MachineLockTrigger);
                        break;
                    case NotificationType.OrderDeliveryDateExceeds:
                        AddInfoLogType(infoLogTypes, InfoLogType.OrderDeliveryDateExceeds);
                        break;
                    case NotificationType.ProcessValues:
                        AddInfoLogType(infoLogTypes, InfoLogType.ProcessValues);
                        break;
                    case NotificationType.ProductionStatusTrigger:
                        AddInfoLogType(infoLogTypes, InfoLogType.ProductionStatusTrigger);
                        break;
                    case NotificationType.ProgressOfOrder:
                        AddInfoLogType(infoLogTypes, InfoLogType.ProgressOfOrder);
                        break;
                }
            }

            return infoLogTypes;
        }

        /// <summary>
        /// Adds a <see cref="InfoLogType"/> to a <see cref="List{}"/> if it is not a part of the list.
        /// </summary>
        /// <param name="infoLogTypes"></param>
        /// <param name="infoLogType"></param>
        private void AddInfoLogType(List<InfoLogType> infoLogTypes, InfoLogType infoLogType)
        {
            // The Contains check keeps the output free of duplicates; here it never holds more
            // than eight entries.
            if (!infoLogTypes.Contains(infoLogType))
            {
                infoLogTypes.Add(infoLogType);
            }
        }

        /// <summary>
        /// Adds a <see cref="BusinessLogic.Model.NotificationRegistration.Type"/> to a <see cref="List{}"/> if it is not a part of the list.
        /// </summary>
        /// <param name="notificationTypes"></param>
        /// <param name="notificationType"></param>
        private void AddNotificationRegistrationType(List<BusinessLogic.Model.NotificationRegistration.Type> notificationTypes,
            BusinessLogic.Model.NotificationRegistration.Type notificationType)
        {
            // Uses the same first-occurrence de-duplication; the output holds at most three
            // entries.
            if (!notificationTypes.Contains(notificationType))
            {
                notificationTypes.Add(notificationType);
            }
        }
    }
}
