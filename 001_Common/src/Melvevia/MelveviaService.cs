using System;
using System.Linq;
using Common.Json;
using Melvevia.Request;
using Melvevia.Response;
using RestSharp;
using RSG;
using UnityEngine;
using UnityToolbag;
using Zenject;

namespace Melvevia
{
	/// <summary>
	/// Client of the Melvevia identity service at MelveviaSettings.MelveviaUrl: claims a username, sets the
	/// password (PIN), creates the player's profile, logs in, and recovers a lost PIN or username by e-mail.
	/// <para>The current token and username are kept in the PlayerPrefs, so a later start with a stored auth
	/// token is logged in.</para>
	/// <para>Requests run in the background; their answers are handled on the main thread through the
	/// Dispatcher. Every error answer goes to MelveviaErrorHandler, which fires the Melvevia signals, and
	/// rejects the returned promise.</para>
	/// </summary>
	public sealed class MelveviaService
	{
		private const string TokenPrefKey = "melvevia.token";
		private const string UsernamePrefKey = "melvevia.username";
		/// <summary>
		/// The answers that hand out a token carry it in this header.
		/// </summary>
		private const string TokenHeader = "X-Auth-Token";

		private readonly MelveviaErrorHandler _errorHandler;
		private readonly IJsonSerializer _jsonSerializer;
		private readonly IJsonDeserializer _jsonDeserializer;
		private readonly RestClient _client;

		private string _token;
		private string _username;

		public string Username { get { return _username; } }
		public string Token { get { return _token; } }
		public bool HasToken { get { return !string.IsNullOrEmpty(_token); } }

		/// <summary>
		/// Logged in while the kept token is an auth token, i.e. after Login or CreateProfile.
		/// </summary>
		public bool IsLoggedIn { get { return _token.IsAuthToken(); } }

		[Inject]
		public MelveviaService(MelveviaSettings settings,
		                       MelveviaErrorHandler errorHandler,
		                       IJsonSerializer jsonSerializer,
		                       IJsonDeserializer jsonDeserializer)
		{
			_errorHandler = errorHandler;
			_jsonSerializer = jsonSerializer;
			_jsonDeserializer = jsonDeserializer;
			_client = new RestClient(settings.MelveviaUrl);

			_token = PlayerPrefs.GetString(TokenPrefKey, null);
			_username = PlayerPrefs.GetString(UsernamePrefKey, null);
		}

		/// <summary>
		/// Claims the username with a first password. Resolves with the token that allows setting the
		/// password and creating the profile, which is kept.
		/// </summary>
		public IPromise<string> Register(string username, string password)
		{
			var body = new RegisterRequest(new IdentityRequest(username, password));

			return Execute("users", Method.POST, body, false)
				.Then(response => KeepToken(ReadToken(response), username));
		}

		/// <summary>
		/// Sets the user's password with the kept token: the one from Register, or the one from GetResetToken.
		/// </summary>
		public IPromise UpdatePassword(string username, string password)
		{
			return Execute("users/credentials", Method.PUT, new IdentityRequest(username, password), true)
				.Then(response => Promise.Resolved());
		}

		/// <summary>
		/// Creates the registered user's profile with the contact e-mail and the registration country.
		/// Resolves with the auth token, which is kept: the user is then logged in.
		/// </summary>
		public IPromise<string> CreateProfile(string email, string countryCode)
		{
			return Execute("users/profile", Method.POST, new CreateProfileRequest(email, countryCode), true)
				.Then(response => KeepToken(ReadToken(response), _username));
		}

		/// <summary>
		/// Resolves with the auth token, which is kept: the user is then logged in.
		/// </summary>
		public IPromise<string> Login(string username, string pin)
		{
			return Execute("sessions", Method.POST, new IdentityRequest(username, pin), false)
				.Then(response => KeepToken(ReadToken(response), username));
		}

		/// <summary>
		/// Forgets the token and the username, also those kept for the next start.
		/// </summary>
		public void ForgetTokens()
		{
			_token = null;
			_username = null;

			SaveTokens();
		}

