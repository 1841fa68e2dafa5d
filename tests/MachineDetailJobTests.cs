/*
 * These tests cover the machine detail screens through the device and, at the end, the colour and
 * progress rules of two machine view models called directly. The job tests log in, open a machine
 * tile from All machines or Favorites and assert on the screen dump. Some change server data
 * through _Server.Client() part-way through and then reload to see the page react. The view model
 * tests use two small local implementations of the app's resource and theme interfaces, so colours
 * compare against fixed values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Brarelio.App.Shopfloor.Resource;
using Brarelio.App.Shopfloor.ViewModel.ItemTemplates;
using Brarelio.App.Shopfloor.ViewModel.MachineDetailTab;
using Brarelio.Common.App.Themes.Abstractions.Common;
using Xamarin.Forms;
using Xunit;
using Device = Brarelio.App.Shopfloor.BusinessLogic.Model.Device;

namespace Shopfloor.Tests
{
    /// <summary>
    /// The machine detail page (machine, order and infos tabs, previous and next, logbook), the
    /// info page with its links, and the colour bands and progress of the machine view models.
    /// </summary>
    public class MachineDetailJobTests : JobTest
    {
        /// <summary>Logs in and taps the machine's tile in All machines.</summary>
        private Phone OpenMachine(string machine)
        {
            // The caller owns the returned Phone and disposes it, which is why every caller wraps
            // it in using.
            var phone = new Phone(_Data);
            phone.LogIn(_Server);
            phone.Tap("label: All machines");
            phone.Tap("label: " + machine);
            Assert.Contains("page: MachineDetailPage", phone.Screen);
            return phone;
        }

        /// <summary>
        /// Formats a UTC time as the app shows it: en-US short date and short time in the local
        /// time zone. On a machine set to UTC, "2024-05-01T08:55:00Z" becomes "5/1/2024, 8:55 AM".
        /// </summary>
        private static string Shown(string utc) => string.Format(CultureInfo.GetCultureInfo("en-US"), "{0:d}, {0:t}", DateTimeOffset.Parse(utc).LocalDateTime);

        [Fact]
        public void MachineTabShowsStatesOrderFiguresAndInfoIcons()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            phone.Tap("label: All machines");
            // Press 3 is the 11th machine and only the first 10 are loaded, so the list is
            // scrolled to its end to load the next page first.
            phone.Do("scroll " + phone.Number("list: 10 items"));
            string screen = phone.Tap("label: Press 3");
            Assert.Contains("label: Press 3\n    label: Hall A", screen);
            foreach (string pair in new[] { "Production state|Stopped", "Machine state|Fault", "Downtime reason|Material missing", "OEE|35%", "Quality rate|97%", "Cycle time deviation|0%", "Utilization|40%", "Good parts|120", "Target quantity|500", "Scrap|4" })
            {
                // Replace turns "Production state|Stopped" into two label lines, the caption and
                // then its value on the next line at the dump's indentation.
                Assert.Contains("label: " + pair.Replace("|", "\n      label: "), screen);
            }
            Assert.Contains("label: Order 102", screen);
            Assert.Contains("tap: info_downreason.png info_machine_lock_trigger.png info_production_status_trigger.png", screen);

            // A machine in production has no downtime reason; the order name leads to the order tab.
            phone.Tap("icon_arrow_back");
            // The back arrow moves to the previous machine in the list, so from Press 3 it shows
            // Press 2.
            Assert.Contains("label: Press 2", phone.Screen);
            Assert.DoesNotContain("Downtime reason", phone.Screen);
            // Tapping the order name switches the carousel to position 1, the order tab.
            Assert.Contains("position 1 of 3", phone.Tap("label: Order 101"));
        }

        [Fact]
        public void OrderTabShowsTheOrdersFigures()
        {
            using var phone = OpenMachine("Press 2");
            string screen = phone.Tap("tap: ORDER");
            Assert.Contains("position 1 of 3", screen);
            // Press 2 runs two orders: name, product, tool and cavity of the first, quantities summed.
            foreach (string pair in new[] { "Order|Order 101", "Product|Cover", "Tool|T-3", "Cavity|4", "Good parts|790", "Target quantity|1200", "Scrap|12", "Remaining quantity|410", "Remaining material requirement|82", "Quality rate per shift|96%" })
            {
                // The same caption and value line pairing as on the machine tab.
                Assert.Contains("label: " + pair.Replace("|", "\n      label: "), screen);
            }
        }

        [Fact]
        public void InfosTabListsTheInfoLogAndFollowsItsNewOrderOrShowsNoData()
        {
            using var phone = OpenMachine("Press 1");
            string screen = phone.Tap("tap: INFOS");
            Assert.Contains("position 2 of 3", screen);
            // Info entries show icon, category, text and time in that order, and the time is built
            // by Shown so the test does not depend on the time zone.
            Assert.Contains($"image: info_warning.png\n        label: Alarms\n        label: Overheat\n        label: {Shown("2024-05-01T08:55:00Z")}", screen);
            Assert.Contains($"image: info_cycletime_slow.png\n        label: Production slower\n        label: {Shown("2024-05-01T08:40:00Z")}", screen);
            Assert.Contains("image: info_process_values.png\n        label: Process values", screen);

            // The server sends the same infos in another order: the list is rebuilt in that order.
            var client = _Server.Client();
            // The test fetches D1's info logs, reverses the list and writes it back, and the
            // downward swipe on the infos list then reloads it.
            var logs = client.GetInfoLogs(Server.SITE, "D1").Data;
            logs.InfoLogs.Reverse();
            client.UpdateInfoLogs(Server.SITE, "D1", logs);
            screen = phone.Do("swipe down " + phone.Number("list: 3 items"));
            // IndexOf compares positions in the dump, so Process values must now come before
            // Overheat.
            Assert.True(screen.IndexOf("Process values") < screen.IndexOf("Overheat"), screen);

            // In name order the list is Mill 1, Mill 2, Mill 3, Packing, Press 1, so three back
            // taps from Press 1 go through Packing and Mill 3 to Mill 2.
            phone.Tap("icon_arrow_back");
            phone.Tap("icon_arrow_back");
            screen = phone.Tap("icon_arrow_back");
            Assert.Contains("label: Mill 2", screen);
            // Mill 2 has no info entries, so its list is empty and shows the no-data label.
            Assert.Contains("list: 0 items\n      label: No data available", screen);
        }

        [Fact]
        public void PreviousAndNextMoveThroughTheListItWasOpenedFrom()
        {
            using var phone = OpenMachine("Press 2");
            // The header shows the position and the total, here Press 2 as the 10th of 12.
            Assert.Contains("label: 10/\n    label: 12", phone.Screen);
            // All machines has loaded 10 of 12: next loads the next page.
            string screen = phone.Tap("icon_arrow_next");
            // Press 3 was not yet loaded, so next first loaded the following page and then moved
            // to it as 11 of 12.
            Assert.Contains("label: Press 3", screen);
            Assert.Contains("label: 11/\n    label: 12", screen);
            screen = phone.Tap("icon_arrow_next");
            Assert.Contains("label: Robot cell", screen);
            // At the last machine, next stays on Robot cell as 12 of 12, and back then returns to
            // Press 3.
            Assert.Contains("label: 12/", phone.Tap("icon_arrow_next"));
            Assert.Contains("label: Press 3", phone.Tap("icon_arrow_back"));

            // Opened from the favourites, it moves through the favourites.
            phone.Tap("up");
            // The line after a tile's label is its star, so these taps mark Mill 3 and Press 1 as
            // favourites.
            phone.Do("tap " + (phone.Number("label: Mill 3") + 1));
            phone.Do("tap " + (phone.Number("label: Press 1") + 1));
            phone.Tap("label: Favorites");
            screen = phone.Tap("label: Mill 3");
            // Opened from Favorites, the counter counts the two favourites instead of the 12
            // machines.
            Assert.Contains("label: 1/\n    label: 2", screen);
            screen = phone.Tap("icon_arrow_next");
            Assert.Contains("label: Press 1", screen);
            Assert.Contains("label: 2/\n    label: 2", screen);
            // Next at the last favourite stays on Press 1, and back goes to Mill 3.
            Assert.Contains("label: Press 1", phone.Tap("icon_arrow_next"));
            Assert.Contains("label: Mill 3", phone.Tap("icon_arrow_back"));
        }

        [Fact]
        public void TabHeadersAndSwipesSwitchTabsAndTheInfosHeaderCounts()
        {
            using var phone = OpenMachine("Press 2");
            // The INFOS header carries the machine's info count, 2 for Press 2, and it changes to
            // 3 when next moves to Press 3.
            Assert.Contains("tap: INFOS 2", phone.Screen);
            Assert.Contains("position 0 of 3", phone.Screen);
            Assert.Contains("position 2 of 3", phone.Tap("tap: INFOS"));
            // Number gives the line's numeric handle, which swipe commands take as text.
            string carousel = phone.Number("CarouselViewControl").ToString();
            // A right swipe moves one tab back (from 2 to 1), and a left swipe moves one tab on
            // (from 0 to 1).
            Assert.Contains("position 1 of 3", phone.Do("swipe right " + carousel));
            Assert.Contains("position 2 of 3", phone.Tap("tap: INFOS"));
            Assert.Contains("position 0 of 3", phone.Tap("tap: MACHINE"));
            Assert.Contains("position 1 of 3", phone.Do("swipe left " + carousel));
            Assert.Contains("tap: INFOS 3", phone.Tap("icon_arrow_next"));
        }

        [Fact]
        public void LogbookStartsTheLogbookAppWithTheMachineOrItsStorePage()
        {
            using (var phone = OpenMachine("Press 1"))
            {
                // Without the logbook app installed, the icon opens its store page by package id.
                Assert.Contains("started: android.intent.action.VIEW market://details?id=velbefen.Mobile.Logbook", phone.Tap("icon_logbook"));
            }
            // "--install" marks the logbook app as installed. No LogIn is needed because this
            // Phone reuses the session stored in the same data folder by the first one.
            using (var phone = new Phone(_Data, "--install", "velbefen.Mobile.Logbook"))
            {
                phone.Tap("label: All machines");
                phone.Tap("label: Press 1");
                // Installed, the logbook app is started with a link that carries the machine's
                // device id, D1 for Press 1.
                Assert.Contains("started: android.intent.action.MAIN https://brarelio.app.logbook?deviceId=D1 (velbefen.Mobile.Logbook)", phone.Tap("icon_logbook"));
            }
        }

        [Fact]
        public void InfoPageShowsVersionAndOpensItsLinksInTheAppsLanguage()
        {
            using (var phone = new Phone(_Data))
            {
                phone.LogIn(_Server);
                phone.Tap("menu");
                string screen = phone.Tap("label: Info");
                Assert.Contains("page: InfoPage \"Info\"", screen);
                Assert.Contains("label: Version : 1.0\n    label: Build : 1", screen);
                // In English the privacy and terms links use the /en/ paths.
                Assert.Contains("started: android.intent.action.VIEW https://www.vendor.example/en/data-protection-statement/", phone.Tap("Privacy and cookies"));
                Assert.Contains("started: android.intent.action.VIEW https://www.vendor.example/en/gbt/", phone.Tap("Terms of use"));
                screen = phone.Tap("Notices and information on third parties");
                Assert.Contains("page: ThirdPartiesPage \"Notices and information on third parties\"", screen);
                Assert.Contains("label: Newtonsoft.Json (MIT License)", screen);
                // Two backs leave the third-parties page and then the info page before the menu is
                // opened again.
                phone.Do("back");
                phone.Do("back");
                phone.Tap("menu");
                Assert.Contains("started: android.intent.action.VIEW https://help.example", phone.Tap("label: Help"));
            }
            // The German run needs no login because the stored session is reused, and its links
            // use the German paths without /en/.
            using (var phone = new Phone(_Data, "--locale", "de-DE"))
            {
                phone.Tap("menu");
                phone.Tap("label: Info");
                Assert.Contains("started: android.intent.action.VIEW https://www.vendor.example/datenschutzerklaerung/", phone.Tap("Datenschutz"));
                Assert.Contains("started: android.intent.action.VIEW https://www.vendor.example/agb/", phone.Tap("Nutzungsbedingungen"));
            }
            using (var phone = new Phone(_Data, "--locale", "zh-CN"))
            {
                phone.Tap("menu");
                // In the zh-CN run the info icon in the flyout opens the info page, whose build
                // label is localised.
                Assert.Contains("构建版本 : 1", phone.Tap("image: Brarelio.App.Shopfloor.svg.icon_info.svg"));
            }
        }

        [Fact]
        public void MachineTheServerNoLongerKnowsShowsNotFound()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            phone.Tap("label: All machines");
            // D2 is deleted after the list has loaded, so the tile still shows but fetching its
            // details gets a not-found answer.
            _Server.Client().DeleteDevice(Server.SITE, "D2");
            string screen = phone.Tap("label: Press 2");
            Assert.Contains("dialog: Not found\n  The service is not reachable (", screen);
            // After the dialog is closed the app stays on the detail page.
            Assert.Contains("page: MachineDetailPage", phone.Tap("OK"));
        }

        // ----- rules of the machine view models -----

        private sealed class Resources : IResourceManager
        {
            /// <summary>
            /// The three band colours the view models should pick, read back under the keys below.
            /// </summary>
            public static readonly Color Top = Color.Green, Middle = Color.Orange, Low = Color.Red;
            /// <summary>
            /// ThemeColor is the colour expected when a device has no production state colour.
            /// </summary>
            private readonly Dictionary<string, Color> _Colors = new Dictionary<string, Color> { ["ProgressColorTopValue"] = Top, ["ProgressColorMiddleValue"] = Middle, ["ProgressColorLowValue"] = Low, ["ThemeColor"] = Color.White };

            public string GetPathToIcon(string iconKey) => iconKey;

            /// <summary>
            /// Only the four keys above are known; any other key throws KeyNotFoundException, and T
            /// must be Color for the cast to succeed.
            /// </summary>
            public T GetItem<T>(string key) => (T)(object)_Colors[key];
        }

        /// <summary>
        /// An interface implementation whose members do nothing: its theme is the default value and
        /// theme changes are never raised.
        /// </summary>
        private sealed class Themes : IThemeManager
        {
            public Theme Theme => default;

            public event EventHandler<ThemeChangedEventArgs> ThemeChanged { add { } remove { } }

            public void AddOrUpdateResourceDictionary(Theme theme, List<ResourceDictionary> dictionariesToAdd, List<ResourceDictionary> dictionariesToReplace) { }
        }

        [Fact]
        public void MachineViewColoursItsFiguresInThreeBandsAndCapsProgress()
        {
            var machine = new MachineViewViewModel(new Resources());
            // Worked case: OEE 60 is in the top band, quality 59 the middle, cycle time deviation
            // 90 and utilization 10 the low. Progress is 30 of 120, which is 25.
            machine.Update(new Device { Oee = 60, QualityRate = 59, CycleTimeDeviation = 90, Utilization = 10, TargetQuantity = 120, Quantity = 30, ProductionStateColor = "#4CAF50" });
            Assert.Equal(new[] { Resources.Top, Resources.Middle, Resources.Low, Resources.Low }, new[] { machine.OeeProgressColor, machine.QualityRateColor, machine.CycleTimeDeviationColor, machine.UtilizationColor });
            Assert.Equal(25, machine.ProductionProgress);
            Assert.Equal(Color.FromHex("#4CAF50"), machine.ProductionStateColor);

            // Out-of-range values count as their corrected value; no colour string falls back to the theme.
            machine.Update(new Device { Oee = 130, QualityRate = 120, CycleTimeDeviation = -39, Utilization = 11, TargetQuantity = 120, Quantity = 150, ProductionStateColor = null });
            // Here OEE 130 is top, quality 120 low, deviation -39 top and utilization 11 middle.
            // Quantity 150 over a target of 120 is capped at 100, and a null colour gives the
            // theme's White.
            Assert.Equal(new[] { Resources.Top, Resources.Low, Resources.Top, Resources.Middle }, new[] { machine.OeeProgressColor, machine.QualityRateColor, machine.CycleTimeDeviationColor, machine.UtilizationColor });
            Assert.Equal(100, machine.ProductionProgress);
            Assert.Equal(Color.White, machine.ProductionStateColor);

            // A target of zero gives progress 0 rather than a division by zero.
            machine.Update(new Device { TargetQuantity = 0, Quantity = 30 });
            Assert.Equal(0, machine.ProductionProgress);
        }

        [Fact]
        public void MachineTileColoursItsOeeInThreeBandsAndClampsProgress()
        {
            // Only the resource and theme arguments are supplied, and the first two are null.
            var tile = new MachineItemViewModel(null, null, new Resources(), new Themes());
            // The band edges are 60 and up for top, 11 to 59 for middle and 10 and below for low.
            // Out-of-range values follow the same edges, so 130 is top and -1 is low.
            var expected = new Dictionary<int, Color> { [60] = Resources.Top, [59] = Resources.Middle, [11] = Resources.Middle, [10] = Resources.Low, [-1] = Resources.Low, [130] = Resources.Top };
            foreach (var band in expected)
            {
                tile.Update(new DeviceItem { Oee = band.Key });
                Assert.Equal(band.Value, tile.ProgressColor);
            }
            // Each tuple is quantity, target and expected progress: 30 of 120 gives 25, 150 of 120
            // is clamped to 100, -30 is clamped to 0 and a zero target gives 0.
            var progress = new[] { (30.0, 120.0, 25.0), (150, 120, 100), (-30, 120, 0), (30, 0, 0) };
            Assert.All(progress, x =>
            {
                tile.Update(new DeviceItem { Quantity = x.Item1, TargetQuantity = x.Item2 });
                Assert.Equal(x.Item3, tile.ProductionProgress);
            });
        }
    }
}
