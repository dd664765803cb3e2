// Stand-in for the game backend ("GalnoRex"), which cannot be had here: an HTTP server on 127.0.0.1 answering the
// requests of the game's BackendService from the players, tokens and content it keeps in memory. Errors go out in
// the backend's ErrorResponseVO form ({"code","message","stack_trace"}), events in the EventsResponseVO form
// ({"events":[{"name","data":"<JSON text>"}]}). The content files are the data files of Content/ beside this file
// (embedded in the assembly), replaceable with SetContent.
//
// Requests, relative to the base URL (the API takes form or query parameters, a session token comes back as
// "Authorization: Bearer <token>", and the player's country as the X-Country-Code header):
//   GET  (the base URL itself)              {"status":"ok"}: the backend answers
//   GET  config                             the remote config: app_version, countries/configs (audio recognition
//                                           access by country, "fallback" for the rest), languages, and the urls
//                                           base_url_api = <base>api/, base_url_uploads = <base>uploads/
//   GET  uploads/content-api/<name>         a content file, e.g. "sword", "sword_es", "episode", "reward_collection";
//                                           its image fields ("image", "..._image") go out as addresses under uploads/;
//                                           a language's file with no translation held, e.g. "episode_es", is the default one
//   GET  uploads/content-api/<name>_sync    {"last_updated": <the file's version, unix seconds fixed by its content>}
//   GET  uploads/<path>.png|.jpg            a blank 1x1 image (the art is not here)
//                                           (uploads/ answers 503 while ContentReachable is false, a file in BrokenOff too)
//   GET  api/country?device_country=XX      {"country_code"}: the country of a device region
//   POST api/auth/anonymous      uuid=      {"token","events"}; a new player gets the start credits (a credits event)
//   POST api/auth/melvevia       melvevia_token=<uuid>|telmerixs.authn|...   the same for an identity service user
//   GET  api/me                             {"id","name","state":{"xp","credits","swords":{"<id>":xp},"unlocked_items"}}
//   POST api/commands/sword-external-unlock?swordId=N   unlocks the sword (XP 1): a swordUnlock event
//   POST api/commands/episode-identify?episodeId=N      the episode's reward, once per its cool_down seconds:
//                                           swordUnlock (the XP gained), rewardCollection (its reward_collection_id
//                                           at reward_collection_level), contentItemUnlock and credits events
// Error codes: error.auth_token_not_found / error.auth_token_invalid / error.melvevia_general (401),
// error.parameter_missing (400), error.sword_not_found / error.episode_not_found / error.command_not_found (404),
// error.sword_already_unlocked (409), error.content_item_cool_down (429, message: the seconds left).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
	public sealed class BackendServer : LoopbackServer
	{
		private const string FallbackCountry = "fallback";
		private const string ContentResourcePrefix = "Servers.Backend.Content.";
		private static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		private readonly object _lock = new object();
		private readonly Dictionary<Guid, BackendPlayer> _players = new Dictionary<Guid, BackendPlayer>();
		private readonly Dictionary<string, Guid> _tokens = new Dictionary<string, Guid>(StringComparer.Ordinal);
		private readonly Dictionary<string, JObject> _countryConfigs = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, string> _deviceCountries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, string> _content = new Dictionary<string, string>(StringComparer.Ordinal);
		private readonly Dictionary<string, long> _contentUpdated = new Dictionary<string, long>(StringComparer.Ordinal);
		private readonly List<string> _requests = new List<string>();
		private uint _lastPlayerId;

		public BackendServer()
		{
			SetCountryConfig(FallbackCountry, "127.0.0.1", "fallback-access-key", "fallback-access-secret");
			var assembly = typeof(BackendServer).Assembly;
			foreach (var resource in assembly.GetManifestResourceNames().Where(r => r.StartsWith(ContentResourcePrefix)))
			{
				using (var reader = new StreamReader(assembly.GetManifestResourceStream(resource), Encoding.UTF8))
					SetContent(Path.GetFileNameWithoutExtension(resource.Substring(ContentResourcePrefix.Length)), reader.ReadToEnd());
			}
		}

		/// <summary>The app version the config demands.</summary>
		public string AppVersion { get; set; } = "1.0.0";

		/// <summary>The country of a device that sends no region.</summary>
		public string DefaultCountryCode { get; set; } = "US";

		/// <summary>False: the content host (uploads/) cannot be reached, while the API still answers.</summary>
		public bool ContentReachable { get; set; } = true;

		/// <summary>Content files, e.g. "sword", whose download breaks off (503) while their sync times still answer.</summary>
		public HashSet<string> BrokenOff { get; } = new HashSet<string>();

		/// <summary>The credits a new player starts with.</summary>
		public int StartCredits { get; set; } = 100;

		/// <summary>The requests answered so far, oldest first, as "METHOD /path?query".</summary>
		public IReadOnlyList<string> Requests
		{
			get { lock (_lock) return _requests.ToList(); }
		}

		/// <summary>A copy of the players as they are now.</summary>
		public IReadOnlyList<BackendPlayer> Players
		{
			get { lock (_lock) return _players.Values.Select(p => p.Copy()).ToList(); }
		}

		/// <summary>A copy of the player of the uuid, or null.</summary>
		public BackendPlayer GetPlayer(Guid uuid)
		{
			lock (_lock) return _players.TryGetValue(uuid, out var player) ? player.Copy() : null;
		}

		/// <summary>Gives the player of the uuid the sword with that XP (0: takes it away); makes the player if new.</summary>
		public void SetSwordXp(Guid uuid, uint swordId, int xp)
		{
			lock (_lock)
			{
				var player = PlayerOf(uuid, out _);
				if (xp > 0) player.Swords[swordId] = xp;
				else player.Swords.Remove(swordId);
			}
		}

		/// <summary>The audio recognition access of a country ("fallback": of every other country).</summary>
		public void SetCountryConfig(string countryCode, string host, string accessKey, string accessSecret)
		{
			lock (_lock)
				_countryConfigs[countryCode] = new JObject { ["host"] = host, ["access_key"] = accessKey, ["access_secret"] = accessSecret };
		}

		/// <summary>The country the backend places a device of that region in (by default the region itself).</summary>
		public void SetDeviceCountry(string deviceCountryCode, string countryCode)
		{
			lock (_lock) _deviceCountries[deviceCountryCode] = countryCode;
		}

		/// <summary>Replaces (or adds) a content file, e.g. "sword" or "sword_es"; its sync time is fixed by its content, so it
		/// changes only when the content does, in this run or the next.</summary>
		public void SetContent(string name, string json)
		{
			lock (_lock)
			{
				_content[name] = json;
				_contentUpdated[name] = 1600000000 + BitConverter.ToUInt32(SHA256.HashData(Encoding.UTF8.GetBytes(json)), 0) % 100000000;
			}
		}

		/// <summary>A content file as it was set, e.g. "episode"; null if there is none.</summary>
		public string GetContent(string name)
		{
			lock (_lock) return _content.GetValueOrDefault(name);
		}

		protected override void Answer(HttpListenerContext context, string body)
		{
			Reply reply;
			try
			{
				reply = Route(context.Request, body);
			}
			catch (Exception e)
			{
				reply = Error(500, "error.internal", e.Message);
			}
			if (reply.Bytes != null) Send(context.Response, reply.Status, "image/png", reply.Bytes);
			else Send(context.Response, reply.Status, "application/json", reply.Body);
		}

		private Reply Route(HttpListenerRequest request, string body)
		{
			var route = string.Join("/", Segments(request));
			var method = request.HttpMethod;
			var parameters = Parameters(request, body);

			lock (_lock)
			{
				_requests.Add(method + " " + request.Url.PathAndQuery);

				if (method == "GET" && route == "") return Reply.Json(200, new JObject { ["status"] = "ok" });
				if (method == "GET" && route == "config") return Config();
				if (method == "GET" && route.StartsWith("uploads/") && !ContentReachable) return Error(503, "error.http.service_unavailable", "The content host cannot be reached");
				if (method == "GET" && route.StartsWith("uploads/content-api/")) return Content(route.Substring("uploads/content-api/".Length));
				if (method == "GET" && route.StartsWith("uploads/") && (route.EndsWith(".png") || route.EndsWith(".jpg"))) return new Reply(200, BlankPng);
				if (method == "GET" && route == "api/country") return Country(parameters.GetValueOrDefault("device_country"));
				if (method == "POST" && route == "api/auth/anonymous") return AuthenticateAnonymous(parameters.GetValueOrDefault("uuid"));
				if (method == "POST" && route == "api/auth/melvevia") return AuthenticateFromMelvevia(parameters.GetValueOrDefault("melvevia_token"));

				if (route == "api/me" || route.StartsWith("api/commands/"))
				{
					var player = Authorized(request, out var refusal);
					if (player == null) return refusal;
					var country = request.Headers["X-Country-Code"];
					if (!string.IsNullOrEmpty(country)) player.Country = country;

					if (method == "GET" && route == "api/me") return Me(player);
					if (method == "POST") return Command(player, route.Substring("api/commands/".Length), parameters);
				}
				return Error(404, "error.http.not_found", "No " + method + " " + route);
			}
		}

		private Reply Config()
		{
			var configs = new JArray();
			var countries = new JObject();
			foreach (var entry in _countryConfigs)
			{
				countries[entry.Key] = configs.Count;
				configs.Add(entry.Value);
			}
			return Reply.Json(200, new JObject
			{
				["app_version"] = AppVersion,
				["countries"] = countries,
				["configs"] = configs,
				["default_app_language"] = new JObject { ["name"] = "English", ["code"] = "en" },
				["app_languages"] = new JArray(new JObject { ["name"] = "Español", ["code"] = "es" }),
				["url"] = new JObject { ["base_url_api"] = BaseUrl + "api/", ["base_url_uploads"] = BaseUrl + "uploads/" },
			});
		}

		private Reply Content(string name)
		{
			bool sync = name.EndsWith("_sync");
			if (sync) name = name.Substring(0, name.Length - "_sync".Length);
			// A language's file with no translation held, e.g. "episode_es", is the default one: the longest content type it starts with.
			if (!_content.ContainsKey(name)) name = _content.Keys.Where(k => name.StartsWith(k + "_")).OrderBy(k => k.Length).LastOrDefault() ?? name;
			if (sync && _contentUpdated.TryGetValue(name, out var updated)) return Reply.Json(200, new JObject { ["last_updated"] = updated });
			if (!sync && BrokenOff.Contains(name)) return Error(503, "error.http.service_unavailable", "The download of " + name + " broke off");
			if (!sync && _content.TryGetValue(name, out var json)) return new Reply(200, WithImageUrls(json));
			return Error(404, "error.http.not_found", "No content " + name);
		}

		/// <summary>The content with its image fields that name a file under uploads/ given as that file's address.</summary>
		private string WithImageUrls(string json)
		{
			var content = (JContainer)JToken.Parse(json);
			foreach (var field in content.Descendants().OfType<JProperty>().Where(f => f.Name == "image" || f.Name.EndsWith("_image")))
			{
				if (field.Value.Type == JTokenType.String && !Uri.IsWellFormedUriString((string)field.Value, UriKind.Absolute))
					field.Value = BaseUrl + "uploads/" + (string)field.Value;
			}
			return content.ToString(Formatting.None);
		}

		private Reply Country(string deviceCountry)
		{
			string country;
			if (string.IsNullOrEmpty(deviceCountry)) country = DefaultCountryCode;
			else if (!_deviceCountries.TryGetValue(deviceCountry, out country)) country = deviceCountry.ToUpperInvariant();
			return Reply.Json(200, new JObject { ["country_code"] = country });
		}

		private Reply AuthenticateAnonymous(string uuidText)
		{
			if (!Guid.TryParse(uuidText, out var uuid)) return Error(400, "error.parameter_missing", "uuid: a uuid is needed");
			return Authenticated(uuid);
		}

		/// <summary>The user's uuid is the text before the first '|' of an identity service auth token.</summary>
		private Reply AuthenticateFromMelvevia(string token)
		{
			if (string.IsNullOrEmpty(token) || !token.Contains("telmerixs.authn") || !Guid.TryParse(token.Split('|')[0], out var uuid))
				return Error(401, "error.melvevia_general", "Not an identity service auth token");
			return Authenticated(uuid);
		}

		private Reply Authenticated(Guid uuid)
		{
			var player = PlayerOf(uuid, out var isNew);
			var events = new JArray();
			if (isNew && StartCredits > 0)
			{
				player.Credits += StartCredits;
				events.Add(Event("credits", new JObject { ["amount"] = StartCredits }));
			}
			var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			_tokens[token] = uuid;
			return Reply.Json(200, new JObject { ["token"] = token, ["events"] = events });
		}

		private BackendPlayer Authorized(HttpListenerRequest request, out Reply refusal)
		{
			refusal = null;
			var header = request.Headers["Authorization"];
			if (header == null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
			{
				refusal = Error(401, "error.auth_token_not_found", "The request carries no session token");
				return null;
			}
			if (!_tokens.TryGetValue(header.Substring("Bearer ".Length).Trim(), out var uuid))
			{
				refusal = Error(401, "error.auth_token_invalid", "The session token is not known");
				return null;
			}
			return _players[uuid];
		}

		private static Reply Me(BackendPlayer player)
		{
			var swords = new JObject();
			foreach (var sword in player.Swords) swords[sword.Key.ToString()] = sword.Value;
			return Reply.Json(200, new JObject
			{
				["id"] = player.Id,
				["name"] = player.Name,
				["state"] = new JObject
				{
					["xp"] = player.Xp,
					["credits"] = player.Credits,
					["swords"] = swords,
					["unlocked_items"] = new JArray(player.UnlockedItems),
				},
			});
		}

		private Reply Command(BackendPlayer player, string command, Dictionary<string, string> parameters)
		{
			switch (command)
			{
				case "sword-external-unlock":
				{
					if (!uint.TryParse(parameters.GetValueOrDefault("swordId"), out var swordId)) return Error(400, "error.parameter_missing", "swordId is needed");
					if (Items("sword").All(s => (uint)s["id"] != swordId)) return Error(404, "error.sword_not_found", "No sword " + swordId);
					if (player.Swords.ContainsKey(swordId)) return Error(409, "error.sword_already_unlocked", "Sword " + swordId + " is unlocked already");
					return Events(GiveSwordXp(player, swordId, 1));
				}
				case "episode-identify":
				{
					if (!uint.TryParse(parameters.GetValueOrDefault("episodeId"), out var episodeId)) return Error(400, "error.parameter_missing", "episodeId is needed");
					var episode = Items("episode").FirstOrDefault(e => (uint)e["id"] == episodeId);
					if (episode == null) return Error(404, "error.episode_not_found", "No episode " + episodeId);

					var now = DateTime.UtcNow;
					var coolDown = TimeSpan.FromSeconds((int?)episode["cool_down"] ?? 0);
					if (player.LastRewarded.TryGetValue(episodeId, out var last) && now < last + coolDown)
						return Error(429, "error.content_item_cool_down", ((int)Math.Ceiling((last + coolDown - now).TotalSeconds)).ToString());
					player.LastRewarded[episodeId] = now;

					var events = new List<JObject>();
					if ((uint?)episode["sword_id"] is uint swordId && (int?)episode["xp"] is int xp && xp > 0) events.Add(GiveSwordXp(player, swordId, xp));
					if ((uint?)episode["reward_collection_id"] is uint collectionId)
						events.Add(Event("rewardCollection", new JObject { ["rewardCollectionId"] = collectionId, ["level"] = (int?)episode["reward_collection_level"] ?? 1, ["amount"] = 1 }));
					if ((uint?)episode["content_item_id"] is uint itemId)
					{
						if (!player.UnlockedItems.Contains(itemId)) player.UnlockedItems.Add(itemId);
						events.Add(Event("contentItemUnlock", new JObject { ["contentItemId"] = itemId, ["type"] = (string)episode["content_item_type"], ["amount"] = 1 }));
					}
					if ((int?)episode["credits"] is int credits && credits > 0)
					{
						player.Credits += credits;
						events.Add(Event("credits", new JObject { ["amount"] = credits }));
					}
					return Events(events.ToArray());
				}
				default:
					return Error(404, "error.command_not_found", "No command " + command);
			}
		}

		/// <summary>A swordUnlock event: the XP gained as amount, and the levels gained (level = log5(xp) + 1).</summary>
		private static JObject GiveSwordXp(BackendPlayer player, uint swordId, int xp)
		{
			player.Swords.TryGetValue(swordId, out var before);
			player.Swords[swordId] = before + xp;
			return Event("swordUnlock", new JObject { ["swordId"] = swordId, ["amount"] = xp, ["levelUp"] = Level(before + xp) - Level(before) });
		}

		private static int Level(int xp)
		{
			int level = 0;
			for (long threshold = 1; xp >= threshold; threshold *= 5) level++;
			return level;
		}

		private BackendPlayer PlayerOf(Guid uuid, out bool isNew)
		{
			isNew = !_players.TryGetValue(uuid, out var player);
			if (isNew) _players[uuid] = player = new BackendPlayer(uuid, ++_lastPlayerId);
			return player;
		}

		private IEnumerable<JObject> Items(string contentName)
		{
			return _content.TryGetValue(contentName, out var json) ? JArray.Parse(json).OfType<JObject>() : Enumerable.Empty<JObject>();
		}

		private static JObject Event(string name, JObject data)
		{
			return new JObject { ["name"] = name, ["data"] = data.ToString(Formatting.None) };
		}

		private static Reply Events(params JObject[] events)
		{
			return Reply.Json(200, new JObject { ["events"] = new JArray(events) });
		}

		/// <summary>The query parameters and, for a form body, its fields.</summary>
		private static Dictionary<string, string> Parameters(HttpListenerRequest request, string body)
		{
			var parameters = new Dictionary<string, string>(StringComparer.Ordinal);
			foreach (var key in request.QueryString.AllKeys.Where(k => k != null)) parameters[key] = request.QueryString[key];
			if ((request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
			{
				foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var parts = pair.Split(new[] { '=' }, 2);
					parameters[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : "";
				}
			}
			return parameters;
		}

		private static Reply Error(int status, string code, string message)
		{
			return Reply.Json(status, new JObject { ["code"] = code, ["message"] = message, ["stack_trace"] = null });
		}

		private sealed class Reply
		{
			public Reply(int status, string body)
			{
				Status = status;
				Body = body;
			}

			public Reply(int status, byte[] image)
			{
				Status = status;
				Bytes = image;
			}

			public int Status { get; }
			public string Body { get; }
			public byte[] Bytes { get; }

			public static Reply Json(int status, JObject body) { return new Reply(status, body.ToString(Formatting.None)); }
		}
	}
}
