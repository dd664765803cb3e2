// Stand-in for DOTween's Sequence: tweens and intervals laid out on one timeline. The sequence drives its nested
// tweens; they are not driven on their own.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		private readonly List<KeyValuePair<float, Tween>> _items = new List<KeyValuePair<float, Tween>>();
		private float _duration;
		private float _lastStart;

		internal Sequence()
		{
			EaseType = Ease.Linear;
			DOTween.Add(this);
		}

		internal override float Length => _duration;

		/// <summary>Adds the tween after everything already in the sequence.</summary>
		public Sequence Append(Tween t) { return Insert(_duration, t); }

		/// <summary>Adds the tween at the start time of the last tween or interval added.</summary>
		public Sequence Join(Tween t) { return Insert(_lastStart, t); }

		/// <summary>Adds the tween at the given time.</summary>
		public Sequence Insert(float atPosition, Tween t)
		{
			if (t == null || !t.IsActive() || t.Nested || t == this) return this;
			t.Nested = true;
			DOTween.Remove(t);
			_items.Add(new KeyValuePair<float, Tween>(atPosition, t));
			_lastStart = atPosition;
			_duration = Math.Max(_duration, atPosition + t.Length);
			return this;
		}

		/// <summary>Adds a callback after everything already in the sequence.</summary>
		public Sequence AppendCallback(TweenCallback callback) { return Append(DOVirtual.DelayedCall(0f, callback)); }

		/// <summary>Adds a pause after everything already in the sequence.</summary>
		public Sequence AppendInterval(float interval)
		{
			_lastStart = _duration;
			_duration += Math.Max(0f, interval);
			return this;
		}

		internal override bool Render(float time, bool withCallbacks)
		{
			if (TargetLost) return false;
			float at = time >= _duration ? _duration : _duration * EaseCurve.Evaluate(EaseType, time / _duration);
			at = Math.Max(0f, Math.Min(at, _duration));
			foreach (var item in _items.OrderBy(i => i.Key))
			{
				if (at < item.Key) break;
				if (!item.Value.RenderNested(Math.Min(at - item.Key, item.Value.Length), withCallbacks)) return false;
			}
			return true;
		}

		internal override void OnStopped()
		{
			foreach (var item in _items) item.Value.Stop();
		}
	}
}
