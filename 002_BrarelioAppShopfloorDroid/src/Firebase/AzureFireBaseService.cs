/*
 * Receives Firebase messages. It stores each refreshed token in preferences and turns each
 * incoming data message into a local notification. On receipt it loads translated labels from a
 * shared-preferences file and parses the first data value as a JSON payload. It then builds a
 * title and body according to the payload type and posts a notification whose tap opens
 * MainActivity with the body and device id. The label fields and _LargeImage are instance state
 * filled during OnMessageReceived. GetTranslationForNotificationType sets _LargeImage as a side
 * effect, so it must run after the labels are loaded and before SendNotification reads the icon.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase.Iid;
using Firebase.Messaging;
using Java.Util.Concurrent.Atomic;
using Brarelio.App.Shopfloor.Api.Interface.Model;
using Brarelio.App.Shopfloor.Helper;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.Common.Serialization;
using Xamarin.Essentials;
using NotificationType = Brarelio.App.Shopfloor.Api.Interface.Model.NotificationType;

namespace Brarelio.App.Shopfloor.Droid.Firebase
{
    [ExcludeFromCodeCoverage]
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class AzureFireBaseService : FirebaseMessagingService
    {
        public int _NotificationId;
        // Large icon for the next notification. It is set by GetTranslationForNotificationType,
        // cleared for custom payloads, and read in SendNotification.
        Bitmap _LargeImage;

        // Static, so every service instance in the process draws from one sequence.
        static readonly AtomicInteger _NotificationIdCounter = new AtomicInteger(0);
        // Name of the shared-preferences file read by GetSavedTranslation.
        const string FILENAME = "Brarelio";
        string _TextAlarm;
        string _TextProcessValues;
        string _TextProductionStatusTrigger;
        string _TextProgressOfOrder;
        string _TextDeliveryDateExceeds;
        string _TextMachineLock;
        string _TextDownReason;
        string _TextCycleTimeFast;
        string _TextCycleTimeSlow;
        string _TextDevice;
        string _CultureCode;
        
        // Reassigned on every GetSavedTranslation call.
        ISharedPreferences _SharedPrefs;


        // The token is stored JSON-serialized under a fixed preference key before the base handler
        // runs.
        public override void OnNewToken(string token)
        {
            string serializedToken;
            Serialize.Json.FromObject(token, out serializedToken);
            Preferences.Set("KEY_NOTIFICATION_NEW_HANDLE", serializedToken);

            base.OnNewToken(token);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            string deviceId = null;
            string title = "-";
            string body = "-";

            try
            {
                base.OnMessageReceived(message);

                // The first value of the data map is the whole payload. It is also the initial
                // body, so the catch fallback shows the raw JSON. If the map is empty, First
                // throws before body is set, and the fallback shows "Shopfloor" with "-".
                var serializedPayload = body = message.Data.Values.First();

                _TextAlarm = GetSavedTranslation($"PushNotificationTranslations.{InfoTypeKey.Alarms}");
                _TextProcessValues = GetSavedTranslation($"PushNotificationTranslations.{InfoTypeKey.ProcessValues}");
                _TextProductionStatusTrigger = GetSavedTranslation($"PushNotificationTranslations.{InfoTypeKey.ProductionStatusTrigger}");
                _TextProgressOfOrder = GetSavedTranslation($"PushNotificationTranslations.{InfoTypeKey.ProgressOfOrder}");
                _TextDeliveryDateExceeds = GetSavedTranslation($"PushNotificationTranslations.{InfoTypeKey.OrderDeliveryDateExceeds}");
                _TextMachineLock = GetSavedTranslation($"PushNotificationTranslations.{InfoTypeKey.MachineLockTrigger}");
                _TextDownReason = GetSavedTranslation($"PushNotificationTranslations.{InfoTypeKey.Downreason}");
                _TextCycleTimeFast = GetSavedTranslation($"PushNotificationTranslations.{InfoTypeKey.CycleTimeFast}");
                _TextCycleTimeSlow = GetSavedTranslation($"PushNotificationTranslations.{InfoTypeKey.CycleTimeSlow}");
                _TextDevice = GetSavedTranslation("PushNotificationTranslations.Device");
                _CultureCode = GetSavedTranslation("PushNotificationTranslations.CultureCode");

                // An unknown culture code throws here and lands in the catch fallback.
                var cultureInfo = new CultureInfo(_CultureCode);

                // This first parse keeps the content untyped and is used only to read Type and
                // Device. Each case below parses the same string again with its concrete content
                // type.
                Serialize.Json.ToObject(serializedPayload, out NotificationPayload<object> payload);
                deviceId = payload.Device.Id;

                // Types without a case, and failed typed parses, keep the title "-" and the raw
                // payload as body.
                switch (payload.Type)
                {
                    case NotificationType.Custom:
                        var convertSuccessful = Serialize.Json.ToObject(serializedPayload, out NotificationPayload<CustomNotificationPayload> customPayload);
                        if (convertSuccessful)
                        {
                            // Custom notifications never show a large icon, which also clears one
                            // left by an earlier message.
                            _LargeImage = null;
                            // The title prefix is looked up per custom key, under
                            // "PushNotificationTranslations.Custom.<key>".
                            var customNotificationTitle = GetSavedTranslation($"PushNotificationTranslations.Custom.{customPayload.Content.Key}");
                            var deviceName = payload.Device.Name;

                            title = $"{customNotificationTitle}: {customPayload.Content.Notification.Title}";
                            // The timestamp is converted to local time and printed with the saved
                            // culture's short date pattern, then its long time pattern.
                            body = $"{GetTranslationForDevice()}: {deviceName}\r\n" +
                                    $"{customPayload.Content.Notification.Text}\r\n" +
                                    $"{payload.Time.LocalDateTime.ToString(cultureInfo.DateTimeFormat.ShortDatePattern, cultureInfo)} {payload.Time.LocalDateTime.ToString(cultureInfo.DateTimeFormat.LongTimePattern, cultureInfo)}";
                        }

                        break;

                    case NotificationType.Downreasons:
                        var result = Serialize.Json.ToObject(serializedPayload, out NotificationPayload<DowntimeReason> reasonPayload);
                        if (result)
                        {
                            // Content is null-conditional, so a reason without content yields a
                            // title ending in ": ".
                            title = $"{GetTranslationForNotificationType(payload.Type)}: {reasonPayload.Content?.Description}";
                            body = $"{GetTranslationForDevice()}: {payload.Device.Name}\r\n" +
                                   $"{payload.Time.LocalDateTime.ToString(cultureInfo.DateTimeFormat.ShortDatePattern, cultureInfo)} {payload.Time.LocalDateTime.ToString(cultureInfo.DateTimeFormat.LongTimePattern, cultureInfo)}";
                        }

                        break;

                    case NotificationType.InfoLogs:
                        var infoLogResult = Serialize.Json.ToObject(serializedPayload, out NotificationPayload<InfoLog> logPayload);
                        if (infoLogResult)
                        {
                            // The type label comes first; only alarm logs get ": InfoName"
                            // appended. This call also sets the large icon.
                            title = $"{GetTranslationForNotificationType(payload.Type, logPayload.Content?.InfoType)}{GetTitlePostfixForInfoLog(logPayload.Content)}";
                            // The time shown is the log entry's own timestamp, not the payload
                            // time. A null content leaves both parts empty.
                            body = $"{GetTranslationForDevice()}: {payload.Device.Name}\r\n" +
                                   $"{logPayload.Content?.TimeStamp.LocalDateTime.ToString(cultureInfo.DateTimeFormat.ShortDatePattern, cultureInfo)} {logPayload.Content?.TimeStamp.LocalDateTime.ToString(cultureInfo.DateTimeFormat.LongTimePattern, cultureInfo)}";
                        }

                        break;
                }

                SendNotification(deviceId, title, body);
            }
            catch (Exception exception)
            {
                // Any failure still produces a notification, with a generic title and whatever
                // body was reached.
                SendNotification(deviceId, "Shopfloor", body);
                System.Console.WriteLine(exception);
            }
        }

        // Each notification gets a new id. That id is also the PendingIntent request code, so
        // UpdateCurrent cannot overwrite the extras of another notification still on screen.
        void SendNotification(string deviceId, string title, string body)
        {
            // Ids start at 1 and increase across service instances, so separate messages do not
            // replace each other's notification.
            _NotificationId = _NotificationIdCounter.IncrementAndGet();
            var intent = new Intent(this, typeof(MainActivity));
            // ClearTop brings an existing MainActivity forward instead of stacking a new one over
            // it.
            intent.AddFlags(ActivityFlags.ClearTop);
            intent.PutExtra("message", body);
            intent.PutExtra("deviceId", deviceId);

            var pendingIntent = PendingIntent.GetActivity(this, _NotificationId, intent, PendingIntentFlags.UpdateCurrent);

            // The group key is the title, and each notification is marked as its own group
            // summary. The timestamp is hidden because the body already carries the time.
            var notificationBuilder = new NotificationCompat.Builder(this, NotificationConstants.NotificationChannelName)
                                          .SetColor(ContextCompat.GetColor(this, Resource.Color.primaryColor))
                                          .SetChannelId(NotificationConstants.NotificationChannelName)
                                          .SetContentTitle(title)
                                          .SetStyle(new NotificationCompat.BigTextStyle().BigText(body))
                                          .SetSmallIcon(Resource.Drawable.badge)
                                          .SetLargeIcon(_LargeImage)
                                          .SetContentText(body)
                                          .SetAutoCancel(true)
                                          .SetShowWhen(false)
                                          .SetGroup(title)
                                          .SetGroupSummary(true)
                                          .SetContentIntent(pendingIntent);

            var notificationManager = NotificationManager.FromContext(this);
            notificationManager.Notify(_NotificationId, notificationBuilder.Build());
        }

        // Opens this app's own package context on every call and reads the key from the private
        // preferences file; a missing key yields an empty string. Values are stored
        // JSON-serialized: a successful parse returns the unwrapped string, otherwise the raw
        // stored text is returned.
        string GetSavedTranslation(string key)
        {
            var packageContext = Application.Context.CreatePackageContext(Application.Context.PackageName, PackageContextFlags.IgnoreSecurity);
            _SharedPrefs = packageContext.GetSharedPreferences(FILENAME, FileCreationMode.Private);
            var serializedValue = _SharedPrefs.GetString(key, string.Empty);

            var result = Serialize.Json.ToObject(serializedValue, out string translation);
            if (result)
            {
                return translation;
            }

            return serializedValue;
        }

        // Maps a type, and for info logs the info-type name, to its loaded label and sets the
        // matching icon. Comparison is against enum member names as strings, so it is
        // case-sensitive. For example, infoType "CycleTimeSlow" returns _TextCycleTimeSlow with
        // the slow speedometer icon.
        string GetTranslationForNotificationType(NotificationType type, string infoType = null)
        {
            if (type == NotificationType.Downreasons)
            {
                _LargeImage = BitmapFactory.DecodeResource(Resources, Resource.Drawable.download);

                return _TextDownReason;
            }

            if (type == NotificationType.InfoLogs)
            {
                if (infoType == InfoTypeKey.Alarms.ToString())
                {
                    _LargeImage = BitmapFactory.DecodeResource(Resources, Resource.Drawable.timelapse);

                    return _TextAlarm;
                }

                if (infoType == InfoTypeKey.CycleTimeFast.ToString())
                {
                    _LargeImage = BitmapFactory.DecodeResource(Resources, Resource.Drawable.speedometer);

                    return _TextCycleTimeFast;
                }

                if (infoType == InfoTypeKey.CycleTimeSlow.ToString())
                {
                    _LargeImage = BitmapFactory.DecodeResource(Resources, Resource.Drawable.speedometer_slow);

                    return _TextCycleTimeSlow;
                }

                if (infoType == InfoTypeKey.Downreason.ToString())
                {
                    _LargeImage = BitmapFactory.DecodeResource(Resources, Resource.Drawable.download);

                    return _TextDownReason;
                }

                if (infoType == InfoTypeKey.MachineLockTrigger.ToString())
                {
                    _LargeImage = BitmapFactory.DecodeResource(Resources, Resource.Drawable.playlist_check);

                    return _TextMachineLock;
                }

                if (infoType == InfoTypeKey.OrderDeliveryDateExceeds.ToString())
                {
                    _LargeImage = BitmapFactory.DecodeResource(Resources, Resource.Drawable.outline_event_busy);

                    return _TextDeliveryDateExceeds;
                }

                if (infoType == InfoTypeKey.ProcessValues.ToString())
                {
                    _LargeImage = BitmapFactory.DecodeResource(Resources, Resource.Drawable.chart_line);

                    return _TextProcessValues;
                }

                if (infoType == InfoTypeKey.ProductionStatusTrigger.ToString())
                {
                    _LargeImage = BitmapFactory.DecodeResource(Resources, Resource.Drawable.pulse);

                    return _TextProductionStatusTrigger;
                }

                if (infoType == InfoTypeKey.ProgressOfOrder.ToString())
                {
                    _LargeImage = BitmapFactory.DecodeResource(Resources, Resource.Drawable.outline_schedule);

                    return _TextProgressOfOrder;
                }

                // An unknown info type is shown as its raw name, without a large icon.
                _LargeImage = null;
                return infoType;
            }

            // Types other than Downreasons and InfoLogs fall back to the enum name.
            return type.ToString();
        }

        // Only meaningful after OnMessageReceived has loaded _TextDevice.
        string GetTranslationForDevice()
        {
            return _TextDevice;
        }

        // For InfoType "Alarms" and InfoName "Pressure" this returns ": Pressure". A null log or
        // any other type returns an empty string.
        string GetTitlePostfixForInfoLog(InfoLog infoLog)
        {
            if (infoLog?.InfoType == InfoTypeKey.Alarms.ToString())
            {
                return $": {infoLog.InfoName}";
            }

            return string.Empty;
        }
    }
}
