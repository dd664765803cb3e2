// Stand-in for DOTween's DOTween and DOVirtual classes: the live tweens, their driver on the frame loop, Kill and
// Complete by id or target, Sequence and DelayedCall.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static TweenDriver _driver;
		private static int _driverFrame;

		/// <summary>A new empty sequence; it plays from the next frame.</summary>
		public static Sequence Sequence() { return new Sequence(); }

		/// <summary>Stops the live tweens whose id or target is the given object; with complete, they end first.</summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			var found = Find(targetOrId);
			foreach (var t in found) t.Kill(complete);
			return found.Count;
		}

		/// <summary>Sends the live tweens whose id or target is the given object to their end, firing OnComplete.</summary>
		public static int Complete(object targetOrId, bool withCallbacks = false)
		{
			var found = Find(targetOrId);
			foreach (var t in found) t.Complete(withCallbacks);
			return found.Count;
		}

		private static List<Tween> Find(object targetOrId)
		{
			if (targetOrId == null) return new List<Tween>();
			return _tweens.Where(t => Equals(t.id, targetOrId) || Equals(t.target, targetOrId)).ToList();
		}

		/// <summary>The hidden object whose Update moves the tweens; made on first use and again after it is gone
		/// (Host.Reset destroys it, and the frame count starts again).</summary>
		internal static TweenDriver Driver
		{
			get
			{
				if (_driver == null || Time.frameCount < _driverFrame)
				{
					_tweens.Clear();
					var go = new GameObject("[DOTween]");
					go.hideFlags = HideFlags.HideAndDontSave;
					Object.DontDestroyOnLoad(go);
					_driver = go.AddComponent<TweenDriver>();
					_driverFrame = Time.frameCount;
				}
				return _driver;
			}
		}

		internal static void Add(Tween t)
		{
			_ = Driver;
			t.CreatedFrame = Time.frameCount;
			_tweens.Add(t);
		}

		internal static void Remove(Tween t) { _tweens.Remove(t); }

		/// <summary>Moves every live tween made before this frame by the frame's (scaled or unscaled) time.</summary>
		internal static void Update(TweenDriver driver)
		{
			if (!ReferenceEquals(driver, _driver)) return;
			foreach (var t in _tweens.ToList())
				if (t.IsActive() && !t.Nested && t.CreatedFrame != Time.frameCount)
					t.Advance(t.IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
		}

		internal static void DriverDestroyed(TweenDriver driver)
		{
			if (ReferenceEquals(driver, _driver)) _tweens.Clear();
		}
	}

	internal sealed class TweenDriver : MonoBehaviour
	{
		private void Update() { DOTween.Update(this); }

		private void OnDestroy() { DOTween.DriverDestroyed(this); }
	}

	public static class DOVirtual
	{
		/// <summary>Calls back after the delay, in real time unless ignoreTimeScale is false.</summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var s = DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
			s.IgnoreTimeScale = ignoreTimeScale;
			return s;
		}
	}
}
