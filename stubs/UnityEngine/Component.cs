// Stand-in for UnityEngine.Component and Behaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject GameObjectOf;

		public GameObject gameObject => GameObjectOf;
		public Transform transform => GameObjectOf?.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		public override string name
		{
			get { return GameObjectOf != null ? GameObjectOf.name : base.name; }
			set { if (GameObjectOf != null) GameObjectOf.name = value; else base.name = value; }
		}

		public bool CompareTag(string t) { return gameObject.CompareTag(t); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public bool TryGetComponent<T>(out T component) { return gameObject.TryGetComponent(out component); }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				PlayerLoop.EnabledChanged(this);
			}
		}

		/// <summary>
		/// Sets the flag without the PlayerLoop.EnabledChanged call that the enabled setter makes;
		/// Unity's Behaviour has no such member.
		/// </summary>
		internal void SetEnabledSilently(bool value) { _enabled = value; }

		public bool isActiveAndEnabled => _enabled && gameObject != null && gameObject.activeInHierarchy;
	}
}
