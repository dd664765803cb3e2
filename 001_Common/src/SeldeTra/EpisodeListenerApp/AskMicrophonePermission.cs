/*
 * Once the app signals it has initialized, opens the default microphone for a single frame and
 * closes it again; the captured clip is not kept.
 */
using System;
using System.Collections;
using Common;
using Common.Signals;
using UnityEngine;
using Zenject;

namespace SeldeTra.EpisodeListenerApp {
	public sealed class AskMicrophonePermission : IDisposable
	{
		private readonly AppDidInitializeSignal _appDidInitializeSignal;
		private readonly ICoroutineProvider _coroutineProvider;
		public AskMicrophonePermission(AppDidInitializeSignal appDidInitializeSignal, ICoroutineProvider coroutineProvider)
		{
			_appDidInitializeSignal = appDidInitializeSignal;
			// Subscribed in the constructor; Dispose must run to unsubscribe, or the signal keeps
			// a reference to this object.
			_appDidInitializeSignal.Event += AppDidInitialize;
			_coroutineProvider = coroutineProvider;
		}

		public void Dispose()
		{
			_appDidInitializeSignal.Event -= AppDidInitialize;
		}

		private void AppDidInitialize()
		{
			_coroutineProvider.StartCoroutine(MicrophoneRoutine());
		}

		private IEnumerator MicrophoneRoutine()
		{
			// Null selects the default device; the looping one-second clip at 44100 Hz is ended
			// after one frame.
			Microphone.Start(null, true, 1, 44100);
			yield return null;
			Microphone.End(null);
		}
	}
}
