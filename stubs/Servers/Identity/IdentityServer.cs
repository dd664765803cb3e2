// Stand-in for the Melvevia identity service, which cannot be had here: an HTTP server on 127.0.0.1 answering the
// calls of the game's MelveviaService from the accounts, tokens and reset codes it keeps in memory, with errors in
// the service's ErrorVO form ({"errors":[{"field","error","message"}]}). Mails it would send (reset codes, lists of
// usernames) are kept in Mails for the host's part to read. It also serves the legal pages (terms, privacy, FAQ)
// that the country settings assets point at.
//
// Calls, relative to the base URL (JSON bodies; a token goes out in the X-Auth-Token header of the answer and
// comes back as "Authorization: Bearer <token>"):
//   POST users                      {identityRequests:[{principal,credential,identityType:"_INTERNAL"}]}
//                                   claims the username; token "<uuid>|telmerixs.updatepassword|telmerixs.createprofile|…"
//   PUT  users/credentials          {principal,credential} sets the PIN; needs an update-password token of that user
//   POST users/profile              {attributes:{telmerixs:{contact_email,registration_country}}}; needs a
//                                   create-profile token; answers the auth token "<uuid>|telmerixs.authn|…"
//   POST sessions                   {principal,credential,identityType} logs in; answers the auth token
//   POST users/email-check          {emailAddress} answers {emailInUse}
//   POST users/lost-credentials     {emailAddress} mails a 7-character reset code
//   GET  users/reset-tokens/{code}  exchanges the code for a one-use token "<uuid>|telmerixs.updatepassword|…"
//   POST users/lost-usernames       {emailAddress} mails the usernames of that address
//   GET  legal/{country}/{terms|privacy|faq}.html
// Error codes: identity.already.in.use (409), validation.failed (400), user.credentials.invalid (401),
// user.not.authorized (401), identity.not.found (404).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servers
{
	public sealed class IdentityServer : LoopbackServer
	{
		private const string Namespace = "telmerixs";
		private const string AuthScope = Namespace + ".authn";
		private const string UpdatePasswordScope = Namespace + ".updatepassword";
		private const string CreateProfileScope = Namespace + ".createprofile";
		private const string CodeCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

		private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

		private readonly object _lock = new object();
		private readonly Dictionary<string, IdentityUser> _users = new Dictionary<string, IdentityUser>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, Grant> _tokens = new Dictionary<string, Grant>(StringComparer.Ordinal);
		private readonly Dictionary<string, string> _resetCodes = new Dictionary<string, string>(StringComparer.Ordinal);
		private readonly List<IdentityMail> _mails = new List<IdentityMail>();

		/// <summary>The mails sent so far, oldest first.</summary>
		public IReadOnlyList<IdentityMail> Mails
		{
			get { lock (_lock) return _mails.ToList(); }
		}

		/// <summary>A copy of the accounts as they are now.</summary>
		public IReadOnlyList<IdentityUser> Users
		{
			get { lock (_lock) return _users.Values.Select(u => u.Copy()).ToList(); }
		}

		/// <summary>Creates an account with a PIN and a profile (contact e-mail, country), as a finished registration
		/// would; it can log in at once.</summary>
		public IdentityUser CreateUser(string username, string pin, string email, string country = null)
		{
			lock (_lock)
			{
				if (_users.ContainsKey(username)) throw new ArgumentException("The username " + username + " is taken");
				var user = new IdentityUser(username, pin) { Email = email, Country = country, HasProfile = true };
				_users[username] = user;
				return user.Copy();
			}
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
				reply = Reply.Json(500, ErrorBody("internal.error", null, e.Message));
			}
			if (reply.Token != null) context.Response.AddHeader("X-Auth-Token", reply.Token);
			Send(context.Response, reply.Status, reply.ContentType, reply.Body);
		}

		private Reply Route(HttpListenerRequest request, string body)
		{
			var segments = Segments(request);
			var method = request.HttpMethod;
			var route = string.Join("/", segments);

			if (method == "GET" && segments.Length == 3 && segments[0] == "legal") return LegalPage(segments[1], segments[2]);
			if (method == "GET" && segments.Length == 3 && segments[0] == "users" && segments[1] == "reset-tokens")
				return ExchangeResetCode(segments[2]);

			JObject json = null;
			if (method == "POST" || method == "PUT")
			{
				try
				{
					json = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
				}
				catch (JsonException e)
				{
					return Error(400, "validation.failed", null, "The body is no JSON object: " + e.Message);
				}
			}

			var token = BearerToken(request);
			lock (_lock)
			{
				if (method == "POST" && route == "users") return Register(json);
				if (method == "PUT" && route == "users/credentials") return UpdatePassword(json, token);
				if (method == "POST" && route == "users/profile") return CreateProfile(json, token);
				if (method == "POST" && route == "sessions") return Login(json);
				if (method == "POST" && route == "users/email-check") return CheckEmail(json);
				if (method == "POST" && route == "users/lost-credentials") return SendResetCode(json);
				if (method == "POST" && route == "users/lost-usernames") return SendUsernames(json);
			}
			return Error(404, "resource.not.found", null, "No " + method + " " + route + " here");
		}

		private Reply Register(JObject json)
		{
			var identity = (json["identityRequests"] as JArray)?.OfType<JObject>()
				.FirstOrDefault(i => (string)i["identityType"] == "_INTERNAL");
			if (identity == null) return Error(400, "validation.failed", "identityRequests", "An _INTERNAL identity is required");
			var username = (string)identity["principal"];
			var password = (string)identity["credential"];
			if (string.IsNullOrWhiteSpace(username)) return Error(400, "validation.failed", "principal", "The username must not be empty");
			if (string.IsNullOrEmpty(password)) return Error(400, "validation.failed", "credential", "The password must not be empty");
			if (_users.ContainsKey(username)) return Error(409, "identity.already.in.use", "principal", "The username " + username + " is taken");

			var user = new IdentityUser(username, password);
			_users[username] = user;
			var token = Issue(new Grant(user.Uuid, null, UpdatePasswordScope, CreateProfileScope));
			return Reply.Json(201, UserBody(user), token);
		}

		private Reply UpdatePassword(JObject json, string token)
		{
			Grant grant;
			if (token == null || !_tokens.TryGetValue(token, out grant) || !grant.Scopes.Contains(UpdatePasswordScope))
				return Error(401, "user.not.authorized", null, "This token may not set a password");
			var username = (string)json["principal"];
			var password = (string)json["credential"];
			if (string.IsNullOrWhiteSpace(username)) return Error(400, "validation.failed", "principal", "The username must not be empty");
			if (string.IsNullOrEmpty(password)) return Error(400, "validation.failed", "credential", "The password must not be empty");
			IdentityUser user;
			if (!_users.TryGetValue(username, out user)) return Error(404, "identity.not.found", "principal", "No account is named " + username);
			var allowed = grant.UserUuid == user.Uuid
				|| (grant.Email != null && user.Email != null && string.Equals(grant.Email, user.Email, StringComparison.OrdinalIgnoreCase));
			if (!allowed) return Error(401, "user.not.authorized", null, "This token may not set the password of " + username);

			user.SetPin(password);
			if (grant.Email != null) _tokens.Remove(token); // a reset token serves once
			return Reply.Empty(204);
		}

		private Reply CreateProfile(JObject json, string token)
		{
			Grant grant;
			IdentityUser user;
			if (token == null || !_tokens.TryGetValue(token, out grant) || !grant.Scopes.Contains(CreateProfileScope)
				|| (user = _users.Values.FirstOrDefault(u => u.Uuid == grant.UserUuid)) == null)
				return Error(401, "user.not.authorized", null, "This token may not create a profile");
			var attributes = json.SelectToken("attributes.telmerixs") as JObject;
			var email = (string)attributes?["contact_email"];
			var country = (string)attributes?["registration_country"];
			if (email == null || !EmailPattern.IsMatch(email))
				return Error(400, "validation.failed", "attributes.telmerixs.contact_email", "The contact e-mail is not a valid address");

			user.Email = email;
			user.Country = country;
			user.HasProfile = true;
			_tokens.Remove(token); // registration is done
			return Reply.Json(201, UserBody(user), Issue(new Grant(user.Uuid, null, AuthScope)));
		}

		private Reply Login(JObject json)
		{
			var username = (string)json["principal"];
			var pin = (string)json["credential"];
			if (string.IsNullOrWhiteSpace(username)) return Error(400, "validation.failed", "principal", "The username must not be empty");
			if ((string)json["identityType"] != "_INTERNAL") return Error(400, "validation.failed", "identityType", "Only _INTERNAL identities log in here");
			IdentityUser user;
			if (!_users.TryGetValue(username, out user) || !user.CheckPin(pin))
				return Error(401, "user.credentials.invalid", "credential", "The username or the PIN is wrong");

			return Reply.Json(200, UserBody(user), Issue(new Grant(user.Uuid, null, AuthScope)));
		}

		private Reply CheckEmail(JObject json)
		{
			var email = (string)json["emailAddress"];
			if (string.IsNullOrWhiteSpace(email)) return Error(400, "validation.failed", "emailAddress", "The e-mail address must not be empty");
			return Reply.Json(200, new JObject { ["emailInUse"] = UsersOf(email).Any() }.ToString(Formatting.None));
		}

		private Reply SendResetCode(JObject json)
		{
			var email = (string)json["emailAddress"];
			if (string.IsNullOrWhiteSpace(email)) return Error(400, "validation.failed", "emailAddress", "The e-mail address must not be empty");
			if (!UsersOf(email).Any()) return Error(404, "identity.not.found", "emailAddress", "No account uses " + email);

			string code;
			do
			{
				code = new string(Enumerable.Range(0, 7).Select(i => CodeCharacters[RandomNumberGenerator.GetInt32(CodeCharacters.Length)]).ToArray());
			}
			while (_resetCodes.ContainsKey(code));
			_resetCodes[code] = email;
			_mails.Add(new IdentityMail(email, "Your reset code",
				"Enter this code in the game to choose a new PIN: " + code, code, null));
			return Reply.Empty(202);
		}

		private Reply ExchangeResetCode(string code)
		{
			lock (_lock)
			{
				string email;
				if (!_resetCodes.TryGetValue(code ?? "", out email))
					return Error(400, "validation.failed", "code", "The reset code is not valid");
				_resetCodes.Remove(code);
				return Reply.Empty(204, Issue(new Grant(null, email, UpdatePasswordScope)));
			}
		}

		private Reply SendUsernames(JObject json)
		{
			var email = (string)json["emailAddress"];
			if (string.IsNullOrWhiteSpace(email)) return Error(400, "validation.failed", "emailAddress", "The e-mail address must not be empty");
			var usernames = UsersOf(email).Select(u => u.Username).ToList();
			if (usernames.Count == 0) return Error(404, "identity.not.found", "emailAddress", "No account uses " + email);

			_mails.Add(new IdentityMail(email, "Your usernames",
				"These usernames use this e-mail address: " + string.Join(", ", usernames), null, usernames));
			return Reply.Empty(202);
		}

		private static Reply LegalPage(string country, string page)
		{
			string title;
			switch (page)
			{
				case "terms.html": title = "Terms of use"; break;
				case "privacy.html": title = "Privacy policy"; break;
				case "faq.html": title = "Frequently asked questions"; break;
				default: return Error(404, "resource.not.found", null, "No legal page " + page);
			}
			var where = country == "default" ? "every country" : WebUtility.HtmlEncode(country.ToUpperInvariant());
			var html = "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + title + "</title></head>\n<body><h1>"
				+ title + "</h1>\n<p>The " + title.ToLowerInvariant() + " of the game, as they apply in " + where + ".</p></body></html>\n";
			return new Reply(200, html, "text/html; charset=utf-8", null);
		}

		private IEnumerable<IdentityUser> UsersOf(string email)
		{
			return _users.Values.Where(u => u.Email != null && string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase))
				.OrderBy(u => u.Username, StringComparer.Ordinal);
		}

		private string Issue(Grant grant)
		{
			var secret = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			var token = (grant.UserUuid ?? Guid.NewGuid()) + "|" + string.Join("|", grant.Scopes) + "|" + secret;
			_tokens[token] = grant;
			return token;
		}

		private static string BearerToken(HttpListenerRequest request)
		{
			var header = request.Headers["Authorization"];
			if (header == null || !header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) return null;
			return header.Substring("Bearer ".Length).Trim();
		}

		private static string UserBody(IdentityUser user)
		{
			var profiles = new JObject();
			if (user.HasProfile)
			{
				var attributes = new JObject { ["contact_email"] = user.Email };
				if (user.Country != null) attributes["registration_country"] = user.Country;
				profiles[Namespace] = new JObject
				{
					["applicationType"] = Namespace,
					["attributes"] = attributes,
					["profileStatus"] = "ACTIVE",
				};
			}
			return new JObject { ["tid"] = user.Uuid.ToString(), ["userProfileResponses"] = profiles }.ToString(Formatting.None);
		}

		private static string ErrorBody(string code, string field, string message)
		{
			var error = new JObject { ["field"] = field, ["error"] = code, ["message"] = message };
			return new JObject { ["errors"] = new JArray(error) }.ToString(Formatting.None);
		}

		private static Reply Error(int status, string code, string field, string message)
		{
			return Reply.Json(status, ErrorBody(code, field, message));
		}

		/// <summary>What a token allows: for a user (by uuid), or for the accounts of a mail address (reset).</summary>
		private sealed class Grant
		{
			public Grant(Guid? userUuid, string email, params string[] scopes)
			{
				UserUuid = userUuid;
				Email = email;
				Scopes = scopes;
			}

			public Guid? UserUuid { get; }
			public string Email { get; }
			public string[] Scopes { get; }
		}

		private sealed class Reply
		{
			public Reply(int status, string body, string contentType, string token)
			{
				Status = status;
				Body = body;
				ContentType = contentType;
				Token = token;
			}

			public int Status { get; }
			public string Body { get; }
			public string ContentType { get; }
			public string Token { get; }

			public static Reply Json(int status, string body, string token = null) { return new Reply(status, body, "application/json", token); }
			public static Reply Empty(int status, string token = null) { return new Reply(status, null, null, token); }
		}
	}
}
