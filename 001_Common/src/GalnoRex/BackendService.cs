using System;
using Common.Json;
using GalnoRex.Response;
using GalnoRex.Signals;
using RestSharp;
using RSG;
using UnityEngine;
using UnityToolbag;
using Zenject;

namespace GalnoRex
{
	/// <summary>
	/// Client of the game backend. It reads the remote config from BackendSettings.BackendUrl and
	/// sends every other request to the config's API address: authentication, the player's country,
	/// the player ("me") and the Commands.
	/// <para>Requests run in the background; their answers are handled on the main thread through the
	/// Dispatcher. Events an answer carries go to BackendEventResponseHandler before the returned
	/// promise resolves. An error answer (ErrorResponseVO) goes to BackendErrorHandler, and a request
	/// that got no answer fires NetworkErrorSignal; both reject the returned promise.</para>
	/// <para>The session token is kept in memory with the Melvevia token it was got for, so a repeated
	/// authentication with that token needs no request until ForgetTokens.</para>
	/// </summary>
	public sealed class BackendService
	{
		private const string ConfigResource = "config";
		private const string AnonymousUuidPrefKey = "galnorex.anonymousUuid";
		private const string CountryCodeHeader = "X-Country-Code";

		private readonly BackendErrorHandler _errorHandler;
		private readonly BackendEventResponseHandler _eventResponseHandler;
		private readonly NetworkErrorSignal.Trigger _networkErrorTrigger;
		private readonly IJsonDeserializer _jsonDeserializer;
		private readonly RestClient _configClient;

		private IPromise<BackendConfig> _configPromise;
		private RestClient _apiClient;
		private string _token;
		private string _tokenMelveviaToken;
		private string _countryCode;

		[Inject]
		public BackendService(BackendSettings settings,
		                      BackendErrorHandler errorHandler,
		                      BackendEventResponseHandler eventResponseHandler,
		                      NetworkErrorSignal.Trigger networkErrorTrigger,
		                      IJsonDeserializer jsonDeserializer)
		{
			_errorHandler = errorHandler;
			_eventResponseHandler = eventResponseHandler;
			_networkErrorTrigger = networkErrorTrigger;
			_jsonDeserializer = jsonDeserializer;
			_configClient = new RestClient(settings.BackendUrl);
		}

		/// <summary>
		/// Loads the remote config, which every API request needs.
		/// </summary>
		public IPromise Initialize()
		{
			return GetBackendConfig().Then(config => Promise.Resolved());
		}

		/// <summary>
		/// The remote config, read once; after a failed read the next call reads it again.
		/// </summary>
		public IPromise<BackendConfig> GetBackendConfig()
		{
			if (_configPromise == null)
			{
				var promise = Execute(_configClient, new RestRequest(ConfigResource, Method.GET))
					.Then(response =>
					{
						var vo = _jsonDeserializer.Deserialize<BackendConfigVO>(response.Content);
						_apiClient = new RestClient(vo.url.base_url_api);
						return new BackendConfig(vo);
					});
				promise.Catch(ex => _configPromise = null);
				_configPromise = promise;
			}

			return _configPromise;
		}

		/// <summary>
		/// The audio recognition access for a country, or the config's fallback for an unknown one.
		/// </summary>
		public IPromise<BackendConfigVO.CountryConfig> GetCountryConfig(string countryCode)
		{
			return GetBackendConfig().Then(config => config.GetCountryConfig(countryCode));
		}

		/// <summary>
		/// Asks the backend which country the player is in; the device's region is its hint.
		/// </summary>
		public IPromise<string> GetCountryCode(string deviceCountryCode)
		{
			var request = new RestRequest("country", Method.GET);
			if (!string.IsNullOrEmpty(deviceCountryCode))
			{
				request.AddParameter("device_country", deviceCountryCode, ParameterType.QueryString);
			}

			return ExecuteApi(request)
				.Then(response => _jsonDeserializer.Deserialize<CountryCodeResponseVO>(response.Content).country_code);
		}

		/// <summary>
		/// The country sent with every later request.
		/// </summary>
		public void SetCountryCode(string countryCode)
		{
			_countryCode = countryCode;
		}

		/// <summary>
		/// This device's anonymous player id, made on first use and kept in the PlayerPrefs.
		/// </summary>
		public string GetAnonymousUuid()
		{
			var uuid = PlayerPrefs.GetString(AnonymousUuidPrefKey, null);
			if (string.IsNullOrEmpty(uuid))
			{
				uuid = Guid.NewGuid().ToString();
				PlayerPrefs.SetString(AnonymousUuidPrefKey, uuid);
				PlayerPrefs.Save();
			}

			return uuid;
		}

		/// <summary>
		/// Authenticates the anonymous player of the uuid; resolves with the session token, which is kept.
		/// </summary>
		public IPromise<string> AuthenticateAnonymous(string uuid)
		{
			var request = new RestRequest("auth/anonymous", Method.POST);
			request.AddParameter("uuid", uuid);

			return Authenticate(request, null);
		}

