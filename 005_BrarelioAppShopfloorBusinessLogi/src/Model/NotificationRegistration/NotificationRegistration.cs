/*
 * Converts notification registrations between the API Notification model and this model, in both
 * directions. The constructor maps from the API shape and GetApiNotification maps back. Platform
 * and type enums are translated case by case through switches. Info-log types travel as strings on
 * the API side and as InfoLogType here. Devices and custom notification types pass as the same
 * list references, not copies.
 */
using System;
using System.Collections.Generic;
using Brarelio.App.Shopfloor.Api.Interface.Model;

namespace Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration
{
    public class NotificationRegistration
    {
        public List<Type> Types { get; set; } = new List<Type>();
        public List<string> Devices { get; set; } = new List<string>();
        public List<InfoLogType> InfoLogTypes { get; set; } = new List<InfoLogType>();
        public List<string> CustomNotificationTypes { get; set; } = new List<string>();

        public NotificationRegistration()
        {

        }
        /// <summary>
        /// Needs notification.Types and notification.InfoLogTypes to be non-null, since both are
        /// enumerated.
        /// </summary>
        public NotificationRegistration(Notification notification)
        {
            this.Id = notification.Id;
            this.Handle = notification.Handle;

            // With no default branch, an unmatched platform leaves Platform at its default value,
            // Fcm.
            switch(notification.Platform)
            {
                case NotificationPlatform.Fcm: this.Platform = Platform.Fcm; break;
                case NotificationPlatform.Apns: this.Platform = Platform.Apns; break;
                case NotificationPlatform.Wms: this.Platform = Platform.Wms; break;
            }

            Types = new List<Type>();
            // Replaces the initializer's list; type values without a case are skipped, so the
            // result can be shorter than the source.
            foreach (var type in notification.Types)
            {
                switch (type)
                {
                    case NotificationType.Downreasons: Types.Add(Type.Downreasons); break;
                    case NotificationType.InfoLogs: Types.Add(Type.InfoLogs); break;
                    case NotificationType.Custom: Types.Add(Type.Custom); break;
                }
            }

            this.Devices = notification.Devices;
            InfoLogTypes = new List<InfoLogType>();
            foreach (var infoLogType in notification.InfoLogTypes)
            {
                InfoLogType parsedInfoLogType;
                // Parsing is case-sensitive: "Alarms" becomes InfoLogType.Alarms, while "alarms"
                // or an unknown name is dropped without error; a numeric string such as "3" also
                // parses, giving MachineLockTrigger.
                if (Enum.TryParse<InfoLogType>(infoLogType, false, out parsedInfoLogType))
                {
                    InfoLogTypes.Add(parsedInfoLogType);
                }
            }
            CustomNotificationTypes = notification.CustomNotificationTypes;
        }

        public string Id { get; set; }
        public string Handle { get; set; }
        public Platform Platform { get; set; }

        /// <summary>
        /// Reads only the argument, not this instance, and returns a new Notification built from
        /// it.
        /// </summary>
        public Notification GetApiNotification(NotificationRegistration notificationRegistration)
        {
            Notification notification = new Notification();
            notification.Id = notificationRegistration.Id;
            notification.Handle = notificationRegistration.Handle;

            switch (notificationRegistration.Platform)
            {
                case Platform.Fcm: notification.Platform = NotificationPlatform.Fcm; break;
                case Platform.Apns: notification.Platform = NotificationPlatform.Apns; break;
                case Platform.Wms: notification.Platform = NotificationPlatform.Wms; break;
            }

            notification.Types = new List<NotificationType>();
            foreach (var type in notificationRegistration.Types)
            {
                switch (type)
                {
                    case Type.Downreasons: notification.Types.Add(NotificationType.Downreasons); break;
                    case Type.InfoLogs: notification.Types.Add(NotificationType.InfoLogs); break;
                    case Type.Custom: notification.Types.Add(NotificationType.Custom); break;
                }
            }

            // Shares the list reference, so later changes to the Devices list show on both
            // objects.
            notification.Devices = notificationRegistration.Devices;
            // Each value becomes its name, e.g. CycleTimeSlow becomes "CycleTimeSlow", which the
            // constructor's TryParse turns back into the same value.
            notification.InfoLogTypes = notificationRegistration.InfoLogTypes.ConvertAll<string>((x) => x.ToString());
            notification.CustomNotificationTypes = notificationRegistration.CustomNotificationTypes;
            return notification;
        }
    }

    /// <summary>
    /// Mapped to NotificationType by member name in both switches, so a new member needs a case in
    /// each.
    /// </summary>
    public enum Type
    {
        InfoLogs = 0,
        Downreasons = 1,
        Custom = 2
    }

    public enum Platform
    {
        Fcm = 0,
        Apns = 1,
        Wms = 2
    }

    /// <summary>
    /// Member names are the exact strings read from and written to the API's InfoLogTypes list.
    /// </summary>
    public enum InfoLogType
    {
        Alarms = 0,
        CycleTimeSlow = 1,
        CycleTimeFast = 2,
        MachineLockTrigger = 3,
        OrderDeliveryDateExceeds = 4,
        ProgressOfOrder = 5,
        ProductionStatusTrigger = 6,
        ProcessValues = 7
    }
}
