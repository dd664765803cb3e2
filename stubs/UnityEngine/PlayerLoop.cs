// Stand-in for Unity's player loop: Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy, coroutine
// phases and destruction at the end of the frame. The host's part drives it through Host.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Behaviours holds the MonoBehaviours of scene objects, and each Refresh call brings Awake,
	/// OnEnable and OnDisable up to date. While a Defer scope is open, the components involved are
	/// collected instead and refreshed together when the outermost scope ends, in
	/// DefaultExecutionOrder order. RunFrame advances Time, runs pending scene loads, calls Start,
	/// Update and LateUpdate with the coroutine phases between them, and ends with the destroys
	/// that are due.
	/// </summary>
	internal static class PlayerLoop
	{
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		private static readonly List<KeyValuePair<Object, float>> DestroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<(Type, string), MethodInfo> MessageCache = new Dictionary<(Type, string), MethodInfo>();
		private static readonly List<Component> Deferred = new List<Component>();
		private static int _deferDepth;

		private sealed class DeferScope : IDisposable
		{
			public void Dispose()
			{
				if (--_deferDepth > 0) return;
				var batch = Deferred.Distinct().OrderBy(ExecutionOrder).ToList();
				Deferred.Clear();
				foreach (var c in batch) Refresh(c);
			}
		}

		/// <summary>Holds Awake/OnEnable calls until the scope ends, as Unity does while it loads a scene or a prefab.</summary>
		internal static IDisposable Defer()
		{
			_deferDepth++;
			return new DeferScope();
		}

		private static int ExecutionOrder(Component c)
		{
			var attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(c.GetType(), typeof(DefaultExecutionOrder));
			return attr?.order ?? 0;
		}

		internal static MethodInfo FindMessage(Type type, string name)
		{
			var key = (type, name);
			if (MessageCache.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && m == null && t != typeof(Object); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && !x.IsAbstract && x.GetParameters().Length <= 1);
			return MessageCache[key] = m;
		}

		/// <summary>Calls an engine message if the object has it; an exception is logged, as Unity does.</summary>
		internal static object Send(Object target, string message, params object[] args)
		{
			var m = FindMessage(target.GetType(), message);
			if (m == null || m.GetParameters().Length != args.Length) return null;
			try
			{
				var result = m.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb && !c.gameObject.IsAsset) Behaviours.Add(mb);
			if (_deferDepth > 0) Deferred.Add(c);
			else Refresh(c);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			var comps = go.transform.SelfAndDescendants().SelectMany(t => t.gameObject.Components).ToList();
			if (_deferDepth > 0) { Deferred.AddRange(comps); return; }
			foreach (var c in comps) Refresh(c);
			if (!active)
				foreach (var mb in comps.OfType<MonoBehaviour>()) Coroutines.StopAll(mb);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (_deferDepth > 0) Deferred.Add(b);
			else Refresh(b);
		}

		/// <summary>Brings a component's Awake and OnEnable/OnDisable state in line with its object's state.</summary>
		private static void Refresh(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || mb.Destroyed || mb.gameObject == null) return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.Awoken)
			{
				mb.Awoken = true;
				Send(mb, "Awake");
			}
			bool wantEnabled = mb.Awoken && active && mb.enabled && !mb.Destroyed;
			if (wantEnabled && !mb.EnableCalled)
			{
				mb.EnableCalled = true;
				Send(mb, "OnEnable");
			}
			else if (!wantEnabled && mb.EnableCalled)
			{
				mb.EnableCalled = false;
				Send(mb, "OnDisable");
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj == null) return;
			DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList()) DestroyGameObject(t.gameObject);
				go.transform.parent?.Children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform) throw new InvalidOperationException("Can't destroy Transform component of '" + c.name + "'.");
				DestroyComponent(c);
				c.gameObject.Components.Remove(c);
			}
			else
			{
				Send(obj, "OnDisable");
				Send(obj, "OnDestroy");
				obj.Destroyed = true;
			}
		}

		private static void DestroyGameObject(GameObject go)
		{
			if (go.Destroyed) return;
			foreach (var c in go.Components.ToList()) DestroyComponent(c);
			go.Destroyed = true;
			GameObject.All.Remove(go);
		}

		private static void DestroyComponent(Component c)
		{
			if (c.Destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.EnableCalled)
				{
					mb.EnableCalled = false;
					Send(mb, "OnDisable");
				}
				Coroutines.StopAll(mb);
				if (mb.Awoken) Send(mb, "OnDestroy");
				Behaviours.Remove(mb);
			}
			c.Destroyed = true;
		}

		internal static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			SceneManagement.SceneManager.RunPendingLoads();
			foreach (var mb in Behaviours.ToList())
				if (!mb.Started && mb.Awoken && mb.isActiveAndEnabled && !mb.Destroyed)
				{
					mb.Started = true;
					Send(mb, "Start");
				}
			// No FixedUpdate pass runs in this loop, unlike Unity, which calls FixedUpdate on a
			// fixed step before Update.
			ForEachRunning("Update");
			Coroutines.Resume(Coroutines.Phase.AfterUpdate);
			ForEachRunning("LateUpdate");
			Coroutines.Resume(Coroutines.Phase.EndOfFrame);
			var due = DestroyQueue.Where(p => p.Value <= Time.time).ToList();
			foreach (var p in due)
			{
				DestroyQueue.Remove(p);
				DestroyNow(p.Key);
			}
		}

		private static void ForEachRunning(string message)
		{
			foreach (var mb in Behaviours.ToList())
				if (mb.Started && mb.isActiveAndEnabled && !mb.Destroyed && FindMessage(mb.GetType(), message) != null)
					Send(mb, message);
		}

		internal static void Broadcast(string message, params object[] args)
		{
			foreach (var mb in Behaviours.ToList())
				if (!mb.Destroyed && mb.Awoken) Send(mb, message, args);
		}

		internal static void Reset()
		{
			foreach (var go in GameObject.All.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			GameObject.All.Clear();
			Behaviours.Clear();
			DestroyQueue.Clear();
			Deferred.Clear();
			_deferDepth = 0;
			Coroutines.Clear();
		}
	}
}
