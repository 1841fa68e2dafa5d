/*
 * Runs the shopfloor client stack against a server started for each test: OAuth2 password login,
 * token refresh and rejection, create, read, update and delete through the raw API client, and the
 * business logic's paging, sorting, filtering and lookups. xUnit creates a new class instance for
 * each test, so the _Server field starts one host per test and Dispose stops it, and changes to
 * the data do not carry over between tests. Expected names, counts and colours come from the
 * sample site data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Brarelio.App.Shopfloor.Api.Client.Cache;
using Brarelio.App.Shopfloor.Api.Interface.Model;
using Brarelio.App.Shopfloor.BusinessLogic.Exception;
using Brarelio.Common.Api.Client.Authorization.OAuth2;
using Brarelio.Common.Api.Interface.Authorization;
using Brarelio.Common.Api.Interface.Sorting;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using Xunit;
using static Brarelio.Common.Api.Interface.ExceptionIndex;

namespace Shopfloor.Tests
{
    /// <summary>
    /// The API client, the business logic and the OAuth2 login against the server stand-in.
    /// </summary>
    public class ServerJobTests : IDisposable
    {
        private readonly Server _Server = new Server();

        public void Dispose() => _Server.Dispose();

        [Fact]
        public void LoginWithPasswordAuthorizesRequests()
        {
            // A login other than the default admin must also authorize reads, and the sample site
            // holds 12 devices.
            var handler = _Server.LoggedInHandler("operator", "shift2");
            Assert.Equal("Bearer", handler.AccessTokenData.TokenType);
            // The refresh token has to outlive the access token, or an expired access token could
            // not be renewed.
            Assert.True(handler.AccessTokenData.RefreshTokenExpirationTime > handler.AccessTokenData.AccessTokenExpirationTime);
            Assert.True(handler.AccessTokenData.ExpiresIn > 0);
            Assert.Equal(12, _Server.Logic(handler).GetDeviceIds().Count);
        }

        [Fact]
        public void WrongPasswordReachesTheCallerAs401()
        {
            var handler = new OAuth2AuthorizationHandler(_Server.AuthUrl);
            // A wrong password must end as a plain 401 and not as the retryable subtype, so
            // callers do not repeat the login.
            var exception = Assert.Throws<FailedAuthorizationException>(() => handler.Login("admin", "wrong"));
            Assert.Equal(401, exception.StatusCode);
            Assert.IsNotType<RetryableFailedAuthorizationException>(exception);
        }

        [Fact]
        public void ExpiredAccessTokenIsRenewedThroughTheRefreshToken()
        {
            // A real refresh token comes from a fresh login, but the access token is replaced by a
            // bogus value already past its expiry, so the next request has to take the refresh
            // path.
            var stored = _Server.LoggedInHandler().AccessTokenData;
            var handler = new OAuth2AuthorizationHandler(_Server.AuthUrl);
            handler.ResumeOAuthSession(new AccessTokenData
            {
                TokenType = stored.TokenType,
                AccessToken = "expired",
                RefreshToken = stored.RefreshToken,
                AccessTokenExpirationTime = DateTime.UtcNow.AddMinutes(-1),
                RefreshTokenExpirationTime = DateTime.UtcNow.AddMinutes(30)
            });
            AccessTokenData refreshed = null;
            // Captures the token data that the handler swaps in after it refreshes.
            handler.AccessTokenRefreshed += (sender, e) => refreshed = e.AccessTokenData;

            // The read only succeeds if the handler refreshes before sending, because the server
            // would reject the "expired" token.
            Assert.Equal("Hall A", _Server.Logic(handler).GetSingleGroup("G1").Name);
            Assert.NotNull(refreshed);
            Assert.NotEqual("expired", refreshed.AccessToken);
            // The handler's current token data must be the same instance it reported in the event.
            Assert.Same(refreshed, handler.AccessTokenData);
        }

        [Fact]
        public void RequestsWithoutAValidTokenAreUnauthorized()
        {
            var handler = new OAuth2AuthorizationHandler(_Server.AuthUrl);
            // The server does not know the forged token, so the logic call ends in
            // UnauthorizedException and returns no data.
            handler.ResumeOAuthSession(new AccessTokenData { TokenType = "Bearer", AccessToken = "forged" });
            Assert.Throws<UnauthorizedException>(() => _Server.Logic(handler).GetDeviceIds());
        }

        [Fact]
        public void ApiClientCreatesReadsUpdatesAndDeletesAResource()
        {
            var client = _Server.Client();
            // Id is null before creation, and CreateGroup fills it in from the server's answer, as
            // the next assert checks.
            var group = new Group(null) { Name = "Hall C", DeviceIds = new List<string> { "D1" }, ProductionCountHistory = new List<int> { 1 } };
            Assert.True(client.CreateGroup(Server.SITE, group).IsSuccessful);
            Assert.NotNull(group.Id);

            group.Name = "Hall C2";
            Assert.Equal("Hall C2", client.UpdateGroup(Server.SITE, group.Id, group).Data.Name);
            Assert.Equal("Hall C2", client.GetGroup(Server.SITE, group.Id).Data.Name);
            Assert.Equal(group.Id, client.DeleteGroup(Server.SITE, group.Id).Data.Id);
            // In the raw client, a read after deletion reports 404 as a status code and does not
            // throw.
            Assert.Equal(HttpStatusCode.NotFound, client.GetGroup(Server.SITE, group.Id).StatusCode);
        }

        [Fact]
        public void LogicListsDevicesPerPageSortedAndFiltered()
        {
            var logic = _Server.Logic();
            // Page 1 of size 5, with no group, state or search filter, sorted by OEE descending;
            // last is false because 12 devices do not fit in 5.
            var firstPage = logic.GetDevicesForList(out bool last, out int total, null, null, null, 1, 5, new SortParameter("oee", SortDirection.Descending));
            Assert.Equal(new[] { "Press 2", "Mill 3", "Press 1", "Mill 1", "Lathe 2" }, firstPage.Select(x => x.Name));
            Assert.False(last);
            Assert.Equal(12, total);
            Assert.Equal("Production", firstPage[0].ProductionStateName);
            Assert.Equal("#4CAF50", firstPage[0].ProductionStateColor);
            Assert.Equal(2, firstPage[0].NumberOfInfos);

            // The filters combine: group G1, production state 2 and the search "press", which also
            // matches "Press 1" and "Press 2" written with a capital, so both fit on one page and
            // last is true.
            var filtered = logic.GetDevicesForList(out last, out total, "G1", "2", "press", 1, 5, new SortParameter("name", SortDirection.Ascending));
            Assert.Equal(new[] { "Press 1", "Press 2" }, filtered.Select(x => x.Name));
            Assert.True(last);
            Assert.Equal("Hall A", filtered[0].GroupNames);
        }

        [Fact]
        public void PagingEndsWhereTheServerCountEnds()
        {
            var logic = _Server.Logic();
            var pages = new List<int>();
            bool last = false;
            // The loop stops at the page the logic flags as last: 12 devices at 5 per page give 5,
            // 5 and 2, so a wrong last flag would add an empty fourth page or stop after page 2.
            for (int page = 1; !last; page++)
            {
                pages.Add(logic.GetDevicesForList(out last, out _, null, null, null, page, 5).Count);
            }
            Assert.Equal(new[] { 5, 5, 2 }, pages);

            // The sample groups fit on one page of 3, so page 1 is already flagged as last.
            logic.GetGroups(out last, 1, 3);
            Assert.True(last);
        }

        [Fact]
        public void LogicReadsDevicesAndGroupsByIdSkippingUnknownIds()
        {
            var logic = _Server.Logic();
            // Ids the server does not know are skipped, and the rest keep the requested order, D3
            // before D1.
            Assert.Equal(new[] { "D3", "D1" }, logic.GetDevicesForList(new List<string> { "D3", "gone", "D1" }).Select(x => x.Id));
            Assert.Equal(new[] { "G2" }, logic.GetGroups(new List<string> { "gone", "G2" }).Select(x => x.Id));
            // When no id is found, the result is null and not an empty list.
            Assert.Null(logic.GetGroups(new List<string> { "gone" }));
        }

        [Fact]
        public void LogicReadsOneDeviceWithItsStatesReasonAndOrders()
        {
            var logic = _Server.Logic();
            var device = logic.GetDevice("D3");
            Assert.Equal("Stopped", device.ProductionStateName);
            Assert.Equal("Fault", device.DeviceStateName);
            Assert.Equal("Material missing", device.DownTimeReasonName);
            Assert.Equal("Order 102", device.OrderContainer.Orders.Single().Name);
            Assert.Equal(97, device.OrderContainer.QualityRate);

            var robot = logic.GetDevice("D8");
            // D8 reads back with production state "0" and with an empty order list rather than
            // null.
            Assert.Equal("0", robot.ProductionStateId);
            Assert.Empty(robot.OrderContainer.Orders);
            // A single unknown id throws NotFoundException, unlike the list lookups, which skip
            // it.
            Assert.Throws<NotFoundException>(() => logic.GetDevice("gone"));
        }

        [Fact]
        public void LogicCountsAGroupsMachinesPerProductionState()
        {
            var group = _Server.Logic().GetSingleGroup("G1");
            // G1 has 5 devices, and the per-state counts below add up to the same 5 (1 + 3 + 1 +
            // 0); a state with no machine still appears with a count of 0.
            Assert.Equal(5, group.TotalMachinesCount);
            var counts = group.SingleGroupItem.ToDictionary(x => x.ProductionStateName, x => x.MachinesCount);
            Assert.Equal(new Dictionary<string, int> { ["Setup"] = 1, ["Production"] = 3, ["Stopped"] = 1, ["Maintenance"] = 0 }, counts);
            // Only the item for state id 2 is expected to be flagged as production.
            Assert.True(group.SingleGroupItem.Single(x => x.Id == "2").ProductionStateProduction);
            // The first item's production count history holds 12 values.
            Assert.Equal(12, group.SingleGroupItem[0].ProductionCountHistory.Count);
        }

        [Fact]
        public void LogicReadsGroupsInfosSystemInformationAndNotificationTypes()
        {
            var logic = _Server.Logic();
            Assert.Equal(new[] { "Hall A", "Hall B" }, logic.GetGroups(out _, 1, 2).Select(x => x.Name));

            // Page 1 of size 512 returns all of D1's infos, in this type order.
            var infos = logic.GetInfos("D1", 1, 512);
            Assert.Equal(new[] { "Alarms", "CycleTimeSlow", "ProcessValues" }, infos.Select(x => x.Type));
            Assert.Equal("Overheat", infos[0].Name);
            // A device without infos gives an empty list, not null.
            Assert.Empty(logic.GetInfos("D4", 1, 512));

            var system = logic.GetSystemInformation();
            Assert.Equal(3, system.QueueSize);
            // The heartbeat's age is only checked within a 20 to 60 second window, which leaves
            // room for the time the test run takes.
            Assert.InRange(DateTimeOffset.UtcNow - system.ReceivedTimestamp, TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(60));

            // Asking for culture "de" returns the German text for the maintenance type.
            Assert.Equal("Wartung", logic.GetCustomNotificationTypes("de").Single(x => x.Key == "maintenance").LocalizedValue);
        }

        [Fact]
        public void ClientCacheKeepsOnlySuccessfulAnswersPerArgument()
        {
            // Default entry options set no expiration, so cached entries last for the whole test.
            var options = new CacheOptions { DefaultEntryOptions = new MemoryCacheEntryOptions(), DefaultMasterDataEntryOptions = new MemoryCacheEntryOptions() };
            var cached = new Brarelio.App.Shopfloor.Api.Client.BrarelioAppShopfloorApiClient<OAuth2AuthorizationHandler>(
                new Brarelio.Common.Api.Client.ApiClient<OAuth2AuthorizationHandler>(_Server.Url, _Server.LoggedInHandler()),
                new MemoryCache(new MemoryCacheOptions()), new CacheOptionsMonitor(options));
            var direct = _Server.Client();
            // A client built without cache options must still answer reads.
            var withoutOptions = new Brarelio.App.Shopfloor.Api.Client.BrarelioAppShopfloorApiClient<OAuth2AuthorizationHandler>(
                new Brarelio.Common.Api.Client.ApiClient<OAuth2AuthorizationHandler>(_Server.Url, _Server.LoggedInHandler()), new MemoryCache(new MemoryCacheOptions()));
            Assert.Equal("Press 1", withoutOptions.GetDevice(Server.SITE, "D1").Data.Name);

            // The 404 for D99 is fetched first through the caching client; it must not be kept,
            // while the D1 answer is.
            Assert.Equal(HttpStatusCode.NotFound, cached.GetDevice(Server.SITE, "D99").StatusCode);
            Assert.Equal("Press 1", cached.GetDevice(Server.SITE, "D1").Data.Name);
            // Changes go through the uncached client, so D99 now exists and D1 is gone on the
            // server.
            direct.CreateDevice(Server.SITE, new Device("D99") { Name = "New", ProductionStateId = "1" });
            direct.DeleteDevice(Server.SITE, "D1");

            // D99 is found now, which shows that the earlier 404 was not cached.
            Assert.Equal("New", cached.GetDevice(Server.SITE, "D99").Data.Name);
            // D1 still comes from the cache even though it was deleted, as the direct read below
            // confirms.
            Assert.Equal("Press 1", cached.GetDevice(Server.SITE, "D1").Data.Name);
            Assert.Equal(HttpStatusCode.NotFound, direct.GetDevice(Server.SITE, "D1").StatusCode);
        }

        /// <summary>
        /// Returns one fixed CacheOptions for every name and never raises change notifications, so
        /// OnChange returns no subscription.
        /// </summary>
        private class CacheOptionsMonitor : IOptionsMonitor<CacheOptions>
        {
            public CacheOptionsMonitor(CacheOptions value) => CurrentValue = value;
            public CacheOptions CurrentValue { get; }
            public CacheOptions Get(string name) => CurrentValue;
            public IDisposable OnChange(Action<CacheOptions, string> listener) => null;
        }
    }
}
