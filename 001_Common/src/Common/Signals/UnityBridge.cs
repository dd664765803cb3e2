/*
 * Turns Unity's application callbacks into injected signal triggers. It also exposes this
 * MonoBehaviour's coroutine methods through ICoroutineProvider, so non-MonoBehaviour code can run
 * coroutines on it.
 */
using UnityEngine;
using Zenject;
using Common.Signals;
using RSG;

namespace Common.Signals
{
	public class UnityBridge : MonoBehaviour, ICoroutineProvider
	{
		[Inject]
		private AppDidPauseSignal.Trigger _appDidPauseTrigger;
		[Inject]
		private AppDidResumeSignal.Trigger _appDidResumeTrigger;
		[Inject]
		private AppWillQuitSignal.Trigger _appWillQuitTrigger;

		private void OnApplicationQuit()
		{
			_appWillQuitTrigger.Fire();
		}
		
		/// <summary>
		/// Unity passes true when the app is paused and false when it resumes, so each call fires
		/// exactly one of the two triggers.
		/// </summary>
		private void OnApplicationPause(bool pause)
		{
			if(pause)
			{
				_appDidPauseTrigger.Fire();
			}
			else
			{
				_appDidResumeTrigger.Fire();
			}
		}
		
		Coroutine ICoroutineProvider.StartCoroutine(System.Collections.IEnumerator routine)
		{
			return base.StartCoroutine(routine);
		}

		void ICoroutineProvider.StopCoroutine(Coroutine routine) 
		{
			base.StopCoroutine(routine);
		}
	}
}
