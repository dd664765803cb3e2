// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	[Serializable]
	public abstract class UnityEventBase
	{
		private readonly List<Delegate> _listeners = new List<Delegate>();

		protected void Add(Delegate listener) { _listeners.Add(listener); }
		protected void Remove(Delegate listener) { _listeners.Remove(listener); }
		public void RemoveAllListeners() { _listeners.Clear(); }
		/// <summary>
		/// Always 0, since this stub keeps no inspector-set listeners; Unity counts the persistent
		/// calls.
		/// </summary>
		public int GetPersistentEventCount() { return 0; }

		/// <summary>Calls each listener; one that throws is logged and the others still run, as in Unity.</summary>
		protected void Call(params object[] args)
		{
			foreach (var l in _listeners.ToArray())
			{
				try
				{
					l.DynamicInvoke(args);
				}
				catch (System.Reflection.TargetInvocationException e)
				{
					Debug.LogException(e.InnerException);
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { Call(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { Call(arg0); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { Call(arg0, arg1); }
	}
}
