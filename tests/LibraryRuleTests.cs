/*
 * These tests check shared library rules the app depends on, each on directly built inputs against
 * literal expected strings or exception types. They cover how sort parameters are written as
 * comma-joined "field:direction" pairs and how named query parameters are appended to a path. They
 * also check JSON serialization settings, how the shop floor response handler turns HTTP failures
 * into the app's exceptions, and how containers compare and hash regardless of item order.
 */
using System.Collections.Generic;
using System.Net;
using Brarelio.App.Shopfloor.Api.Interface.Container;
using Brarelio.App.Shopfloor.Api.Interface.Model;
using Brarelio.App.Shopfloor.BusinessLogic;
using Brarelio.App.Shopfloor.BusinessLogic.Exception;
using Brarelio.Common.Api.Client;
using Brarelio.Common.Api.Interface;
using Brarelio.Common.Api.Interface.Authorization;
using Brarelio.Common.Api.Interface.Sorting;
using Brarelio.Common.Serialization;
using Xunit;

namespace Shopfloor.Tests
{
    public class LibraryRuleTests
    {
        [Fact]
        public void SortParametersAreWrittenAsFieldColonDirection()
        {
            var serializer = new SortParameterSerializer();
            // A parameter made without a direction is written as its bare field, as "id" shows. An
            // empty array yields null rather than an empty string.
            Assert.Equal("name:asc,oee:desc,id", serializer.Serialize(new[] { new SortParameter("name", SortDirection.Ascending), new SortParameter("oee", SortDirection.Descending), new SortParameter("id") }));
            Assert.Null(serializer.Serialize(new SortParameter[0]));
        }

        [Fact]
        public void NamedParametersSkipNullsAndEscapeValues()
        {
            // Worked case: the empty groupId is still written as "groupId=", the null
            // productionStateId is dropped, and the space and ampersand in "a b&c" become "+" and
            // "%26". The int page is written as "2".
            Assert.Equal("sites/s1/devices?groupId=&filter=a+b%26c&page=2", "sites/s1/devices".AppendNamedParameters(("groupId", ""), ("filter", "a b&c"), ("productionStateId", null), ("page", 2)));
            // When every parameter is null, nothing is appended, not even the "?".
            Assert.Equal("sites", "sites".AppendNamedParameters(("page", null)));
        }

        [Fact]
        public void JsonIsCamelCaseWithEnumNamesAndNullsOnlyWhenAsked()
        {
            var data = new AccessTokenResponse { TokenType = "Bearer", AccessToken = null, ExpiresIn = 5 };
            // By default null properties are written as JSON null; the second call passes
            // nullablePropertiesAsJsonNull: false, which drops them entirely.
            Assert.Equal("{\"token_type\":\"Bearer\",\"access_token\":null,\"expires_in\":5,\"refresh_token\":null,\"scope\":null}", Serialize.Json.FromObject(data));
            Assert.Equal("{\"token_type\":\"Bearer\",\"expires_in\":5}", Serialize.Json.FromObject(data, nullablePropertiesAsJsonNull: false));
            // Enum values are written by name, "Descending", not by number.
            Assert.Equal("{\"parameter\":\"name\",\"sortDirection\":\"Descending\"}", Serialize.Json.FromObject(new SortParameter("name", SortDirection.Descending)));
            // Unparseable input makes ToObject return false instead of throwing.
            Assert.False(Serialize.Json.ToObject("not json", out AccessTokenResponse _));
        }

        [Theory]
        [InlineData(HttpStatusCode.Unauthorized, typeof(UnauthorizedException))]
        [InlineData(HttpStatusCode.NotFound, typeof(NotFoundException))]
        [InlineData(HttpStatusCode.BadGateway, typeof(InternalErrorException))]
        public void ResponseHandlerTurnsFailuresIntoTheAppsExceptions(HttpStatusCode status, System.Type expected)
        {
            var response = new HttpResponse(status, "{\"title\":\"x\",\"status\":" + (int)status + ",\"incident\":\"AB12-CD34EF-GH56IJ-KL78\"}");
            // CheckResponse throws the exception type mapped from the status, so 502 BadGateway
            // surfaces as InternalErrorException.
            var exception = Assert.Throws(expected, () => new BrarelioShopFloorResponseHandler().CheckResponse(response));
            // The incident code in the response body is carried onto the thrown exception.
            Assert.Equal("AB12-CD34EF-GH56IJ-KL78", ((ResponseExceptionBase)exception).Incident);
        }

        [Fact]
        public void ContainersHoldingTheSameItemsInAnotherOrderHashAlike()
        {
            var orders = new OrderContainer { QualityRate = 90, Orders = new List<Order> { new Order("O1"), new Order("O2") } };
            var reordered = new OrderContainer { QualityRate = 90, Orders = new List<Order> { new Order("O2"), new Order("O1") } };
            // Equality ignores item order, so O1,O2 equals O2,O1.
            Assert.Equal(orders, reordered);
            Assert.Equal(orders.GetHashCode(), reordered.GetHashCode());
            var logs = new InfoLogContainer { InfoLogs = new List<InfoLog> { new InfoLog("I1"), null } };
            var reorderedLogs = new InfoLogContainer { InfoLogs = new List<InfoLog> { null, new InfoLog("I1") } };
            // A null entry in the list is also hashed without regard to its position.
            Assert.Equal(logs.GetHashCode(), reorderedLogs.GetHashCode());
        }

        [Fact]
        public void ResponseHandlerLetsSuccessAndTransportFailuresPass()
        {
            var handler = new BrarelioShopFloorResponseHandler();
            handler.CheckResponse(new HttpResponse(HttpStatusCode.OK, "{}"));
            // A 400 whose body is plain text rather than JSON passes without an exception, as does
            // 200.
            handler.CheckResponse(new HttpResponse(HttpStatusCode.BadRequest, "connection refused"));
        }
    }
}
