// Stand-in for DOTween's Tween, Tweener and TweenCallback: a timed animation that the driver (or the sequence it
// is nested in) moves forward, firing OnComplete once at its end.
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		/// <summary>Set by SetId; DOTween.Kill/Complete find tweens by it.</summary>
		public object id;

		/// <summary>The object the tween animates (a shortcut's component); a destroyed one stops the tween silently.</summary>
		public object target;

		internal Ease EaseType = Ease.OutQuad;
		internal TweenCallback Completed;
		internal bool IgnoreTimeScale;
		internal bool Nested;
		internal int CreatedFrame;
		private float _elapsed;
		private bool _active = true;
		private bool _complete;

		internal abstract float Length { get; }

		/// <summary>Shows the state at a time in [0, Length]; false if the target is gone.</summary>
		internal abstract bool Render(float time, bool withCallbacks);

		internal virtual bool TargetLost => target is UnityEngine.Object o && o == null;

		public bool IsActive() { return _active; }
		public bool IsComplete() { return _complete; }
		public float Duration() { return Length; }

		/// <summary>Stops the tween where it is; with complete, jumps to its end first.</summary>
		public void Kill(bool complete = false)
		{
			if (!_active || _complete || Nested) return;
			if (complete) Complete();
			else Stop();
		}

		/// <summary>Jumps to the end and fires OnComplete; withCallbacks also fires the nested tweens' OnComplete.</summary>
		public void Complete(bool withCallbacks = false)
		{
			if (!_active || _complete || Nested) return;
			GoTo(Length, withCallbacks);
		}

		/// <summary>Waits in a coroutine until the tween is complete or killed.</summary>
		public YieldInstruction WaitForCompletion() { return DOTween.Driver.StartCoroutine(WaitRoutine()); }

		private IEnumerator WaitRoutine()
		{
			while (_active && !_complete) yield return null;
		}

		/// <summary>Called by the driver each frame for a top-level tween.</summary>
		internal void Advance(float deltaTime) { GoTo(Math.Min(_elapsed + deltaTime, Length), true); }

		private void GoTo(float time, bool withCallbacks)
		{
			_elapsed = time;
			if (!Render(time, withCallbacks))
			{
				Stop();
				return;
			}
			if (time < Length) return;
			_complete = true;
			Fire(Completed);
			Stop();
		}

		/// <summary>Inside a sequence: shows the tween at its local time and completes it at its end.</summary>
		internal bool RenderNested(float time, bool withCallbacks)
		{
			if (_complete) return true;
			_elapsed = time;
			if (!Render(time, withCallbacks)) return false;
			if (time < Length) return true;
			_complete = true;
			if (withCallbacks) Fire(Completed);
			return true;
		}

		internal void Stop()
		{
			_active = false;
			DOTween.Remove(this);
			OnStopped();
		}

		internal virtual void OnStopped() { }

		/// <summary>Callback errors are logged and do not stop the other tweens, as DOTween's safe mode does.</summary>
		internal static void Fire(TweenCallback callback)
		{
			if (callback == null) return;
			try
			{
				callback();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	/// <summary>A tween of one value: it reads the start value when it starts and sets the eased value each frame.</summary>
	public sealed class Tweener : Tween
	{
		private readonly float _duration;
		private readonly Func<Action<float>> _startup;
		private Action<float> _apply;

		/// <param name="startup">Reads the start value and returns what sets the value for an eased progress.</param>
		internal Tweener(object target, float duration, Func<Action<float>> startup)
		{
			this.target = target;
			_duration = Math.Max(0f, duration);
			_startup = startup;
			DOTween.Add(this);
		}

		internal override float Length => _duration;

		internal override bool Render(float time, bool withCallbacks)
		{
			if (TargetLost) return false;
			if (_apply == null) _apply = _startup();
			_apply(time >= _duration ? 1f : EaseCurve.Evaluate(EaseType, time / _duration));
			return true;
		}
	}
}
