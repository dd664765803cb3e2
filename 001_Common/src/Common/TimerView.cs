using UnityEngine;
using System;
using System.Collections;
using TMPro;

namespace Common
{
	public class TimerView : MonoBehaviour
	{
		[SerializeField]
		private TMP_Text _hours;
		[SerializeField]
		private TMP_Text _minutes;
		[SerializeField]
		private TMP_Text _seconds;

		private float _endTime;
		private bool _isRunning;
		private Action _onComplete;
		
		/// <summary>
		/// The time is in seconds. The end time comes from realtimeSinceStartup, so pausing or
		/// scaling game time does not slow the countdown.
		/// </summary>
		public void SetTimeState(float time, bool isRunning, Action onComplete)
		{
			// A countdown still running is replaced, not run twice.
			StopAllCoroutines();
			_onComplete = onComplete;
		
			_endTime = Time.realtimeSinceStartup + time;
		   	_isRunning = isRunning;

            if(isRunning)
				StartCoroutine(CalculateTimeRoutine());
            else
	            SetTimer(TimeSpan.FromSeconds(time));
		}

		/// <summary>
		/// Disabling the object stops its coroutines, so the countdown restarts here if it was
		/// running.
		/// </summary>
		private void OnEnable()
		{
			if(_isRunning)
				 StartCoroutine(CalculateTimeRoutine());
		}

		private IEnumerator CalculateTimeRoutine()
		{
			var wait = new WaitForSeconds(1f);
		
			// The loop checks once a second, so onComplete may fire up to a second after the end
			// time.
			while (Time.realtimeSinceStartup <= _endTime && _isRunning)
			{
				float timeLeft = (_endTime - Time.realtimeSinceStartup);
				TimeSpan time;
				if(timeLeft < 0)
				     time = TimeSpan.FromSeconds(0);		
				else
					 time = TimeSpan.FromSeconds(_endTime - Time.realtimeSinceStartup);

				SetTimer(time);	
			   	yield return wait;
			}
			
			// This is reached even when _isRunning was cleared, not only when the time runs out. A
			// finished countdown does not start again when the view is enabled.
			_isRunning = false;
			if(_onComplete != null)
				_onComplete();
		}
		
		private void SetTimer(TimeSpan time)
		{
			// Days are folded into hours, so 90000 seconds shows 25:00:00.
			_hours.text = (time.Hours + time.Days * 24).ToString("00");
			_minutes.text = time.Minutes.ToString("00");
			_seconds.text = time.Seconds.ToString("00");
		}

	}
}
