/*
 * These tests drive the login flow end to end. Each test starts a Phone on the data folder
 * inherited from JobTest, taps or types by on-screen text and asserts on the textual screen dump
 * it returns. The inherited Server answers the app's requests, and a test that needs other
 * settings starts its own Server from a changed copy of the sample data. The data folder outlives
 * each Phone within a test, so a later Phone sees what an earlier one stored, which the restart
 * test relies on.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

namespace Shopfloor.Tests
{
    /// <summary>
    /// The program's start and the login jobs, through the device.
    /// </summary>
    public class LoginJobTests : JobTest
    {
        [Fact]
        public void StartShowsTheLoginPageInTheDevicesLanguageAndTheme()
        {
            // The locale and dark flags set the device language and theme, so the page uses the
            // dark theme and German button text.
            using var phone = new Phone(_Data, "--locale", "de-DE", "--dark", "on");
            Assert.Contains("page: LoginPage \"\" theme MainTheme_Dark", phone.Screen);
            Assert.Contains("image: backgroundLogin.png", phone.Screen);
            Assert.Contains("image: brarelioShopfloorLogo.png", phone.Screen);
            Assert.Contains("button: QR-Code scannen", phone.Screen);
        }

        [Fact]
        public void QrCodeConfiguresTheSiteAndLeadsToTheCredentials()
        {
            using var phone = new Phone(_Data);
            phone.Tap("SCAN QR CODE");
            // The scanner asks for camera permission first, and only after "Allow" does the
            // scanner page appear.
            phone.Tap("Allow");
            Assert.Contains("page: ScannerPage", phone.Screen);
            // QrCodePicture writes an image holding the site URL into the data folder, and
            // "camera" feeds it to the scanner, which sets server and site from it.
            phone.Do("camera " + Phone.QrCodePicture(_Data, $"{_Server.Url}/sites/{Server.SITE}"));
            Assert.Contains("page: EnterCredentialsPage", phone.Screen);
            Assert.Contains("Log in to site1", phone.Screen);

            Assert.Contains("page: MainTabbedPage", phone.EnterCredentials("admin", "admin"));
        }

        [Fact]
        public void ManualConfigurationAndCredentialsOpenTheMainTabs()
        {
            using var phone = new Phone(_Data);
            string screen = phone.LogIn(_Server, "operator", "shift2");
            Assert.Contains("page: MainTabbedPage", screen);
            Assert.Contains("label: Hall A", screen);
            phone.Tap("menu");
            Assert.Contains("flyout:", phone.Screen);
            Assert.Contains("operator", phone.Screen);
        }

        [Fact]
        public void WrongPasswordShowsItsMessageAndStays()
        {
            using var phone = new Phone(_Data);
            string screen = phone.LogIn(_Server, "admin", "wrong");
            Assert.Contains("Please check your user name and password", screen);
            Assert.Contains("page: EnterCredentialsPage", phone.Tap("OK"));
        }

        [Fact]
        public void EmptyOrMalformedAddressAndNoNetworkShowTheirMessages()
        {
            using var phone = new Phone(_Data);
            phone.Tap("MANUAL CONFIGURATION");
            // With both fields empty, validation fails before any request is made.
            Assert.Contains("Please enter the server and the name of the installation", phone.Tap("Continue to login"));
            phone.Tap("OK");

            phone.Type("entry: (Server)", "not a server");
            phone.Type("entry: (Name of the installation)", Server.SITE);
            Assert.Contains("The URL is not well formed", phone.Tap("Continue to login"));
            phone.Tap("OK");

            // Type finds the entry by its current text, which is now "not a server".
            phone.Type("entry: not a server", _Server.Url);
            phone.Do("network off");
            Assert.Contains("No internet connection is available", phone.Tap("Continue to login"));
            Assert.Contains("page: ManualConfigurationPage", phone.Tap("OK"));

            phone.Do("network on");
            // The order matters here: the network is on while the address is checked and is
            // switched off only before the credentials are sent, so the login request itself
            // fails.
            phone.Tap("Continue to login");
            phone.Do("network off");
            Assert.Contains("The requested server is unavailable", phone.EnterCredentials("admin", "admin"));
            Assert.Contains("page: EnterCredentialsPage", phone.Tap("OK"));
        }

        [Fact]
        public void RestartWithAStoredTokenOpensTheMainTabsAlsoAfterTheAccessTokenRanOut()
        {
            // The token lifetime is shortened to 8 seconds so it can run out during the test.
            using var server = new Server(DataFile(data => data["tokenLifetimeSeconds"] = 8));

            using (var phone = new Phone(_Data))
            {
                // Leaving this using block ends the first app run, and the token it received stays
                // in the data folder.
                phone.LogIn(server);
            }
            // The wait of 8.5 seconds exceeds the 8 second lifetime, so the access token has
            // expired before the second start.
            Thread.Sleep(TimeSpan.FromSeconds(8.5));
            using (var phone = new Phone(_Data))
            {
                Assert.Contains("page: MainTabbedPage", phone.Screen);
                Assert.Contains("label: Hall A", phone.Screen);
            }
        }

        [Fact]
        public void LogoutFromTheFlyoutReturnsToTheLoginPage()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            phone.Tap("menu");
            string screen = phone.Tap("Log out");
            Assert.Contains("page: LoginPage", screen);
            Assert.Contains("LOGIN AGAIN", screen);
        }
    }
}
