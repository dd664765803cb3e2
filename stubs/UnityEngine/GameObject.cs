// Stand-in for UnityEngine.GameObject: components, active state, scene membership.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> Components = new List<Component>();
		private bool _activeSelf = true;
		internal Scene SceneOf;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components) : this(name, false, components) { }

		private GameObject(string name, bool asset, Type[] components)
		{
			this.name = name;
			IsAsset = asset;
			if (!asset)
			{
				SceneOf = Scenes.ForNewObject();
				All.Add(this);
			}
			AddComponentInternal(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
			foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
		}

		/// <summary>A prefab asset: never awake or updated itself, only its copies are.</summary>
		internal readonly bool IsAsset;

		internal static GameObject CreateAsset(string name, params Type[] components) { return new GameObject(name, true, components); }

		public Transform transform => (Transform)Components[0];
		public GameObject gameObject => this;
		public Scene scene => transform.parent != null ? transform.root.gameObject.scene : SceneOf;
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && !Destroyed && !IsAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Any string is accepted; Unity throws when the tag is not defined in the project's tag
		/// list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) PlayerLoop.ActiveChanged(this, activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			if (typeof(RectTransform) == type && !(transform is RectTransform)) return ReplaceTransform();
			return AddComponentInternal(type);
		}

		private Component AddComponentInternal(Type type)
		{
			var c = (Component)ObjectCopier.NewInstance(type);
			Attach(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.GameObjectOf = this;
			Components.Add(c);
			PlayerLoop.Added(c);
		}

		private RectTransform ReplaceTransform()
		{
			var old = transform;
			var rect = (RectTransform)ObjectCopier.NewInstance(typeof(RectTransform));
			rect.GameObjectOf = this;
			rect.TakeOver(old);
			Components[0] = rect;
			return rect;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return Components.FirstOrDefault(c => !c.Destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() { return Components.Where(c => !c.Destroyed).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return transform.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return transform.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return transform.GetComponentInParent<T>(); }

		public bool TryGetComponent<T>(out T component)
		{
			component = GetComponent<T>();
			return component != null;
		}

		/// <summary>
		/// Matches the exact name only; Unity also reads a name containing slashes as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return All.FirstOrDefault(g => g.activeInHierarchy && g.name == name); }
		/// <summary>
		/// An undefined tag just gives null here, where Unity throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return All.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
	}
}
