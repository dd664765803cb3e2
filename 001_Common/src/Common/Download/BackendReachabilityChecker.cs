using GalnoRex;
using RestSharp;
using RSG;
using UnityEngine;
using UnityToolbag;
using Zenject;

namespace Common.Download
{
	/// <summary>
	/// Reachable means the game backend answers. A device that is offline is not reachable, without
	/// asking.
	/// </summary>
	public sealed class BackendReachabilityChecker : IInternetReachabilityChecker
	{
		private readonly RestClient _client;

		[Inject]
		public BackendReachabilityChecker(BackendSettings backendSettings)
		{
			_client = new RestClient(backendSettings.BackendUrl);
		}

		/// <summary>
		/// Any answer of the backend, whatever its status, resolves true; no answer resolves false.
		/// </summary>
		public IPromise<bool> CheckReachability()
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				return Promise<bool>.Resolved(false);
			}

			var promise = new Promise<bool>();
			_client.ExecuteAsync(new RestRequest(Method.GET), (response, handle) =>
				Dispatcher.Invoke(() => promise.Resolve(response.ResponseStatus == ResponseStatus.Completed)));

			return promise;
		}
	}
}
