/*
 * Drives the app through a Phone whose text screen dump is searched for labels, numbered elements
 * and page headers, to check settings behaviour and how sessions end. Phones started on the same
 * _Data directory share stored settings, so a later using block sees at startup what an earlier
 * one stored. Element numbers are looked up from the screen text rather than written into the
 * tests. The heartbeat theory builds the view model directly, without a phone.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Brarelio.App.Shopfloor.Api.Interface.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.ViewModel.Settings;
using Xunit;

namespace Shopfloor.Tests
{
    /// <summary>
    /// The settings jobs (dark mode and the app's theme choice, language, system information, factory
    /// reset) and the ends of a session (logout, 401) through the device; the heartbeat bands directly.
    /// </summary>
    public class SettingsJobTests : JobTest
    {
        /// <summary>
        /// Expected page header endings, giving background colour and theme name for light and for
        /// dark mode.
        /// </summary>
        private const string LIGHT = "background #FFFFFFFF theme MainTheme_Light";
        private const string DARK = "background #FF121212 theme MainTheme_Dark";
        /// <summary>
        /// Opens the flyout menu and taps its element 1, which leads to the settings page.
        /// </summary>
        private static Phone OpenSettings(Phone phone)
        {
            phone.Tap("menu");
            phone.Do("tap 1");
            return phone;
        }

        /// <summary>The first numbered element below the line that holds the text, e.g. the switch or button of a row.</summary>
        private static int Below(Phone phone, string text)
        {
            string[] lines = phone.Screen.Split('\n');
            // If no line contains the text, row is -1 and the search for a numbered line starts at
            // the top of the screen.
            int row = Array.FindIndex(lines, x => x.Contains(text));
            // A numbered line starts with optional spaces and "[n] "; for "label: Language"
            // followed by "  [7] switch: off" the result is 7, and First throws if no numbered
            // line follows.
            return int.Parse(Regex.Match(lines.Skip(row + 1).First(x => Regex.IsMatch(x, @"^\s*\[\d+\] ")), @"\[(\d+)\]").Groups[1].Value);
        }

        private static string Relogin(Phone phone)
        {
            // After a logout only the password has to be entered again on the login page.
            phone.Tap("LOGIN AGAIN");
            phone.Type("entry: (Password)", "admin");
            return phone.Tap("button: LOGIN");
        }

        [Fact]
        public void DarkModeFollowsTheSystemUntilTheSwitchIsStoredAndThenWinsAtTheNextStart()
        {
            using (var phone = new Phone(_Data, "--dark", "on"))
            {
                Assert.Contains("page: MainTabbedPage \"\" " + DARK, phone.LogIn(_Server));
                OpenSettings(phone);
                Assert.Contains("switch: on", phone.Screen);
                // Toggling the switch off stores light mode and applies it at once, while still on
                // the settings page.
                Assert.Contains("page: SettingsPage \"Settings\" " + LIGHT, phone.Do("toggle " + phone.Number("switch: on")));
                Assert.Contains("page: MainTabbedPage \"\" " + LIGHT, phone.Do("back"));
            }
            using (var phone = new Phone(_Data, "--dark", "on"))
            {
                // The system is dark again, but the light choice stored in the first block wins at
                // startup.
                Assert.Contains("page: MainTabbedPage \"\" " + LIGHT, phone.Screen);
                OpenSettings(phone);
                Assert.Contains(DARK, phone.Do("toggle " + phone.Number("switch: off")));
            }
            using (var phone = new Phone(_Data))
            {
                // There is no dark argument this time, yet the dark choice stored just before is
                // applied.
                Assert.Contains("page: MainTabbedPage \"\" " + DARK, phone.Screen);
            }
        }

        [Fact]
        public void LanguageRebuildsTheFlyoutAtOnceIsStoredAndRewritesThePushTexts()
        {
            // The push texts are read straight from the shared preferences file after each
            // language change.
            string pushTexts = Path.Combine(_Data, "shared_prefs", "Brarelio.xml");
            using (var phone = new Phone(_Data))
            {
                phone.LogIn(_Server);
                OpenSettings(phone).Do("tap " + Below(phone, "label: Language"));
                // Choosing Deutsch rebuilds the page at once, so the search field's placeholder is
                // already German.
                Assert.Contains("entry: (Maschinen suchen)", phone.Do("toggle " + Below(phone, "label: Deutsch")));
                Assert.Contains("label: Einstellungen", phone.Tap("menu"));
                Assert.Contains("\"PushNotificationTranslations.Alarms\">\"Alarme\"", File.ReadAllText(pushTexts));

                phone.Do("tap 1");
                // The settings row is now captioned Sprache, so the lookup has to use the German
                // text.
                phone.Do("tap " + Below(phone, "label: Sprache"));
                phone.Do("toggle " + Below(phone, "label: 中国"));
                Assert.Contains("label: 设置", phone.Tap("menu"));
                Assert.Contains("\"PushNotificationTranslations.CultureCode\">\"zh\"", File.ReadAllText(pushTexts));
            }
            using (var phone = new Phone(_Data))
            {
                // A new start keeps Chinese, so captions are looked up in Chinese until English is
                // chosen again.
                Assert.Contains("label: 设置", phone.Tap("menu"));
                phone.Do("tap 1");
                phone.Do("tap " + Below(phone, "label: 语言"));
                Assert.Contains("entry: (Search machines)", phone.Do("toggle " + Below(phone, "label: English")));
                Assert.Contains("\"PushNotificationTranslations.Alarms\">\"Alarms\"", File.ReadAllText(pushTexts));
            }
        }

        [Fact]
        public void SystemInformationShowsTheServersHeartbeatFetchedEachTimeThePageAppears()
        {
            // The server data says the heartbeat was received 420 seconds ago, which must show the
            // orange animation.
            using var server = new Server(DataFile(data => data["sites"][0]["sysInfo"]["receivedAgeSeconds"] = 420));
            using var phone = new Phone(_Data);
            phone.LogIn(server);
            string screen = OpenSettings(phone).Do("tap " + Below(phone, "label: System information"));
            Assert.Contains("AnimationView: heartbeat_orange.json", screen);
            DateTime received = Shown(screen, "Received at");
            // Checks 420 seconds back, allowing 20 seconds earlier and 10 seconds later for test
            // timing.
            Assert.InRange(received, DateTime.Now.AddSeconds(-440), DateTime.Now.AddSeconds(-410));
            // The sample data places the sent time 5 seconds before the received time.
            Assert.Equal(received.AddSeconds(-5), Shown(screen, "Sent at"));
            Assert.Equal("3", Label(screen, "Queue size"));

            // A fresh heartbeat with queue size 250 makes the data recent but the queue too long,
            // which must turn the animation red.
            server.Client().SendHeartbeat(Server.SITE, new Heartbeat { Timestamp = DateTimeOffset.Now, QueueSize = 250 });
            phone.Do("back");
            // Leaving and reopening the page has to fetch the data again; a kept value would still
            // show orange and 3.
            screen = phone.Do("tap " + Below(phone, "label: System information"));
            Assert.Contains("AnimationView: heartbeat_red.json", screen);
            Assert.InRange(Shown(screen, "Received at"), DateTime.Now.AddSeconds(-20), DateTime.Now);
            Assert.Equal("250", Label(screen, "Queue size"));
        }

        private static string Label(string screen, string caption)
        {
            string[] lines = screen.Split('\n');
            // Returns the line after the caption with its "label: " prefix removed; for "label:
            // Queue size" followed by "  label: 3" the result is "3".
            return lines[Array.FindIndex(lines, x => x.EndsWith("label: " + caption)) + 1].Trim().Substring("label: ".Length);
        }

        private static DateTime Shown(string screen, string caption) => DateTime.Parse(Label(screen, caption), new CultureInfo("en"));

        /// <summary>
        /// Each row gives the data age in minutes and the queue size, and the colour is the worse
        /// of the two bands: 4 minutes with 100 stays blue, 6 minutes or 101 reaches orange, and 10
        /// minutes or 201 reaches red.
        /// </summary>
        [Theory]
        [InlineData(4, 100, "heartbeat_blue.json")]
        [InlineData(6, 0, "heartbeat_orange.json")]
        [InlineData(10, 0, "heartbeat_red.json")]
        [InlineData(0, 101, "heartbeat_orange.json")]
        [InlineData(0, 201, "heartbeat_red.json")]
        [InlineData(6, 201, "heartbeat_red.json")]
        [InlineData(10, 101, "heartbeat_red.json")]
        public void HeartbeatIsBlueOrangeOrRedByTheWorseOfDataAgeAndQueueSize(int ageMinutes, int queueSize, string animation)
        {
            var viewModel = new SystemInformationPageViewModel(null, null, null, null);
            // Without system information, the view model starts at red.
            Assert.Equal("heartbeat_red.json", viewModel.HeartbeatAnimation);
            viewModel.SystemInfo = new SystemInformation { ReceivedTimestamp = DateTimeOffset.Now.AddMinutes(-ageMinutes), QueueSize = queueSize };
            Assert.Equal(animation, viewModel.HeartbeatAnimation);
        }

        [Fact]
        public void FactoryResetAnsweredNoKeepsEverythingAndYesClearsAllAndStartsOverAtTheLoginPage()
        {
            using (var phone = new Phone(_Data))
            {
                phone.LogIn(_Server);
                // Taps the element just after the Hall A label, which makes Hall A a favourite, as
                // checked further down.
                phone.Do("tap " + (phone.Number("label: Hall A") + 1));
                // Turns dark mode on so that the reset has a setting to undo.
                OpenSettings(phone).Do("toggle " + phone.Number("switch: off"));
                Assert.Contains("dialog: Reset settings", phone.Tap("Reset settings"));
                // Answering No keeps dark mode, and after going back the favourite is still there.
                Assert.Contains("page: SettingsPage \"Settings\" " + DARK, phone.Tap("No"));
                phone.Do("back");
                Assert.Contains("label: Hall A", phone.Tap("Favorites"));

                OpenSettings(phone).Tap("Reset settings");
                string screen = phone.Tap("Yes");
                // Yes also clears the stored session: the login page is light, offers no login
                // again and no longer shows the site.
                Assert.Contains("page: LoginPage \"\" theme MainTheme_Light", screen);
                Assert.DoesNotContain("LOGIN AGAIN", screen);
                Assert.DoesNotContain(Server.SITE, screen);
            }
            using (var phone = new Phone(_Data))
            {
                // A new start on the same data stays at the login page, and after logging in
                // neither dark mode nor the favourite comes back.
                Assert.Contains("page: LoginPage", phone.Screen);
                Assert.Contains("page: MainTabbedPage \"\" " + LIGHT, phone.LogIn(_Server));
                Assert.DoesNotContain("Hall A", phone.Tap("Favorites"));
            }
        }

        [Fact]
        public async Task AnUnauthorizedAnswerDuringUseEndsAtTheLoginPageAndANewLoginWorks()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            // The server starts again on the same address and no longer knows the app's token.
            _Server.Dispose();
            var server = ShopfloorServer.ShopfloorServerHost.Start(Server.SAMPLE, _Server.Url);
            // This host is not wrapped in a Server, so the finally block has to stop it.
            try
            {
                OpenSettings(phone);
                // The 401 shows a dialog, and confirming it leads to the login page, where a new
                // login against the restarted host works.
                Assert.Contains("dialog: Not authorized", phone.Do("tap " + Below(phone, "label: System information")));
                phone.Tap("OK");
                Assert.Contains("page: LoginPage", phone.Screen);
                Assert.Contains("label: Hall A", Relogin(phone));
            }
            finally
            {
                await server.StopAsync();
            }
        }

        [Fact]
        public void AfterLogoutANewLoginWorksAndItsRefreshedTokensAreStored()
        {
            // A token lifetime of 6 seconds lets the access token run out during the sleep below.
            using var server = new Server(DataFile(data => data["tokenLifetimeSeconds"] = 6));
            using (var phone = new Phone(_Data))
            {
                phone.LogIn(server);
                phone.Tap("menu");
                Assert.Contains("LOGIN AGAIN", phone.Tap("Log out"));
                Assert.Contains("page: MainTabbedPage", Relogin(phone));
                Thread.Sleep(TimeSpan.FromSeconds(6.5));
                // The access token ran out, so this load refreshes it and the server drops the old refresh token.
                Assert.Contains("label: Press 1", phone.Tap("All machines"));
            }
            using (var phone = new Phone(_Data))
            {
                // The second start goes straight to the main page, which needs the refreshed
                // tokens to have been stored.
                Assert.Contains("label: Hall A", phone.Screen);
            }
        }

        [Fact]
        public void AfterLogoutAndANewLoginATabChangeLoadsOnlyTheShownMainPage()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            phone.Tap("menu");
            phone.Tap("Log out");
            Relogin(phone);
            _Server.Dispose();
            // With the server stopped, every page load ends in a dialog, so exactly one dialog
            // means only the shown page was loaded.
            Assert.Single(Regex.Matches(phone.Tap("tap: All machines"), "dialog: Not authorized"));
        }
    }
}
