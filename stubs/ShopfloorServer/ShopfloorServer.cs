// Stands in for the Shopfloor API server and its OAuth2 token service. It serves the routes of
// BrarelioAppShopfloorApiClient (camelCase JSON, 1-based paging, "field:asc|desc" sorting, ProblemJson
// errors) and POST sites/{siteId}/register (password and refresh_token grants) from a JSON data file;
// creates, updates and deletes change memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace ShopfloorServer
{
    /// <summary>
    /// Builds and starts the server. Start binds the given url (port 0 picks a free port) and returns
    /// the started app; app.Urls then holds the bound address, and StopAsync stops it.
    /// </summary>
    public static class ShopfloorServerHost
    {
        public static WebApplication Start(string dataFile, string url = "http://127.0.0.1:0")
        {
            WebApplication app = Build(dataFile, "--urls", url);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        /// <summary>
        /// Takes the usual host arguments (--urls); a null dataFile is read from --data, else the
        /// sample site beside the assembly.
        /// </summary>
        public static WebApplication Build(string dataFile, params string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            WebApplication app = builder.Build();
            var store = new Store(dataFile ?? builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "sample-site.json"));
            app.Run(store.HandleAsync);
            return app;
        }
    }

    internal sealed class Store
    {
        private static readonly string[] Collections = { "productionStates", "deviceStates", "downtimeReasons", "groups", "devices", "users" };
        private static readonly JsonSerializerOptions WriteOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly Comparer<JsonNode> NodeComparer = Comparer<JsonNode>.Create(CompareNodes);

        private readonly object _lock = new object();
        private readonly int _tokenLifetimeSeconds;
        private readonly List<Site> _sites = new List<Site>();
        private readonly Dictionary<string, Token> _tokens = new Dictionary<string, Token>();

        private sealed class Site
        {
            public string Id, InstallationName;
            public Dictionary<string, List<JsonObject>> Lists = new Dictionary<string, List<JsonObject>>();
            public Dictionary<string, JsonObject> Orders = new Dictionary<string, JsonObject>(), InfoLogs = new Dictionary<string, JsonObject>();
            public List<JsonObject> Notifications, SentNotifications = new List<JsonObject>();
            public JsonArray NotificationTypes;
            // sysInfo: until a heartbeat arrives, "received" is always now minus ReceivedAgeSeconds.
            public double ReceivedAgeSeconds, SentBeforeReceivedSeconds;
            public int QueueSize;
            public DateTimeOffset? Received;
            public string Sent;
        }

        private sealed record Token(string SiteId, DateTimeOffset Expires, bool IsRefresh);

        private sealed record Reply(int Status, JsonNode Body, string ContentType = "application/json; charset=utf-8");

        public Store(string dataFile)
        {
            var documentOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            JsonObject root = JsonNode.Parse(File.ReadAllText(dataFile), null, documentOptions).AsObject();
            _tokenLifetimeSeconds = (int?)root["tokenLifetimeSeconds"] ?? 3600;
            foreach (JsonNode site in root["sites"]?.AsArray() ?? new JsonArray())
            {
                _sites.Add(LoadSite(site.AsObject()));
            }
        }

        private static Site LoadSite(JsonObject o)
        {
            var site = new Site { Id = (string)o["id"], InstallationName = (string)o["installationName"] };
            foreach (string name in Collections)
            {
                site.Lists[name] = Objects(o[name]);
            }
            foreach (KeyValuePair<string, JsonNode> entry in o["orders"] as JsonObject ?? new JsonObject())
            {
                site.Orders[entry.Key] = entry.Value.DeepClone().AsObject();
            }
            foreach (KeyValuePair<string, JsonNode> entry in o["infoLogs"] as JsonObject ?? new JsonObject())
            {
                site.InfoLogs[entry.Key] = entry.Value.DeepClone().AsObject();
            }
            site.Notifications = Objects(o["notifications"]);
            site.NotificationTypes = o["customNotificationTypes"]?.DeepClone().AsArray() ?? new JsonArray();
            site.ReceivedAgeSeconds = (double?)o["sysInfo"]?["receivedAgeSeconds"] ?? 0;
            site.SentBeforeReceivedSeconds = (double?)o["sysInfo"]?["sentBeforeReceivedSeconds"] ?? 5;
            site.QueueSize = (int?)o["sysInfo"]?["queueSize"] ?? 0;
            return site;
        }

        private static List<JsonObject> Objects(JsonNode array) =>
            (array as JsonArray ?? new JsonArray()).Select(x => x.DeepClone().AsObject()).ToList();

        public async Task HandleAsync(HttpContext context)
        {
            HttpRequest request = context.Request;
            Reply reply = null;
            JsonNode body = null;
            IFormCollection form = null;
            if (request.HasFormContentType)
            {
                form = await request.ReadFormAsync();
            }
            else
            {
                string text = await new StreamReader(request.Body).ReadToEndAsync();
                try
                {
                    body = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
                }
                catch (JsonException e)
                {
                    reply = Problem(400, "The body is no valid JSON: " + e.Message);
                }
            }

            if (reply == null)
            {
                lock (_lock)
                {
                    try
                    {
                        reply = Handle(request, body, form);
                    }
                    catch (Exception e)
                    {
                        reply = Problem(500, e.Message);
                    }
                }
            }

            context.Response.StatusCode = reply.Status;
            context.Response.ContentType = reply.ContentType;
            if (reply.Status == 401)
            {
                context.Response.Headers.WWWAuthenticate = "Bearer";
            }
            await context.Response.WriteAsync(reply.Body.ToJsonString(WriteOptions));
        }

        private Reply Handle(HttpRequest request, JsonNode body, IFormCollection form)
        {
            // "/sites/s1/notifications/" gives sites, s1, notifications and an empty last segment.
            string[] segments = request.Path.Value.Split('/')[1..];
            string method = request.Method;
            IQueryCollection query = request.Query;
            if (segments[0] != "sites")
            {
                return Problem(404, $"No route '{request.Path}'");
            }
            if (segments.Length == 3 && segments[2] == "register" && method == "POST")
            {
                return Register(segments[1], body, form);
            }

            Token token = Authenticate(request);
            if (token == null)
            {
                return Problem(401, "A valid, unexpired bearer token is required");
            }

            if (segments.Length == 1)
            {
                return SitesRoute(method, query, body);
            }

            Site site = _sites.Find(x => x.Id == segments[1]);
            if (site == null)
            {
                return Problem(404, $"Site '{segments[1]}' not found");
            }
            if (token.SiteId != site.Id)
            {
                return Problem(401, "The bearer token was issued for another site");
            }
            if (segments.Length == 2)
            {
                return SiteRoute(site, method, body);
            }

            string[] rest = segments[2..];
            string id = rest.Length > 1 ? rest[1] : null;
            switch (rest[0])
            {
                case "devices" when rest.Length >= 3 && rest[2] == "order":
                    return OrderRoute(site, method, rest, body);
                case "devices" when rest.Length >= 3 && rest[2] == "infoLogs":
                    return InfoLogRoute(site, method, rest, query, body);
                case "sysInfo" when rest.Length == 1:
                    return SysInfoRoute(site, method, body);
                case "notifications":
                    return NotificationRoute(site, method, rest, query, body);
                case "notificationTypes":
                    return NotificationTypeRoute(site, method, rest, query, body);
                case string name when Collections.Contains(name) && rest.Length <= 2:
                    return CollectionRoute(site, name, id, method, query, body);
            }

            return Problem(404, $"No route '{method} {request.Path}'");
        }

        // ----- token service -----

        private Reply Register(string siteId, JsonNode body, IFormCollection form)
        {
            string Field(string name) => form != null ? (string)form[name] : body?[name]?.ToString();

            Site site = _sites.Find(x => x.Id == siteId);
            if (site == null)
            {
                return Problem(404, $"Site '{siteId}' not found");
            }

            switch (Field("grant_type"))
            {
                case "password":
                    if (!site.Lists["users"].Any(u => (string)u["name"] == Field("username") && (string)u["password"] == Field("password")))
                    {
                        return OAuthError("invalid_grant", "Wrong user name or password");
                    }
                    break;
                case "refresh_token":
                    string refreshToken = Field("refresh_token");
                    if (refreshToken == null || !_tokens.TryGetValue(refreshToken, out Token old) || !old.IsRefresh || old.SiteId != siteId || old.Expires <= DateTimeOffset.UtcNow)
                    {
                        return OAuthError("invalid_grant", "Unknown or expired refresh token");
                    }
                    _tokens.Remove(refreshToken);
                    break;
                default:
                    return new Reply(400, new JsonObject { ["error"] = "unsupported_grant_type", ["error_description"] = "Use grant_type password or refresh_token" });
            }

            string accessToken = NewToken(), newRefreshToken = NewToken();
            DateTimeOffset now = DateTimeOffset.UtcNow;
            _tokens[accessToken] = new Token(siteId, now.AddSeconds(_tokenLifetimeSeconds), false);
            _tokens[newRefreshToken] = new Token(siteId, now.AddSeconds(2.0 * _tokenLifetimeSeconds), true);
            return Ok(new JsonObject
            {
                ["token_type"] = "Bearer",
                ["access_token"] = accessToken,
                ["expires_in"] = _tokenLifetimeSeconds,
                ["refresh_token"] = newRefreshToken,
                ["scope"] = Field("scope") ?? ""
            });
        }

        private static string NewToken() => Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private Token Authenticate(HttpRequest request)
        {
            string[] parts = ((string)request.Headers.Authorization ?? "").Split(' ', 2, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            if (parts.Length == 2 && parts[0].Equals("Bearer", StringComparison.OrdinalIgnoreCase)
                && _tokens.TryGetValue(parts[1], out Token token) && !token.IsRefresh && token.Expires > DateTimeOffset.UtcNow)
            {
                return token;
            }
            return null;
        }

        // ----- sites -----

        private Reply SitesRoute(string method, IQueryCollection query, JsonNode body)
        {
            if (method == "GET")
            {
                return PageReply(_sites.Select(SiteJson), query, x => x);
            }
            if (method == "POST")
            {
                if (body is not JsonObject o)
                {
                    return BodyRequired();
                }
                var site = LoadSite(new JsonObject { ["id"] = NewId(_sites.Select(x => x.Id), (string)o["id"]), ["installationName"] = (string)o["installationName"] });
                _sites.Add(site);
                return Ok(SiteJson(site));
            }
            return Problem(404, $"No route '{method} sites'");
        }

        private Reply SiteRoute(Site site, string method, JsonNode body)
        {
            switch (method)
            {
                case "GET":
                    return Ok(SiteJson(site));
                case "PUT":
                    if (body is not JsonObject o)
                    {
                        return BodyRequired();
                    }
                    site.InstallationName = (string)o["installationName"];
                    return Ok(SiteJson(site));
                case "DELETE":
                    _sites.Remove(site);
                    return Ok(SiteJson(site));
            }
            return Problem(404, $"No route '{method} sites/{site.Id}'");
        }

        /// <summary>The site's device ids are those of its devices.</summary>
        private static JsonObject SiteJson(Site site) => new JsonObject
        {
            ["id"] = site.Id,
            ["installationName"] = site.InstallationName,
            ["deviceIds"] = new JsonArray(site.Lists["devices"].Select(d => (JsonNode)(string)d["id"]).ToArray())
        };

        // ----- production states, device states, downtime reasons, groups, devices, users -----

        private Reply CollectionRoute(Site site, string name, string id, string method, IQueryCollection query, JsonNode body)
        {
            List<JsonObject> list = site.Lists[name];
            if (id == null)
            {
                if (method == "GET")
                {
                    return PageReply(name == "devices" ? FilterDevices(site, query) : list, query, x => Output(site, name, x));
                }
                if (method == "POST")
                {
                    if (body is not JsonObject created)
                    {
                        return BodyRequired();
                    }
                    created["id"] = NewId(list.Select(x => (string)x["id"]), (string)created["id"]);
                    list.Add(created);
                    return Ok(Output(site, name, created));
                }
                return Problem(404, $"No route '{method} {name}'");
            }

            JsonObject item = list.Find(x => (string)x["id"] == id);
            if (item == null)
            {
                return Problem(404, $"{name} item '{id}' not found");
            }
            switch (method)
            {
                case "GET":
                    return Ok(Output(site, name, item));
                case "PUT":
                    if (body is not JsonObject updated)
                    {
                        return BodyRequired();
                    }
                    updated["id"] = id;
                    list[list.IndexOf(item)] = updated;
                    return Ok(Output(site, name, updated));
                case "DELETE":
                    JsonObject deleted = Output(site, name, item);
                    list.Remove(item);
                    if (name == "devices")
                    {
                        foreach (JsonObject group in site.Lists["groups"])
                        {
                            (group["deviceIds"] as JsonArray)?.RemoveAll(x => (string)x == id);
                        }
                        site.Orders.Remove(id);
                        site.InfoLogs.Remove(id);
                    }
                    return Ok(deleted);
            }
            return Problem(404, $"No route '{method} {name}/{id}'");
        }

        /// <summary>Empty parameters mean no filter; the filter is a case-insensitive part of the name.</summary>
        private static IEnumerable<JsonObject> FilterDevices(Site site, IQueryCollection query)
        {
            IEnumerable<JsonObject> devices = site.Lists["devices"];
            string groupId = query["groupId"], filter = query["filter"], productionStateId = query["productionStateId"];
            if (!string.IsNullOrEmpty(groupId))
            {
                JsonObject group = site.Lists["groups"].Find(x => (string)x["id"] == groupId);
                var ids = (group?["deviceIds"] as JsonArray ?? new JsonArray()).Select(x => (string)x).ToHashSet();
                devices = devices.Where(d => ids.Contains((string)d["id"]));
            }
            if (!string.IsNullOrEmpty(filter))
            {
                devices = devices.Where(d => ((string)d["name"] ?? "").Contains(filter, StringComparison.OrdinalIgnoreCase));
            }
            if (!string.IsNullOrEmpty(productionStateId))
            {
                devices = devices.Where(d => (string)d["productionStateId"] == productionStateId);
            }
            return devices;
        }

        /// <summary>
        /// A copy to send. A device without "groups" gets the groups that list it, and one without
        /// "infoLogs" the number of its info logs per info type.
        /// </summary>
        private static JsonObject Output(Site site, string name, JsonObject item)
        {
            JsonObject copy = item.DeepClone().AsObject();
            if (name == "devices")
            {
                string id = (string)copy["id"];
                if (copy["groups"] == null)
                {
                    var groups = new JsonObject();
                    foreach (JsonObject group in site.Lists["groups"].Where(g => (g["deviceIds"] as JsonArray)?.Any(x => (string)x == id) == true))
                    {
                        groups[(string)group["id"]] = (string)group["name"];
                    }
                    copy["groups"] = groups;
                }
                if (copy["infoLogs"] == null)
                {
                    var counts = new JsonObject();
                    IEnumerable<JsonNode> logs = site.InfoLogs.TryGetValue(id, out JsonObject container) ? container["infoLogs"] as JsonArray ?? new JsonArray() : new JsonArray();
                    foreach (IGrouping<string, JsonNode> type in logs.GroupBy(x => (string)x["infoType"] ?? ""))
                    {
                        counts[type.Key] = type.Count();
                    }
                    copy["infoLogs"] = counts;
                }
            }
            return copy;
        }

        // ----- device orders and info logs -----

        private Reply OrderRoute(Site site, string method, string[] rest, JsonNode body)
        {
            string deviceId = rest[1];
            site.Orders.TryGetValue(deviceId, out JsonObject container);
            if (rest.Length == 3 && method == "GET")
            {
                // Always answered: a device without orders has an empty order list.
                return Ok(container?.DeepClone() ?? new JsonObject { ["timestamp"] = Now(), ["qualityRate"] = 0, ["orders"] = new JsonArray() });
            }
            if (!site.Lists["devices"].Any(x => (string)x["id"] == deviceId))
            {
                return Problem(404, $"Device '{deviceId}' not found");
            }
            if (rest.Length == 3 && method == "PUT")
            {
                if (body is not JsonObject updated)
                {
                    return BodyRequired();
                }
                site.Orders[deviceId] = updated;
                return Ok(updated.DeepClone());
            }
            if (rest.Length == 4 && method == "GET")
            {
                JsonNode order = (container?["orders"] as JsonArray)?.FirstOrDefault(x => (string)x["id"] == rest[3]);
                return order != null ? Ok(order.DeepClone()) : Problem(404, $"Order '{rest[3]}' of device '{deviceId}' not found");
            }
            return Problem(404, $"No route '{method} devices/{deviceId}/order'");
        }

        private Reply InfoLogRoute(Site site, string method, string[] rest, IQueryCollection query, JsonNode body)
        {
            string deviceId = rest[1];
            if (!site.Lists["devices"].Any(x => (string)x["id"] == deviceId))
            {
                return Problem(404, $"Device '{deviceId}' not found");
            }
            site.InfoLogs.TryGetValue(deviceId, out JsonObject container);
            IEnumerable<JsonObject> logs = (container?["infoLogs"] as JsonArray ?? new JsonArray()).Select(x => x.AsObject());
            if (rest.Length == 3 && method == "GET")
            {
                if (!Slice(logs, query, out List<JsonObject> items, out _, out _, out _))
                {
                    return Problem(400, "page and size must be integers");
                }
                return Ok(new JsonObject
                {
                    ["timestamp"] = container?["timestamp"]?.DeepClone() ?? Now(),
                    ["infoLogs"] = new JsonArray(items.Select(x => (JsonNode)x.DeepClone()).ToArray())
                });
            }
            if (rest.Length == 3 && method == "PUT")
            {
                if (body is not JsonObject updated)
                {
                    return BodyRequired();
                }
                site.InfoLogs[deviceId] = updated;
                return Ok(updated.DeepClone());
            }
            if (rest.Length == 4 && method == "GET")
            {
                JsonObject log = logs.FirstOrDefault(x => (string)x["id"] == rest[3]);
                return log != null ? Ok(log.DeepClone()) : Problem(404, $"Info log '{rest[3]}' of device '{deviceId}' not found");
            }
            return Problem(404, $"No route '{method} devices/{deviceId}/infoLogs'");
        }

        // ----- system information -----

        private Reply SysInfoRoute(Site site, string method, JsonNode body)
        {
            if (method == "PUT")
            {
                if (body is not JsonObject heartbeat)
                {
                    return BodyRequired();
                }
                site.Received = DateTimeOffset.UtcNow;
                site.Sent = heartbeat["timestamp"]?.ToString() ?? Now();
                site.QueueSize = (int?)heartbeat["queueSize"] ?? 0;
            }
            else if (method != "GET")
            {
                return Problem(404, $"No route '{method} sysInfo'");
            }
            DateTimeOffset received = site.Received ?? DateTimeOffset.UtcNow.AddSeconds(-site.ReceivedAgeSeconds);
            return Ok(new JsonObject
            {
                ["timestamp"] = site.Sent ?? received.AddSeconds(-site.SentBeforeReceivedSeconds).ToString("o"),
                ["queueSize"] = site.QueueSize,
                ["receivedTimestamp"] = received.ToString("o")
            });
        }

        // ----- push notification registrations and custom notification types -----

        /// <summary>
        /// POST sites/{s}/notifications?handle=H answers the id of the registration holding that handle,
        /// created if there is none; GET lists them; GET, PUT (upsert) and DELETE address one by id. An
        /// empty id ("notifications/") is the registration without id of the body's handle; DELETE of it
        /// removes every such one.
        /// </summary>
        private Reply NotificationRoute(Site site, string method, string[] rest, IQueryCollection query, JsonNode body)
        {
            List<JsonObject> registrations = site.Notifications;
            string id = rest.Length > 1 ? rest[1] : "";
            if (rest.Length > 2)
            {
                return Problem(404, $"No route '{method} notifications/{string.Join('/', rest[1..])}'");
            }
            if (rest.Length == 1 && method == "POST")
            {
                string handle = query["handle"];
                JsonObject created = registrations.Find(x => !string.IsNullOrEmpty(handle) && (string)x["handle"] == handle && !string.IsNullOrEmpty((string)x["id"]));
                if (created == null)
                {
                    created = Normalize(new JsonObject { ["id"] = NewId(registrations.Select(x => (string)x["id"]), null), ["handle"] = handle });
                    registrations.Add(created);
                }
                return Ok(new JsonObject { ["notificationId"] = (string)created["id"] });
            }
            if (rest.Length == 1 && method == "GET")
            {
                return Ok(new JsonArray(registrations.Select(x => (JsonNode)x.DeepClone()).ToArray()));
            }
            switch (method)
            {
                case "GET":
                    JsonObject found = registrations.Find(x => ((string)x["id"] ?? "") == id);
                    return found != null ? Ok(found.DeepClone()) : Problem(404, $"Notification '{id}' not found");
                case "PUT":
                    if (body is not JsonObject updated)
                    {
                        return BodyRequired();
                    }
                    Normalize(updated)["id"] = id;
                    int index = registrations.FindIndex(x => ((string)x["id"] ?? "") == id && (id != "" || (string)x["handle"] == (string)updated["handle"]));
                    if (index >= 0)
                    {
                        registrations[index] = updated;
                    }
                    else
                    {
                        registrations.Add(updated);
                    }
                    return Ok(updated.DeepClone());
                case "DELETE":
                    if (id == "")
                    {
                        registrations.RemoveAll(x => string.IsNullOrEmpty((string)x["id"]));
                        return Ok(new JsonObject());
                    }
                    JsonObject deleted = registrations.Find(x => (string)x["id"] == id);
                    if (deleted == null)
                    {
                        return Problem(404, $"Notification '{id}' not found");
                    }
                    registrations.Remove(deleted);
                    return Ok(deleted);
            }
            return Problem(404, $"No route '{method} notifications/{id}'");
        }

        /// <summary>Lists are never null in a stored registration, so the client can walk them.</summary>
        private static JsonObject Normalize(JsonObject registration)
        {
            registration["platform"] ??= "Fcm";
            foreach (string list in new[] { "types", "devices", "infoLogTypes", "customNotificationTypes" })
            {
                registration[list] ??= new JsonArray();
            }
            return registration;
        }

        private Reply NotificationTypeRoute(Site site, string method, string[] rest, IQueryCollection query, JsonNode body)
        {
            if (rest.Length == 1 && method == "GET")
            {
                // The text of the language asked for, else of its neutral language, else English, else the key.
                string language = query["languageCode"];
                string[] languages = { language, language?.Split('-', '_')[0], "en" };
                return Ok(new JsonArray(site.NotificationTypes.Select(type =>
                {
                    string key = (string)type["key"];
                    JsonObject texts = type["localizedValues"] as JsonObject;
                    string text = languages.Where(x => !string.IsNullOrEmpty(x)).Select(x => (string)texts?[x]).FirstOrDefault(x => x != null);
                    return (JsonNode)new JsonObject { ["key"] = key, ["localizedValue"] = text ?? key };
                }).ToArray()));
            }
            if (rest.Length == 1 && method == "PUT")
            {
                if (body is not JsonArray types)
                {
                    return Problem(400, "A JSON array of notification types is required");
                }
                site.NotificationTypes = types;
                return Ok(types.DeepClone());
            }
            if (rest.Length == 3 && rest[2] == "notifications" && method == "POST")
            {
                if (!site.NotificationTypes.Any(x => (string)x["key"] == rest[1]))
                {
                    return Problem(404, $"Notification type '{rest[1]}' not found");
                }
                if (body is not JsonObject notification)
                {
                    return BodyRequired();
                }
                var payload = new JsonObject { ["key"] = rest[1], ["notification"] = notification };
                site.SentNotifications.Add(payload);
                return Ok(payload.DeepClone());
            }
            return Problem(404, $"No route '{method} notificationTypes/{string.Join('/', rest[1..])}'");
        }

        // ----- paging, sorting, replies -----

        private static Reply PageReply(IEnumerable<JsonObject> source, IQueryCollection query, Func<JsonObject, JsonObject> output)
        {
            if (!Slice(source, query, out List<JsonObject> items, out int page, out int size, out int count))
            {
                return Problem(400, "page and size must be integers");
            }
            return Ok(new JsonObject
            {
                ["page"] = page,
                ["size"] = size,
                ["count"] = count,
                ["content"] = new JsonArray(items.Select(x => (JsonNode)output(x)).ToArray())
            });
        }

        /// <summary>
        /// Sorts by "sort" and cuts out the 1-based page. A missing page is 1; a missing or
        /// non-positive size takes all (echoed as at least 1, so the client sees the last page).
        /// Count is the number of all matching items.
        /// </summary>
        private static bool Slice(IEnumerable<JsonObject> source, IQueryCollection query, out List<JsonObject> items, out int page, out int size, out int count)
        {
            items = null;
            count = size = 0;
            if (!QueryInt(query, "page", out page) || !QueryInt(query, "size", out size))
            {
                return false;
            }
            List<JsonObject> all = Sort(source, query["sort"]).ToList();
            count = all.Count;
            page = Math.Max(page, 1);
            if (size <= 0)
            {
                size = Math.Max(count, 1);
            }
            items = all.Skip((int)Math.Min(int.MaxValue, (long)(page - 1) * size)).Take(size).ToList();
            return true;
        }

        private static bool QueryInt(IQueryCollection query, string name, out int value)
        {
            value = 0;
            string text = query[name];
            return string.IsNullOrEmpty(text) || int.TryParse(text, out value);
        }

        /// <summary>
        /// "name:asc,oee:desc": camelCase fields, ":asc" when no direction is given, missing fields
        /// compare equal; ties keep the id order.
        /// </summary>
        private static IEnumerable<JsonObject> Sort(IEnumerable<JsonObject> items, string sort)
        {
            IOrderedEnumerable<JsonObject> ordered = null;
            foreach (string part in (sort ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                bool descending = part.EndsWith(":desc", StringComparison.OrdinalIgnoreCase);
                string field = descending ? part[..^5] : part.EndsWith(":asc", StringComparison.OrdinalIgnoreCase) ? part[..^4] : part;
                Func<JsonObject, JsonNode> key = x => x[field];
                ordered = ordered == null
                    ? (descending ? items.OrderByDescending(key, NodeComparer) : items.OrderBy(key, NodeComparer))
                    : (descending ? ordered.ThenByDescending(key, NodeComparer) : ordered.ThenBy(key, NodeComparer));
            }
            return ordered?.ThenBy(x => (string)x["id"], StringComparer.Ordinal) ?? items;
        }

        /// <summary>Nulls first, numbers by value, everything else as case-insensitive text.</summary>
        private static int CompareNodes(JsonNode a, JsonNode b)
        {
            if (a == null || b == null)
            {
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            }
            if (a.GetValueKind() == JsonValueKind.Number && b.GetValueKind() == JsonValueKind.Number)
            {
                return double.Parse(a.ToJsonString(), System.Globalization.CultureInfo.InvariantCulture)
                    .CompareTo(double.Parse(b.ToJsonString(), System.Globalization.CultureInfo.InvariantCulture));
            }
            return string.Compare(Text(a), Text(b), StringComparison.OrdinalIgnoreCase);
        }

        private static string Text(JsonNode node) => node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();

        /// <summary>The wanted id when it is given and free, else a new one.</summary>
        private static string NewId(IEnumerable<string> taken, string wanted) =>
            !string.IsNullOrEmpty(wanted) && !taken.Contains(wanted) ? wanted : Guid.NewGuid().ToString("N")[..12];

        private static string Now() => DateTimeOffset.UtcNow.ToString("o");

        private static Reply Ok(JsonNode body) => new Reply(200, body);

        private static Reply BodyRequired() => Problem(400, "A JSON object body is required");

        private static Reply OAuthError(string error, string description) =>
            new Reply(401, new JsonObject { ["error"] = error, ["error_description"] = description });

        /// <summary>The ProblemJson body: type from the error code, title, detail, status and an incident number.</summary>
        private static Reply Problem(int status, string detail)
        {
            (string code, string title) = status switch
            {
                400 => ("API/BAD_REQUEST", "Bad request"),
                401 => ("API/UNAUTHORIZED", "Unauthorized"),
                404 => ("API/NOT_FOUND", "Resource not found"),
                _ => ("API/SERVER_ERROR", "Internal server error")
            };
            const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            string incident = string.Join("-", new[] { 4, 6, 6, 4 }.Select(n => new string(Enumerable.Range(0, n).Select(_ => letters[RandomNumberGenerator.GetInt32(letters.Length)]).ToArray())));
            return new Reply(status, new JsonObject
            {
                ["type"] = "https://api.example/error-codes/" + code,
                ["title"] = title,
                ["detail"] = detail,
                ["status"] = status,
                ["incident"] = incident
            }, "application/problem+json; charset=utf-8");
        }
    }
}
