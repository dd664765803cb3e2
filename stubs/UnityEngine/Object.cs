// Stand-in for UnityEngine.Object: names, instance ids, Unity's "fake null" for destroyed objects,
// Instantiate (hierarchy copy with inner references pointing at the copies), Destroy at the end of the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		private static int _nextId = 1;
		private readonly int _instanceId = _nextId++;
		private string _name;
		internal bool Destroyed;

		public virtual string name
		{
			get { return _name ?? ""; }
			set { _name = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return _instanceId; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public override int GetHashCode() { return _instanceId; }

		public override bool Equals(object other)
		{
			var o = other as Object;
			if (o == null && other != null && !(other is Object)) return false;
			return Compare(this, o);
		}

		private static bool Compare(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.Destroyed;
			bool bNull = ReferenceEquals(b, null) || b.Destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return Compare(a, b); }
		public static bool operator !=(Object a, Object b) { return !Compare(a, b); }
		public static implicit operator bool(Object o) { return !Compare(o, null); }

		public static void Destroy(Object obj, float t = 0f) { PlayerLoop.Destroy(obj, t); }
		/// <summary>
		/// The flag is ignored and assets are destroyed the same way; Unity refuses to destroy an
		/// asset unless allowDestroyingAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { PlayerLoop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) { Scenes.KeepOnLoad(target); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			// Searches only game objects and the components of active game objects, so loaded
			// ScriptableObjects are never found, unlike Unity.
			return GameObject.All.Where(g => g.activeInHierarchy)
				.SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.Components.Where(type.IsInstanceOfType).Cast<Object>())
				.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Clone(original, parent, worldPositionStays, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Instantiate(original, position, rotation, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Clone(original, parent, false, t => { t.position = position; t.rotation = rotation; });
		}

		public static Object Instantiate(Object original) { return Clone(original, null, false, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate<Object>(original, position, rotation, null);
		}

		/// <param name="beforeAwake">Runs on the copy before its Awake calls (the DI stand-in injects there).</param>
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Action<Transform> place,
			Action<GameObject> beforeAwake = null)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				var copy = (Object)ObjectCopier.NewInstance(original.GetType());
				ObjectCopier.CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone;
			using (PlayerLoop.Defer())
			{
				clone = ObjectCopier.CopyHierarchy(go, map);
				clone.name = go.name + "(Clone)";
				if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
				place?.Invoke(clone.transform);
				beforeAwake?.Invoke(clone);
			}
			return map[original];
		}
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }
}
