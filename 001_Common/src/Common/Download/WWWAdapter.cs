/*
 * Fetch starts a coroutine on the injected provider and returns its promise at once. The coroutine
 * waits for the WWW request and resolves with the bytes when the error text is empty. Otherwise it
 * fires the network error trigger when signalOnError asks for it, then rejects.
 */
using System;
using System.Collections;
using GalnoRex.Signals;
using RSG;
using UnityEngine;
using Zenject;

namespace Common.Download
{
	/// <summary>
	/// Downloads files with Unity's WWW on a coroutine. A failed download rejects, and fires
	/// NetworkErrorSignal when signalOnError is set.
	/// </summary>
	public sealed class WWWAdapter : IFileDownloader
	{
		private readonly ICoroutineProvider _coroutineProvider;
		private readonly NetworkErrorSignal.Trigger _networkErrorTrigger;

		[Inject]
		public WWWAdapter(ICoroutineProvider coroutineProvider, NetworkErrorSignal.Trigger networkErrorTrigger)
		{
			_coroutineProvider = coroutineProvider;
			_networkErrorTrigger = networkErrorTrigger;
		}

		public IPromise<DownloadResult> Fetch(string url, bool signalOnError = true)
		{
			var promise = new Promise<DownloadResult>();
			_coroutineProvider.StartCoroutine(Download(url, signalOnError, promise));
			return promise;
		}

		public IPromise<DownloadResult> Fetch(Uri url, bool signalOnError = true)
		{
			// The Uri overload passes its absolute string, so both overloads share one download
			// path.
			return Fetch(url.AbsoluteUri, signalOnError);
		}

		private IEnumerator Download(string url, bool signalOnError, Promise<DownloadResult> promise)
		{
			var www = new WWW(url);
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				promise.Resolve(new DownloadResult(www.bytes));
				yield break;
			}

			if (signalOnError)
			{
				// The trigger fires before Reject, so signal listeners learn of the failure before
				// the promise's reject handlers run.
				_networkErrorTrigger.Fire(www.error, string.Format("GET {0}: {1}", url, www.error), null);
			}
			promise.Reject(new Exception(string.Format("Download of {0} failed: {1}", url, www.error)));
		}
	}
}
