/*
 * Tests push notifications end to end. Each test starts a Phone on the shared data folder, drives
 * the settings page and checks the registration the server then holds, reading it back through the
 * REST API with a logged-in client. Logging in or switching the page on creates a registration,
 * each toggle or token change updates it, and switching the master switch off deletes it. Helpers
 * find a row by its "label: " line and act on the number or switch state of the line below it. One
 * test checks the registration mapping classes directly against the server logic, without the
 * device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Brarelio.App.Shopfloor.Api.Interface.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.Common.Api.Client;
using Brarelio.Common.Api.Client.Authorization.OAuth2;
using Xunit;
using ApiNotificationType = Brarelio.App.Shopfloor.Api.Interface.Model.NotificationType;
using AppNotificationType = Brarelio.App.Shopfloor.Notification.NotificationType;
using RegistrationType = Brarelio.App.Shopfloor.BusinessLogic.Model.NotificationRegistration.Type;

namespace Shopfloor.Tests
{
    /// <summary>
    /// Push notifications through the device: the settings page registering the phone with the
    /// server, the Firebase token, received messages and opening them; the registration mapping.
    /// </summary>
    public class PushNotificationJobTests : JobTest
    {
        /// <summary>
        /// Follows one phone through the whole page: missing permission, the effect of each switch
        /// on the single registration, a favourite group, switching off and an unanswered update.
        /// </summary>
        [Fact]
        public void SwitchesKeepThePhonesRegistrationOnTheServer()
        {
            using var phone = new Phone(_Data);
            // With system notifications off before login, the page shows the enable hint and an
            // Open settings button.
            phone.Do("notify off");
            phone.LogIn(_Server);
            // Setting the token before the page opens makes tok-1 the handle checked below.
            phone.Do("token tok-1");
            OpenPushNotificationPage(phone);
            Assert.Contains("label: Please enable push notifications for this app in the settings.", phone.Screen);
            Assert.Contains("started: android.settings.APP_NOTIFICATION_SETTINGS", phone.Tap("button: Open settings"));
            phone.Do("notify on");
            // Leaving and reopening the page after "notify on" makes it read the permission again,
            // so the settings button is gone.
            phone.Tap("] up");
            phone.Do("tap " + NumberAfter(phone, "Push notifications"));
            Assert.DoesNotContain("Open settings", phone.Screen);

            Toggle(phone, "Show notifications");
            // The master switch alone creates the registration with this phone's token and the Fcm
            // platform, but with no types yet.
            Notification registration = Registrations().Single();
            Assert.Equal(("tok-1", NotificationPlatform.Fcm), (registration.Handle, registration.Platform));
            Assert.Empty(registration.Types);
            // Alarms adds InfoLogs with the Alarms info-log type, Downtime reason adds
            // Downreasons, and the custom switch plus Maintenance add Custom with the
            // "maintenance" key.
            Toggle(phone, "Alarms");
            Toggle(phone, "Downtime reason");
            Toggle(phone, "Show custom notifications");
            Toggle(phone, "Maintenance");
            registration = Registrations().Single();
            Assert.Equal(new[] { ApiNotificationType.InfoLogs, ApiNotificationType.Downreasons, ApiNotificationType.Custom }, registration.Types);
            Assert.Equal(new[] { "Alarms" }, registration.InfoLogTypes);
            Assert.Equal(new[] { "maintenance" }, registration.CustomNotificationTypes);

            // Turning off the last info-log type and custom key drops InfoLogs and empties both
            // lists without any dialog; Downreasons stays, as checked after the group change.
            Toggle(phone, "Alarms");
            Toggle(phone, "Maintenance");
            Assert.DoesNotContain("dialog:", phone.Screen);
            registration = Registrations().Single();
            Assert.DoesNotContain(ApiNotificationType.InfoLogs, registration.Types);
            Assert.Empty(registration.InfoLogTypes);
            Assert.Empty(registration.CustomNotificationTypes);

            // A favourite group changes the registration's devices.
            phone.Tap("] up");
            phone.Tap("] up");
            // Taps the element numbered right after the one holding the Hall A label; the
            // registration's devices then become that group's five machines.
            phone.Do("tap " + (phone.Number("label: Hall A") + 1));
            registration = Registrations().Single();
            Assert.Equal(new[] { "D1", "D2", "D3", "D4", "D5" }, registration.Devices);
            Assert.Contains(ApiNotificationType.Downreasons, registration.Types);

            OpenPushNotificationPage(phone);
            Toggle(phone, "Show notifications");
            // Master switch off deletes the registration on the server and hides the type rows.
            Assert.Empty(Registrations());
            Assert.DoesNotContain("label: Alarms", phone.Screen);

            // An update the server does not answer leaves the switch off.
            Toggle(phone, "Show notifications");
            // With the server disposed, the update sent by the next toggle goes unanswered.
            _Server.Dispose();
            phone.Do("toggle " + NumberAfter(phone, "Alarms"));
            Assert.Equal("off", Switch(phone, "Alarms"));
        }

        /// <summary>
        /// Taking one custom key away leaves the other keys and the Custom type in place, and the
        /// custom switch is still on after the page is reopened.
        /// </summary>
        [Fact]
        public void SwitchingOffOneCustomTypeKeepsTheOthers()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            OpenPushNotificationPage(phone);
            Toggle(phone, "Show notifications");
            Toggle(phone, "Show custom notifications");
            Toggle(phone, "Maintenance");
            Toggle(phone, "Shift change");
            Toggle(phone, "Maintenance");
            Notification registration = Registrations().Single();
            Assert.Contains(ApiNotificationType.Custom, registration.Types);
            Assert.Equal(new[] { "shiftChange" }, registration.CustomNotificationTypes);
            phone.Tap("] up");
            phone.Do("tap " + NumberAfter(phone, "Push notifications"));
            Assert.Equal("on", Switch(phone, "Show custom notifications"));
        }

        /// <summary>
        /// The registration keeps its id across token changes; a token set while running goes out
        /// with the next update, and one set just before shutdown goes out on the next start.
        /// </summary>
        [Fact]
        public void NewFirebaseTokenIsTheHandleOfTheNextRegistration()
        {
            string id;
            using (var phone = new Phone(_Data))
            {
                phone.LogIn(_Server);
                phone.Do("token tok-1");
                OpenPushNotificationPage(phone);
                Toggle(phone, "Show notifications");
                id = Registrations().Single().Id;

                phone.Do("token tok-2");
                // Any toggle sends an update, and the current token with it.
                Toggle(phone, "Process values");
                Notification registration = Registrations().Single();
                Assert.Equal((id, "tok-2"), (registration.Id, registration.Handle));
                Assert.Equal(new[] { "ProcessValues" }, registration.InfoLogTypes);
                phone.Do("token tok-3");
            }
            // The next start hands the new token to the registration, which keeps its types.
            using (new Phone(_Data))
            {
                Notification registration = Registrations().Single();
                Assert.Equal((id, "tok-3"), (registration.Id, registration.Handle));
                Assert.Equal(new[] { "ProcessValues" }, registration.InfoLogTypes);
            }
        }

        /// <summary>
        /// Logging in alone registers the phone with a non-empty token, and a restart reuses that
        /// handle.
        /// </summary>
        [Fact]
        public void ThePhonesFirstTokenIsTheHandleOfItsRegistration()
        {
            using (var phone = new Phone(_Data))
            {
                phone.LogIn(_Server);
            }
            string handle = Registrations().Single().Handle;
            Assert.NotEmpty(handle);
            using (new Phone(_Data))
            {
                Assert.Equal(handle, Registrations().Single().Handle);
            }
        }

        [Fact]
        public void MessagesShowAsNotificationsInTheAppsLanguage()
        {
            // The English phone only logs in and leaves its session in the data folder, so the
            // German phone starts logged in and can open the menu directly.
            using (var english = new Phone(_Data))
            {
                english.LogIn(_Server);
            }
            using var phone = new Phone(_Data, "--locale", "de-DE");
            // The page writes the custom types' texts for the messaging service.
            OpenPushNotificationPage(phone, "Einstellungen", "Push-Benachrichtigungen");
            // Each Push rewrites message.json and delivers it; the last payload is a bare JSON
            // string with no notification fields.
            Push(phone, InfoLogPayload("D1", "Press 1", "Alarms", "Overheat", "2024-05-01T08:55:00Z"));
            Push(phone, InfoLogPayload("D2", "Press 2", "CycleTimeSlow", "", "2024-05-01T08:40:00Z"));
            Push(phone, "{\"type\": \"Downreasons\", \"time\": \"2024-05-01T08:45:00Z\", \"device\": {\"id\": \"D3\", \"name\": \"Press 3\"}, " +
                "\"content\": {\"id\": \"10\", \"name\": \"Material missing\", \"description\": \"Material missing\"}}");
            Push(phone, "{\"type\": \"Custom\", \"time\": \"2024-05-01T09:30:00Z\", \"device\": {\"id\": \"D2\", \"name\": \"Press 2\"}, " +
                "\"content\": {\"key\": \"maintenance\", \"notification\": {\"title\": \"Oil change\", \"text\": \"Change the oil today\"}}}");
            Push(phone, "\"no notification\"");

            // Each notification is listed on one line: icon in parentheses, translated title,
            // machine, then any text and the local time, with line breaks shown as a literal
            // backslash n.
            string list = phone.Do("notifications");
            Assert.Contains("notifications: 5", list);
            Assert.Contains($"[1] (timelapse) Alarme: Overheat | Maschine: Press 1\\n{Local("2024-05-01T08:55:00Z")}", list);
            Assert.Contains($"[2] (speedometer_slow) Produktion langsamer | Maschine: Press 2\\n{Local("2024-05-01T08:40:00Z")}", list);
            Assert.Contains($"[3] (download) Stillstandsgrund: Material missing | Maschine: Press 3\\n{Local("2024-05-01T08:45:00Z")}", list);
            Assert.Contains($"[4] Wartung: Oil change | Maschine: Press 2\\nChange the oil today\\n{Local("2024-05-01T09:30:00Z")}", list);
            // A payload without notification fields is still listed, under the app name with its
            // raw text.
            Assert.Contains("[5] Shopfloor | no notification", list);
        }

        /// <summary>
        /// A notification opened before login waits for the login and then opens its machine;
        /// shared text shows its subject as a toast.
        /// </summary>
        [Fact]
        public void NotificationOpensItsMachineAfterTheLoginAndSharedTextShowsItsSubject()
        {
            using var phone = new Phone(_Data);
            Push(phone, InfoLogPayload("D3", "Press 3", "MachineLockTrigger", "", "2024-05-01T08:44:00Z"));
            Assert.Contains("[1] (playlist_check) Machine lock | Machine: Press 3", phone.Do("notifications"));
            Assert.Contains("page: LoginPage", phone.Do("open-notification 1"));
            string screen = phone.LogIn(_Server);
            Assert.Contains("page: MachineDetailPage", screen);
            Assert.Contains("label: Press 3", screen);

            Assert.Contains("toast: Shift report", phone.Do("share \"Shift report\" Line 2 stopped"));
        }

        [Fact]
        public void ActiveRegistrationMapsToTheServersRegistrationAndBack()
        {
            // Every app notification type is switched on, to check that they collapse into the
            // three server-side types with every InfoLogType listed.
            var active = new ActiveNotificationRegistration();
            active.NotificationTypes.AddRange(Enum.GetValues<AppNotificationType>());
            active.CustomNotificationTypes.Add("maintenance");
            var logic = _Server.Logic();
            var registration = new NotificationRegistration
            {
                Id = logic.CreateAzureHubRegistration("tok-1"),
                Handle = "tok-1",
                Types = active.GetNotificationRegistrationTypes(),
                InfoLogTypes = active.GetNotificationRegistrationInfoLogTypes(),
                CustomNotificationTypes = active.CustomNotificationTypes
            };
            Assert.Equal(new[] { RegistrationType.InfoLogs, RegistrationType.Downreasons, RegistrationType.Custom }, registration.Types);
            // Sorted before comparing, so only the set of info-log types matters, not their order.
            Assert.Equal(Enum.GetValues<InfoLogType>(), registration.InfoLogTypes.OrderBy(x => x));

            // The server logic answers with the registration it stored, and mapping that back must
            // give every app type again.
            NotificationRegistration echoed = logic.UpdateNotification(registration);
            var back = new ActiveNotificationRegistration(echoed.Types, echoed.InfoLogTypes, echoed.CustomNotificationTypes);
            Assert.Equal(active.NotificationTypes, back.NotificationTypes.OrderBy(x => x));
            Assert.Equal(new[] { "maintenance" }, back.CustomNotificationTypes);

            // Without InfoLogs among the registration types, the Alarms info-log type is ignored,
            // so the result is only DownReason and no info-log types.
            var downtimeOnly = new ActiveNotificationRegistration(
                new List<RegistrationType> { RegistrationType.Downreasons },
                new List<InfoLogType> { InfoLogType.Alarms });
            Assert.Equal(new[] { AppNotificationType.DownReason }, downtimeOnly.NotificationTypes);
            Assert.Empty(downtimeOnly.GetNotificationRegistrationInfoLogTypes());
        }

        /// <summary>
        /// The page names are parameters so the German test can follow translated labels; the push
        /// entry is opened through the number on the line under its label.
        /// </summary>
        private static void OpenPushNotificationPage(Phone phone, string settings = "Settings", string pushNotifications = "Push notifications")
        {
            phone.Tap("menu");
            phone.Tap(settings);
            phone.Do("tap " + NumberAfter(phone, pushNotifications));
            Assert.Contains("page: PushNotificationPage", phone.Screen);
        }

        /// <summary>The line under the label: the switch or button of that row.</summary>
        private static string LineAfter(Phone phone, string label)
        {
            // Labels are compared after trimming the indentation, and the first matching row wins.
            string[] lines = phone.Screen.Split('\n');
            return lines[Array.FindIndex(lines, x => x.Trim() == "label: " + label) + 1];
        }

        /// <summary>
        /// Example: the line "  [7] switch: on" gives "7".
        /// </summary>
        private static string NumberAfter(Phone phone, string label) => Regex.Match(LineAfter(phone, label), @"\[(\d+)\]").Groups[1].Value;

        /// <summary>
        /// Example: "  [7] switch: on" gives "on", the text after "switch: ".
        /// </summary>
        private static string Switch(Phone phone, string label) => LineAfter(phone, label).Split("switch: ")[1].Trim();

        private static void Toggle(Phone phone, string label)
        {
            // Do waits for the screen that follows the toggle, so the state compared is the new
            // one, and every toggle must visibly flip its switch.
            string before = Switch(phone, label);
            phone.Do("toggle " + NumberAfter(phone, label));
            Assert.NotEqual(before, Switch(phone, label));
        }

        private void Push(Phone phone, string payload)
        {
            // The payload is wrapped as the "payload" member of a message file in the data folder,
            // and every push rewrites the same file.
            string file = Path.Combine(_Data, "message.json");
            File.WriteAllText(file, "{\"payload\": " + payload + "}");
            phone.Do("push " + file);
        }

        /// <summary>
        /// Builds an InfoLogs message; one time serves as both the message time and the info-log
        /// time stamp, and the info-log id is fixed.
        /// </summary>
        private static string InfoLogPayload(string deviceId, string deviceName, string infoType, string infoName, string time) =>
            $"{{\"type\": \"InfoLogs\", \"time\": \"{time}\", \"device\": {{\"id\": \"{deviceId}\", \"name\": \"{deviceName}\"}}, " +
            $"\"content\": {{\"id\": \"I1\", \"infoType\": \"{infoType}\", \"infoName\": \"{infoName}\", \"timeStamp\": \"{time}\", \"isActive\": true}}}}";

        /// <summary>The time as the phone shows it in German: local date and time.</summary>
        private static string Local(string time) => DateTimeOffset.Parse(time).LocalDateTime.ToString("dd.MM.yyyy HH:mm:ss");

        private List<Notification> Registrations()
        {
            // A fresh client, authorized as a logged-in user, reads the site's registrations
            // straight from the server, independent of the phone.
            var client = new ApiClient<OAuth2AuthorizationHandler>(_Server.Url, _Server.LoggedInHandler());
            return client.TryGet<List<Notification>>($"sites/{Server.SITE}/notifications").Data;
        }
    }
}