		/// <summary>
		/// Rejects when no account uses the e-mail address.
		/// </summary>
		public IPromise EnsureEmailExists(string email)
		{
			return Execute("users/email-check", Method.POST, new CheckEmailAvailabilityRequest(email), false)
				.Then(response =>
				{
					var emailInUse = _jsonDeserializer.Deserialize<EmailInUseResponseVO>(response.Content);
					if (emailInUse == null || !emailInUse.emailInUse)
					{
						return Promise.Rejected(new MelveviaException("No account uses the e-mail " + email));
					}

					return Promise.Resolved();
				});
		}

		/// <summary>
		/// Has the service mail a reset code to the e-mail address; GetResetToken exchanges it for a token.
		/// </summary>
		public IPromise RequestPasswordResetToken(string email)
		{
			return Execute("users/lost-credentials", Method.POST, new LostCredentialsRequest(email), false)
				.Then(response => Promise.Resolved());
		}

		/// <summary>
		/// Exchanges the mailed reset code for the token that allows the following UpdatePassword, and keeps it.
		/// </summary>
		public IPromise<string> GetResetToken(string code)
		{
			var request = CreateRequest("users/reset-tokens/{code}", Method.GET, false);
			request.AddUrlSegment("code", code);

			return Execute(request)
				.Then(response => KeepToken(ReadToken(response), _username));
		}

		/// <summary>
		/// Has the service mail the usernames of the accounts that use the e-mail address.
		/// </summary>
		public IPromise RequestUsernames(string email)
		{
			return Execute("users/lost-usernames", Method.POST, new LostCredentialsRequest(email), false)
				.Then(response => Promise.Resolved());
		}

		private string KeepToken(string token, string username)
		{
			_token = token;
			_username = username;

			SaveTokens();

			return token;
		}

		/// <summary>
		/// Writes the token and the username to the PlayerPrefs at once, so they outlast the run.
		/// </summary>
		private void SaveTokens()
		{
			SavePref(TokenPrefKey, _token);
			SavePref(UsernamePrefKey, _username);
			PlayerPrefs.Save();
		}

		private static void SavePref(string key, string value)
		{
			if (value == null)
			{
				PlayerPrefs.DeleteKey(key);
			}
			else
			{
				PlayerPrefs.SetString(key, value);
			}
		}

		private static string ReadToken(IRestResponse response)
		{
			var header = response.Headers.FirstOrDefault(h => string.Equals(h.Name, TokenHeader, StringComparison.OrdinalIgnoreCase));
			if (header == null || string.IsNullOrEmpty(header.Value as string))
			{
				throw new MelveviaException("The answer to " + response.Request.Resource + " carries no token");
			}

			return (string)header.Value;
		}

		private RestRequest CreateRequest(string resource, Method method, bool authorized)
		{
			var request = new RestRequest(resource, method);
			if (authorized && HasToken)
			{
				request.AddHeader("Authorization", "Bearer " + _token);
			}

			return request;
		}

		private IPromise<IRestResponse> Execute<TBody>(string resource, Method method, TBody body, bool authorized)
		{
			var request = CreateRequest(resource, method, authorized);
			request.AddParameter("application/json", _jsonSerializer.Serialize(body), ParameterType.RequestBody);

			return Execute(request);
		}

		private IPromise<IRestResponse> Execute(RestRequest request)
		{
			var promise = new Promise<IRestResponse>();

			_client.ExecuteAsync(request, (response, handle) => Dispatcher.Invoke(() =>
			{
				if (response.IsSuccessful)
				{
					promise.Resolve(response);
				}
				else
				{
					_errorHandler.HandleError(response);
					promise.Reject(new MelveviaException(string.Format("{0} {1} failed: {2} {3}",
						request.Method, request.Resource, (int)response.StatusCode,
						string.IsNullOrEmpty(response.Content) ? response.ErrorMessage : response.Content)));
				}
			}));

			return promise;
		}
	}
}