		/// <summary>
		/// Authenticates the player of a Melvevia auth token; resolves with the session token, which is
		/// kept. The token kept for the same Melvevia token is reused.
		/// </summary>
		public IPromise<string> AuthenticateFromMelvevia(string melveviaToken)
		{
			if (_token != null && _tokenMelveviaToken == melveviaToken)
			{
				return Promise<string>.Resolved(_token);
			}

			var request = new RestRequest("auth/melvevia", Method.POST);
			request.AddParameter("melvevia_token", melveviaToken);

			return Authenticate(request, melveviaToken);
		}

		/// <summary>
		/// Forgets the session token, so the next authentication asks the backend again.
		/// </summary>
		public void ForgetTokens()
		{
			_token = null;
			_tokenMelveviaToken = null;
		}

		/// <summary>
		/// The logged-in player with their game state.
		/// </summary>
		public IPromise<MeResponseVO> GetMe()
		{
			return ExecuteApi(new RestRequest("me", Method.GET))
				.Then(response => _jsonDeserializer.Deserialize<MeResponseVO>(response.Content));
		}

		/// <summary>
		/// Unlocks, for the player, a sword got outside the backend (in the game).
		/// </summary>
		public IPromise<EventsResponseVO> SwordExternalUnlock(uint swordId)
		{
			return ExecuteCommand(Commands.SwordExternalUnlock, ParamIds.Sword, swordId);
		}

		/// <summary>
		/// Reports an episode the player watched, for its reward.
		/// </summary>
		public IPromise<EventsResponseVO> EpisodeIdentify(uint episodeId)
		{
			return ExecuteCommand(Commands.EpisodeIdentify, ParamIds.Episode, episodeId);
		}

		private IPromise<string> Authenticate(RestRequest request, string melveviaToken)
		{
			return ExecuteApi(request)
				.Then(response =>
				{
					var auth = _jsonDeserializer.Deserialize<AuthResponseVO>(response.Content);
					_token = auth.token;
					_tokenMelveviaToken = melveviaToken;
					_eventResponseHandler.HandleEvents(auth.events);

					return auth.token;
				});
		}

		/// <summary>
		/// The id goes out as a query parameter whose value stays a boxed uint, as BackendErrorHandler
		/// reads it back from the request.
		/// </summary>
		private IPromise<EventsResponseVO> ExecuteCommand(string command, string paramId, uint id)
		{
			var request = new RestRequest("commands/" + command, Method.POST);
			request.AddParameter(paramId, id, ParameterType.QueryString);

			return ExecuteApi(request)
				.Then(response =>
				{
					var eventsResponse = _jsonDeserializer.Deserialize<EventsResponseVO>(response.Content);
					_eventResponseHandler.HandleResponse(eventsResponse);

					return eventsResponse;
				});
		}

		private IPromise<IRestResponse> ExecuteApi(RestRequest request)
		{
			return GetBackendConfig().Then(config => Execute(_apiClient, request));
		}

		private IPromise<IRestResponse> Execute(RestClient client, RestRequest request)
		{
			if (_token != null)
			{
				request.AddHeader("Authorization", "Bearer " + _token);
			}
			if (_countryCode != null)
			{
				request.AddHeader(CountryCodeHeader, _countryCode);
			}

			var promise = new Promise<IRestResponse>();
			client.ExecuteAsync(request, (response, handle) => Dispatcher.Invoke(() => HandleResponse(response, promise)));

			return promise;
		}

		private void HandleResponse(IRestResponse response, Promise<IRestResponse> promise)
		{
			if (response.ResponseStatus != ResponseStatus.Completed)
			{
				var message = response.ErrorMessage ?? response.ResponseStatus.ToString();
				_networkErrorTrigger.Fire(message, BackendUtils.ToFormattedError(response), response);
				promise.Reject(new GalnoRexException(message, response.ErrorException));
			}
			else if (!response.IsSuccessful)
			{
				var error = ReadError(response);
				_errorHandler.HandleError(error, response);
				promise.Reject(new GalnoRexException(string.Format("{0} {1} failed: {2} {3}",
					response.Request.Method, response.Request.Resource, error.code, error.message)));
			}
			else
			{
				promise.Resolve(response);
			}
		}

		/// <summary>
		/// The answer's ErrorResponseVO; an answer without one gets the code "error.http." and the
		/// status in snake case, e.g. "error.http.unauthorized".
		/// </summary>
		private ErrorResponseVO ReadError(IRestResponse response)
		{
			ErrorResponseVO error = null;
			try
			{
				error = _jsonDeserializer.Deserialize<ErrorResponseVO>(response.Content);
			}
			catch (Exception)
			{
				// Not an error body, e.g. a proxy's page.
			}

			if (error == null || string.IsNullOrEmpty(error.code))
			{
				error = new ErrorResponseVO
				{
					code = "error.http." + ToSnakeCase(response.StatusCode.ToString()),
					message = response.StatusDescription
				};
			}

			return error;
		}

		private static string ToSnakeCase(string name)
		{
			var builder = new System.Text.StringBuilder();
			foreach (var c in name)
			{
				if (char.IsUpper(c) && builder.Length > 0)
				{
					builder.Append('_');
				}
				builder.Append(char.ToLowerInvariant(c));
			}

			return builder.ToString();
		}
	}
}
