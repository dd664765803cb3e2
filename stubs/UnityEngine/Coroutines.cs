// Stand-in for Unity's coroutines and yield instructions: yield null, WaitForSeconds(Realtime), WaitUntil,
// WaitWhile, WaitForEndOfFrame, WaitForFixedUpdate, nested IEnumerator and Coroutine, AsyncOperation and
// CustomYieldInstruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Root;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal object Waiting;
		internal int YieldFrame;
		internal float WaitUntilTime;
		internal bool Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;
		public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting => !_predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;
		public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting => _predicate();
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private readonly float _until;
		public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < _until;
	}

	/// <summary>An operation that the engine completes on a later frame (scene loads).</summary>
	public class AsyncOperation : YieldInstruction
	{
		private Action<AsyncOperation> _completed;
		internal bool Ready;

		public bool isDone { get; private set; }

		/// <summary>0.9 once loaded but held back by allowSceneActivation, 1 when done, as in Unity.</summary>
		public float progress => isDone ? 1f : Ready ? 0.9f : 0f;
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;

		public event Action<AsyncOperation> completed
		{
			add { if (isDone) value(this); else _completed += value; }
			remove { _completed -= value; }
		}

		internal void Complete()
		{
			isDone = true;
			_completed?.Invoke(this);
		}
	}

	internal static class Coroutines
	{
		internal enum Phase { AfterUpdate, EndOfFrame }

		private static readonly List<Coroutine> Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return new Coroutine { Done = true };
			}
			var c = new Coroutine { Owner = owner, Root = routine };
			c.Stack.Push(routine);
			Running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(Coroutine c)
		{
			if (c == null) return;
			c.Done = true;
			Running.Remove(c);
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var c in Running.Where(c => c.Owner == owner && c.Root == routine).ToList()) Stop(c);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var c in Running.Where(c => ReferenceEquals(c.Owner, owner)).ToList()) Stop(c);
		}

		internal static void Clear() { Running.Clear(); }

		/// <summary>Runs the coroutine until its next wait; nested enumerators run in the same frame.</summary>
		private static void Step(Coroutine c)
		{
			c.Waiting = null;
			while (c.Stack.Count > 0 && !c.Done)
			{
				var top = c.Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop(c);
					return;
				}
				if (!moved)
				{
					c.Stack.Pop();
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested)
				{
					c.Stack.Push(nested);
					continue;
				}
				c.Waiting = y;
				c.YieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) c.WaitUntilTime = Time.time + w.Seconds;
				return;
			}
			if (!c.Done) Stop(c);
		}

		private static bool Ready(Coroutine c, Phase phase)
		{
			switch (c.Waiting)
			{
				case WaitForEndOfFrame _:
					return phase == Phase.EndOfFrame;
				case WaitForSeconds _:
					return phase == Phase.AfterUpdate && Time.time >= c.WaitUntilTime;
				case Coroutine other:
					return other.Done;
				case AsyncOperation op:
					return op.isDone;
				default:
					// Anything else waits for the next frame's Update pass; a WaitForFixedUpdate
					// also lands here and resumes then, whereas Unity resumes it after the next
					// fixed-timestep update.
					return phase == Phase.AfterUpdate && Time.frameCount > c.YieldFrame;
			}
		}

		internal static void Resume(Phase phase)
		{
			foreach (var c in Running.ToList())
				if (!c.Done && c.Owner != null && c.Owner.gameObject.activeInHierarchy && Ready(c, phase)) Step(c);
		}
	}
}
