/*
 * This file holds two test classes. MainScreenJobTests drives the main tabs through the Phone and
 * asserts on the screen dump. Its private helpers cut one tile out of the dump (Tile), tap a
 * tile's star (Star), flip the switch after a label (Toggle) and check that labels appear in a
 * given order (AssertOrder). MainScreenRuleTests calls the app's favourite, sort, list update and
 * paging classes directly, using small in-memory implementations of settings, device and list
 * rows. Several job tests change server data through the client part-way through and then switch
 * tabs or swipe to make the app load it again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using Brarelio.App.Shopfloor.BusinessLogic;
using Brarelio.App.Shopfloor.BusinessLogic.Model;
using Group = Brarelio.App.Shopfloor.BusinessLogic.Model.Group;
using Brarelio.App.Shopfloor.BusinessLogic.Model.Base;
using Brarelio.App.Shopfloor.BusinessLogic.Service;
using Brarelio.App.Shopfloor.Common.Device;
using Brarelio.App.Shopfloor.Common.Settings;
using Brarelio.App.Shopfloor.Helper;
using Brarelio.App.Shopfloor.Notification;
using Brarelio.App.Shopfloor.ViewModel.Base;
using Brarelio.App.Shopfloor.ViewModel.MainTab;
using Brarelio.App.Shopfloor.ViewModel.Sort;
using Brarelio.Common.Api.Interface.Sorting;
using Brarelio.Common.App.Login.Settings;
using Xunit;

namespace Shopfloor.Tests
{
    /// <summary>
    /// The main screens after login, through the device: bottom bar, all groups, single group, all
    /// machines, sort, search, favourites, refresh and error answers while a list loads.
    /// </summary>
    public class MainScreenJobTests : JobTest
    {
        [Fact]
        public void BottomBarShowsEachTabAndMarksTheActiveOne()
        {
            using var phone = new Phone(_Data);
            // LogIn returns the screen after login, which opens on All groups.
            string screen = phone.LogIn(_Server);
            Assert.Contains("icon_groups_active.svg", screen);
            // The Sort item belongs to All machines and is absent on the groups tab.
            Assert.DoesNotContain("item: Sort", screen);

            screen = phone.Tap("tap: All machines");
            Assert.Contains("icon_all_machines_active.svg", screen);
            Assert.DoesNotContain("icon_groups_active.svg", screen);
            Assert.Contains("item: Sort", screen);
            Assert.Contains("label: Assembly line 1", screen);

            screen = phone.Tap("tap: Favorites");
            Assert.Contains("icon_favorite_active.svg", screen);
            Assert.DoesNotContain("icon_all_machines_active.svg", screen);
            Assert.Contains("label: No data available", screen);

            screen = phone.Tap("tap: All groups");
            Assert.Contains("icon_groups_active.svg", screen);
            Assert.Contains("label: Hall A", screen);
        }

        [Fact]
        public void AllGroupsShowTheirFiguresAndOpenTheGroupsPage()
        {
            using var phone = new Phone(_Data);
            string screen = phone.LogIn(_Server);
            string hallA = Tile(screen, "label: Hall A");
            // The trailing newline makes "3" match only a whole label, so Hall A shows 3 of 5
            // machines in production with a change of +1.
            Assert.Contains("label: 3\n", hallA);
            Assert.Contains("label: / 5", hallA);
            Assert.Contains("label: Machines in production", hallA);
            Assert.Contains("label: +1", hallA);
            // The chart's values are written on its line in order.
            Assert.Contains("ChartView: 2 3 3 4 4 3 2 3 4 4 2 3", hallA);
            Assert.Contains("label: -1", Tile(screen, "label: Hall B"));
            Assert.Contains("label: / 4", Tile(screen, "label: Assembly"));

            screen = phone.Tap("label: Hall B");
            Assert.Contains("page: SingleGroupPage", screen);
            Assert.Contains("label: Hall B", screen);
        }

        [Fact]
        public void SingleGroupCountsMachinesPerStateAndOpensTheFilteredList()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            string screen = phone.Tap("label: Hall A");
            // Each state tile is cut out with Tile so its count is checked within that tile only.
            string production = Tile(screen, "label: Production");
            Assert.Contains("label: 3\n", production);
            Assert.Contains("label: / 5", production);
            Assert.Contains("label: 1", Tile(screen, "label: Setup"));
            Assert.Contains("label: 1", Tile(screen, "label: Stopped"));
            Assert.Contains("label: 0", Tile(screen, "label: Maintenance"));

            // Maintenance counts 0 machines, and tapping it leaves the group page open.
            Assert.Contains("page: SingleGroupPage", phone.Tap("label: Maintenance"));
            screen = phone.Tap("label: Stopped");
            Assert.Contains("page: FilteredMachinePage", screen);
            Assert.Contains("list: 1 items", screen);
            Assert.Contains("label: Press 3", screen);

            phone.Do("back");
            // The production filter lists only Hall A's three producing machines, so Mill 1 is
            // absent.
            screen = phone.Tap("label: Production");
            Assert.Contains("list: 3 items", screen);
            Assert.Contains("label: Press 1", screen);
            Assert.DoesNotContain("label: Mill 1", screen);
        }

        [Fact]
        public void AllMachinesShowTheirTilesSortedByNameAndLoadPagesToTheLast()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            string screen = phone.Tap("tap: All machines");
            Assert.Contains("list: 10 items", screen);
            string tile = Tile(screen, "label: Lathe 2");
            // A machine tile lists OEE value, caption, production state, name and groups in that
            // order.
            Assert.Contains("label: 66%\n      label: OEE\n      label: Production\n      label: Lathe 2\n      label: Hall A, Assembly\n", tile);
            Assert.Contains("label: 2\n", Tile(screen, "label: Mill 3"));
            // A dash stands in this tile's place of the figure that Mill 3 shows as 2.
            Assert.Contains("label: -\n", Tile(screen, "label: Mill 2"));
            AssertOrder(screen, "Assembly line 1", "Lathe 1", "Mill 3", "Press 2");
            Assert.DoesNotContain("label: Robot cell", screen);

            // "] list:" finds the list's numbered line, since actionable lines are written as "[n]
            // ...". Scrolling to the end loads the next page, taking the list from 10 to 12 items.
            screen = phone.Do("scroll " + phone.Number("] list:"));
            Assert.Contains("list: 12 items", screen);
            AssertOrder(screen, "Press 2", "Press 3", "Robot cell");
            // Past the last page a further scroll adds nothing.
            Assert.Contains("list: 12 items", phone.Do("scroll " + phone.Number("] list:")));
        }

        [Fact]
        public void SortPageOrdersTheMachinesForThisRunOrSavedOnTheDevice()
        {
            using (var phone = new Phone(_Data))
            {
                phone.LogIn(_Server);
                phone.Tap("tap: All machines");
                Assert.Contains("page: SortPage", phone.Tap("item: Sort"));
                // OEE is chosen and the Ascending switch flipped to Descending, so Press 2, with
                // the highest OEE, comes first.
                Toggle(phone, "label: OEE");
                Assert.Contains("label: Descending", Toggle(phone, "label: Ascending"));
                string screen = phone.Do("back");
                AssertOrder(screen, "Press 2", "Mill 3", "Press 1", "Mill 1", "Press 3", "Lathe 1");
            }
            using (var phone = new Phone(_Data))
            {
                // Without "Save settings" the first run's sort does not carry over, and the new
                // run is back in name order.
                AssertOrder(phone.Tap("tap: All machines"), "Assembly line 1", "Assembly line 2", "Lathe 1");
                phone.Tap("item: Sort");
                // Save settings is turned on before Production state is chosen, so the choice is
                // stored on the device and the third run shows the same order.
                Toggle(phone, "label: Save settings");
                Toggle(phone, "label: Production state");
                AssertOrder(phone.Do("back"), "Robot cell", "Packing", "Lathe 1", "Assembly line 1");
            }
            using (var phone = new Phone(_Data))
            {
                AssertOrder(phone.Tap("tap: All machines"), "Robot cell", "Packing", "Lathe 1", "Assembly line 1");
            }
        }

        [Fact]
        public void SearchOpensTheMatchingMachinesAndAnUntouchedFieldDoesNoHarm()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            // Return in the untouched search field still opens the filtered page, listing the
            // first 10 machines.
            string screen = phone.Do("return " + phone.Number("entry: (Search machines)"));
            Assert.Contains("page: FilteredMachinePage", screen);
            Assert.Contains("list: 10 items", screen);

            phone.Do("back");
            phone.Type("entry: (Search machines)", "press");
            // The entry is now found by its typed text. "press" matches all three Press machines
            // despite the case difference.
            screen = phone.Do("return " + phone.Number("entry: press"));
            Assert.Contains("page: FilteredMachinePage", screen);
            Assert.Contains("list: 3 items", screen);
            AssertOrder(screen, "Press 1", "Press 2", "Press 3");

            phone.Do("back");
            phone.Tap("label: Hall A");
            // Searching also works from a group page, not only from the tabs.
            screen = phone.Do("return " + phone.Number("entry: (Search machines)"));
            Assert.Contains("page: FilteredMachinePage", screen);
        }

        [Fact]
        public void FavouritesFollowTheStarsUpToTenAndDropIdsTheServerNoLongerKnows()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            Star(phone, "label: Hall A");
            // Hall A and Hall B take two of the ten favourite places.
            Assert.Contains("icon_favorite_active.svg", Tile(Star(phone, "label: Hall B"), "label: Hall B"));
            phone.Tap("tap: All machines");
            foreach (string machine in new[] { "Assembly line 1", "Assembly line 2", "Lathe 1", "Lathe 2", "Mill 1", "Mill 2", "Mill 3", "Press 1" })
            {
                // The eight machines fill the remaining places, for ten in all.
                Star(phone, "label: " + machine);
            }
            // Packing would be the 11th favourite, so a dialog refuses it.
            string screen = Star(phone, "label: Packing");
            Assert.Contains("dialog: Maximum of favorites", screen);
            Assert.Contains("You have reached the maximum number of favorites.", screen);
            screen = phone.Tap("OK");
            // After the refusal Packing's star stays inactive.
            Assert.Contains("icon_favorite.svg", Tile(screen, "label: Packing"));

            screen = phone.Tap("tap: Favorites");
            Assert.Contains("label: Hall B", screen);
            Assert.Contains("label: Mill 3", screen);
            Assert.DoesNotContain("label: Packing", screen);
            // Unstarring Mill 3 on the favourites tab removes it from the list, leaving 9
            // favourites.
            Assert.DoesNotContain("label: Mill 3", Star(phone, "label: Mill 3"));

            var client = _Server.Client();
            Assert.True(client.DeleteGroup(Server.SITE, "G2").IsSuccessful);
            Assert.True(client.DeleteDevice(Server.SITE, "D4").IsSuccessful);
            // Hall B (G2) and Lathe 1 (D4) are now unknown to the server, so opening Favorites
            // drops them, leaving 7.
            screen = phone.Tap("tap: Favorites");
            Assert.Contains("label: Hall A", screen);
            Assert.DoesNotContain("label: Hall B", screen);
            Assert.Contains("label: Lathe 2", screen);
            Assert.DoesNotContain("label: Lathe 1", screen);

            // Seven favourites are left once the two unknown ids dropped out; without that Mill 3 would be the eleventh.
            phone.Tap("tap: All machines");
            // Packing and Mill 3 make 9 favourites, so both stars become active.
            Star(phone, "label: Packing");
            screen = Star(phone, "label: Mill 3");
            Assert.Contains("icon_favorite_active.svg", Tile(screen, "label: Packing"));
            Assert.Contains("icon_favorite_active.svg", Tile(screen, "label: Mill 3"));
        }

        [Fact]
        public void DownwardSwipeReloadsTheListFromItsFirstPageAndTheGroupPage()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            phone.Tap("tap: All machines");
            // All 12 machines are loaded before the server data changes.
            Assert.Contains("list: 12 items", phone.Do("scroll " + phone.Number("] list:")));
            var client = _Server.Client();
            // Packing (D12) is renamed on the server, and only a reload can show the new name.
            var packing = client.GetDevice(Server.SITE, "D12").Data;
            packing.Name = "Boxing";
            Assert.True(client.UpdateDevice(Server.SITE, "D12", packing).IsSuccessful);
            // At the list's end a downward swipe scrolls back up; at its top it reloads.
            Assert.Contains("list: 12 items", phone.Do("swipe down " + phone.Number("] list:")));
            // The second swipe, now at the top, reloads from the first page: 10 items, with Boxing
            // sorted by name before Lathe 1.
            string screen = phone.Do("swipe down " + phone.Number("] list:"));
            Assert.Contains("list: 10 items", screen);
            AssertOrder(screen, "Boxing", "Lathe 1");

            phone.Tap("tap: All groups");
            phone.Tap("label: Hall A");
            // Setup (state "1") is deleted and created again, which moves it to the end of the
            // state order. D4 is then moved to state "3".
            var setup = client.DeleteProductionState(Server.SITE, "1").Data;
            Assert.True(client.CreateProductionState(Server.SITE, setup).IsSuccessful);
            var lathe = client.GetDevice(Server.SITE, "D4").Data;
            lathe.ProductionStateId = "3";
            Assert.True(client.UpdateDevice(Server.SITE, "D4", lathe).IsSuccessful);
            // "] scroll" finds the group page's scroll view. The reload shows Stopped rising from
            // 1 to 2 and Setup falling from 1 to 0, because D4 was Hall A's machine in setup.
            screen = phone.Do("swipe down " + phone.Number("] scroll"));
            AssertOrder(screen, "Stopped", "Maintenance", "Setup");
            Assert.Contains("label: 2", Tile(screen, "label: Stopped"));
            Assert.Contains("label: 0", Tile(screen, "label: Setup"));
        }

        [Fact]
        public void UnauthorizedAnswerWhileAListLoadsShowsItsMessageAndLogsOut()
        {
            using var phone = new Phone(_Data);
            phone.LogIn(_Server);
            // The server restarts on the same address and no longer knows the session's token.
            string url = _Server.Url;
            // The server is stopped and a new host started on the same URL from the sample data.
            // It knows no tokens issued before, so the next request is refused as unauthorized.
            _Server.Dispose();
            var restarted = ShopfloorServer.ShopfloorServerHost.Start(Server.SAMPLE, url);
            try
            {
                // Switching to All machines makes the first request after the restart.
                string screen = phone.Tap("tap: All machines");
                Assert.Contains("dialog: Not authorized", screen);
                Assert.Contains("You are not authorized (", screen);
                // Closing the dialog ends the session and returns to the login page.
                Assert.Contains("page: LoginPage", phone.Tap("OK"));
            }
            finally
            {
                // The restarted host is not a Server object, so it is stopped here, and the
                // finally block stops it even when an assertion fails.
                restarted.StopAsync().Wait();
            }
        }

        [Fact]
        public void ServerErrorWhileAListLoadsShowsItsMessageAndKeepsThePage()
        {
            // A device without an id breaks the server's device list (it answers 500); groups still load.
            using var server = new Server(DataFile(data => data["sites"][0]["devices"].AsArray().Add(new JsonObject { ["name"] = "Assembler" })));

            using var phone = new Phone(_Data);
            // The group list loads, because only the device list is broken.
            Assert.Contains("label: Hall A", phone.LogIn(server));
            string screen = phone.Tap("tap: All machines");
            Assert.Contains("dialog: Internal server error", screen);
            Assert.Contains("The server is not available (", screen);
            screen = phone.Tap("OK");
            // Closing the dialog keeps the main tabs, and the groups can still be loaded.
            Assert.Contains("page: MainTabbedPage", screen);
            Assert.Contains("label: Hall A", phone.Tap("tap: All groups"));
        }

        /// <summary>The list item (or tile) whose lines hold the text, with its own lines.</summary>
        private static string Tile(string screen, string text)
        {
            // The tile is found by taking the first line that holds the text, walking up to the
            // nearest "[n] item:" line and then adding every following line indented deeper than
            // that item. If no item line lies above, the search stops at the first line.
            var lines = screen.Split('\n');
            int at = Array.FindIndex(lines, x => x.Contains(text));
            Assert.True(at >= 0, $"No \"{text}\" on the screen:\n{screen}");
            int start = at;
            while (start > 0 && !Regex.IsMatch(lines[start], @"^\s*\[\d+\] item:"))
            {
                start--;
            }
            // The indentation is the count of leading whitespace characters.
            int indent = lines[start].Length - lines[start].TrimStart().Length;
            int end = start + 1;
            while (end < lines.Length && lines[end].Length - lines[end].TrimStart().Length > indent)
            {
                end++;
            }
            // The added newline lets "label: x\n" checks match the tile's last line too.
            return string.Join("\n", lines[start..end]) + "\n";
        }

        /// <summary>Taps the star of the tile that holds the text (the first actionable line after it).</summary>
        private static string Star(Phone phone, string text) => phone.Do("tap " + (phone.Number(text) + 1));

        /// <summary>Toggles the switch on the line after the label.</summary>
        private static string Toggle(Phone phone, string label)
        {
            // The first "[n] switch" line after the label gives the number toggled, and First
            // throws if none follows.
            var lines = phone.Screen.Split('\n');
            int at = Array.FindIndex(lines, x => x.Contains(label));
            string number = lines.Skip(at + 1).Select(x => Regex.Match(x, @"^\s*\[(\d+)\] switch")).First(m => m.Success).Groups[1].Value;
            return phone.Do("toggle " + number);
        }

        /// <summary>
        /// Each name must occur as a whole label line (ordinal search with a trailing newline) and
        /// the first occurrences must rise in position. The newline keeps, say, "Mill 1" from
        /// matching a longer label that starts with it.
        /// </summary>
        private static void AssertOrder(string screen, params string[] names)
        {
            // IndexOf gives -1 for a name that is missing, which fails the All check.
            var positions = names.Select(x => screen.IndexOf("label: " + x + "\n", StringComparison.Ordinal)).ToList();
            Assert.True(positions.All(x => x >= 0) && positions.SequenceEqual(positions.OrderBy(x => x)), $"Not in the order {string.Join(", ", names)}:\n{screen}");
        }
    }

    /// <summary>
    /// Rules of the main screens, on the app's own classes: favourites, sort parameters, the list
    /// update and the end of paging.
    /// </summary>
    public class MainScreenRuleTests
    {
        /// <summary>
        /// The ten favourite places are shared between groups and devices: 6 groups and 4 devices
        /// fill them, so D9 and G9 are refused. Removing G0 frees one place for D9.
        /// </summary>
        [Fact]
        public void FavouritesAreCappedAtTenTogetherAndKeptPerSite()
        {
            var settings = new MemorySettings();
            var site1 = new FavoriteSettingService();
            site1.Configure(settings, new PushNotificationService(), "site1");
            for (int i = 0; i < 6; i++)
            {
                Assert.True(site1.UpdateGroupId("G" + i, true));
            }
            for (int i = 0; i < 4; i++)
            {
                Assert.True(site1.UpdateDeviceId("D" + i, true));
            }
            Assert.False(site1.UpdateDeviceId("D9", true));
            Assert.False(site1.UpdateGroupId("G9", true));
            Assert.False(site1.IsFavoriteDevice("D9"));
            Assert.True(site1.UpdateGroupId("G0", false));
            Assert.True(site1.UpdateDeviceId("D9", true));
            // Ids are stored joined by ";" under keys prefixed with the site name.
            Assert.Equal("G1;G2;G3;G4;G5", settings.Values["site1.KEY_FAVORITE_GROUP_IDS"]);
            Assert.Equal("D0;D1;D2;D3;D9", settings.Values["site1.KEY_FAVORITE_DEVICE_IDS"]);

            var site2 = new FavoriteSettingService();
            // site2 starts empty in the same settings store and counts its own favourites, so G0
            // is accepted.
            site2.Configure(settings, new PushNotificationService(), "site2");
            Assert.Empty(site2.FavoriteGroupIds);
            Assert.True(site2.UpdateGroupId("G0", true));

            // A new service for site1 reads back what was stored, including the removal of G0.
            var site1Again = new FavoriteSettingService();
            site1Again.Configure(settings, new PushNotificationService(), "site1");
            Assert.Equal(site1.FavoriteDeviceIds, site1Again.FavoriteDeviceIds);
            Assert.False(site1Again.IsFavoriteGroup("G0"));
        }

        [Fact]
        public void SortParametersFollowTheSortPagesChoice()
        {
            var settings = new MemorySettings();
            // With nothing stored, the sort is by name ascending.
            Assert.Equal(new SortParameter("name", SortDirection.Ascending), SortParametersHelper.CreateSortParameters(settings));
            // The sort page writes its choices into the settings, and CreateSortParameters reads
            // them from there.
            var page = new SortPageViewModel(settings);
            page.SortTypeOEE = true;
            // Inverse order turns Ascending into Descending, and the OEE choice maps to the "oee"
            // field.
            page.SortOrderInverse = true;
            Assert.Equal(new SortParameter("oee", SortDirection.Descending), SortParametersHelper.CreateSortParameters(settings));
            page.SortTypeProductionState = true;
            page.SortOrderInverse = false;
            Assert.Equal(new SortParameter("productionStateId", SortDirection.Ascending), SortParametersHelper.CreateSortParameters(settings));
        }

        [Fact]
        public void UpdateKeepsRowsOfKnownIdsDropsOthersAndRenewsTheListOnAReorder()
        {
            // rows starts null, and DoUpdate creates the collection with one row per id from the
            // creator.
            ObservableCollection<Row> rows = null;
            UpdateLogic.DoUpdate(Groups("A", "B"), ref rows, () => new Row());
            Assert.Equal(new[] { "A", "B" }, rows.Select(x => x.Item.Id));
            var list = rows;
            var rowB = rows[1];

            // Adding C at the end keeps the same collection and the same row object for B.
            UpdateLogic.DoUpdate(Groups("A", "B", "C"), ref rows, () => new Row());
            Assert.Same(list, rows);
            Assert.Same(rowB, rows[1]);
            Assert.Equal(1, rowB.Updates);
            Assert.Equal(new[] { "A", "B", "C" }, rows.Select(x => x.Item.Id));

            // A changed order replaces the collection, so the new order C, A, B shows.
            UpdateLogic.DoUpdate(Groups("C", "A", "B"), ref rows, () => new Row());
            Assert.NotSame(list, rows);
            Assert.Equal(new[] { "C", "A", "B" }, rows.Select(x => x.Item.Id));

            list = rows;
            // Dropping ids without reordering keeps the same collection and removes the rows of
            // unknown ids.
            UpdateLogic.DoUpdate(Groups("A"), ref rows, () => new Row());
            Assert.Same(list, rows);
            Assert.Equal(new[] { "A" }, rows.Select(x => x.Item.Id));

            // Without a creator known rows are still updated and kept, and no row is made.
            UpdateLogic.DoUpdate(Groups("A", "D"), ref rows, null);
            // D has no row and none can be made, so only A remains.
            Assert.Equal(new[] { "A" }, rows.Select(x => x.Item.Id));
        }

        [Fact]
        public void PagingStopsAfterTheLastPageUntilARestart()
        {
            using var server = new Server();
            IBusinessService business = new BusinessService();
            // The handler is logged in for the sample site, so the second Configure below asks for
            // a site it has no access to.
            var handler = server.LoggedInHandler();
            business.Configure(server.Logic(handler));
            // Groups are loaded one per page, and the constructor arguments this test does not use
            // are null.
            var groups = new AllGroupViewModel(null, business, null, null, new IosDevice(), null, null, null, null) { ItemsPerPage = 1 };

            // ForceRestart starts from the first page and yields Hall A and Hall B.
            Assert.True(Load(groups, RefreshType.ForceRestart));
            Assert.Equal(new[] { "Hall A", "Hall B" }, groups.AllGroupItemViewModels.Select(x => x.Group.Name));
            // A failed next page (here a site the token is not for) is asked for again by the next load.
            business.Configure(new Logic("site2", server.Client(handler), new BrarelioShopFloorResponseHandler()));
            // The load is started (true) even though it fails.
            Assert.True(Load(groups, RefreshType.ContinueLoading));
            business.Configure(server.Logic(handler));
            // With the right site again, the failed page is fetched, giving 3 groups.
            Assert.True(Load(groups, RefreshType.ContinueLoading));
            Assert.Equal(3, groups.AllGroupItemViewModels.Count);
            // After the last page a further continuation starts no load.
            Assert.False(Load(groups, RefreshType.ContinueLoading));
            groups.CollectionViewOnTopScrollPosition = false;
            // A pulldown away from the top of the list starts no load either.
            Assert.False(Load(groups, RefreshType.Pulldown));
            Assert.Equal(3, groups.AllGroupItemViewModels.Count);
            // Only a restart loads again, from the first page, back to 2 groups.
            Assert.True(Load(groups, RefreshType.ForceRestart));
            Assert.Equal(2, groups.AllGroupItemViewModels.Count);
        }

        /// <summary>Runs the refresh command; true when it started a load, which is then awaited.</summary>
        private static bool Load(AllGroupViewModel model, RefreshType type)
        {
            // IsBusy is read straight after Execute, so a load counts as started only if the
            // command set it before returning.
            model.RefreshCommand.Execute(type);
            bool started = model.IsBusy;
            // The test waits up to 20 seconds for the load to end and fails if it does not.
            Assert.True(SpinWait.SpinUntil(() => !model.IsBusy, TimeSpan.FromSeconds(20)));
            return started;
        }

        /// <summary>
        /// Each group's Name equals its Id, so order checks can use either.
        /// </summary>
        private static ObservableCollection<Group> Groups(params string[] ids) =>
            new ObservableCollection<Group>(ids.Select(x => new Group { Id = x, Name = x }));

        /// <summary>
        /// A list row that records the last item it was given and how often Update was called.
        /// </summary>
        private sealed class Row : IUpdateable
        {
            public UpdateModelBase Item { get; set; }

            public int Updates { get; private set; }

            public void Update(UpdateModelBase item)
            {
                Item = item;
                Updates++;
            }
        }

        private sealed class MemorySettings : ISettingsService
        {
            public Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

            /// <summary>
            /// A stored value of another type makes the cast throw.
            /// </summary>
            public T GetPreference<T>(string key, T defaultValue) => Values.TryGetValue(key, out object value) ? (T)value : defaultValue;

            /// <summary>
            /// tempValue is ignored, so every value is kept in memory like any other.
            /// </summary>
            public void SavePreference<T>(string key, T value, bool tempValue = false) => Values[key] = value;

            public void Remove(string key) => Values.Remove(key);

            public void Clear() => Values.Clear();
        }

        /// <summary>The group list updates its rows on the calling thread on iOS.</summary>
        private sealed class IosDevice : IDeviceWrapper
        {
            /// <summary>
            /// Only the platform name is given; the other members throw, so any use of them fails
            /// the test.
            /// </summary>
            public string GetRuntimePlatform() => "iOS";

            public Xamarin.Forms.Size GetScaledDisplaySize() => throw new NotSupportedException();

            public Xamarin.Forms.Size GetPixelScreenSize() => throw new NotSupportedException();

            public void OpenUri(string url) => throw new NotSupportedException();

            public string GetCurrentCulture() => throw new NotSupportedException();

            public string GetCurrentAppVersion() => throw new NotSupportedException();

            public string GetCurrentAppBuild() => throw new NotSupportedException();
        }
    }
}
