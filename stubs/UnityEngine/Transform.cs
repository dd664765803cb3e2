// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, sibling order, local and world position,
// rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only local position, rotation and scale are stored, and the world values are worked out
	/// through the parent chain each time they are read. hasChanged is never set by this code,
	/// unlike in Unity.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		private Transform _parent;
		internal readonly List<Transform> Children = new List<Transform>();

		private Quaternion _localRotation = Quaternion.identity;

		public Vector3 localPosition { get; set; }

		/// <summary>Kept normalized; a zero quaternion (e.g. <c>new Quaternion()</c>) counts as no rotation.</summary>
		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = Quaternion.Normalize(value); }
		}
		public Vector3 localScale { get; set; } = Vector3.one;
		public bool hasChanged { get; set; }

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		public Transform root => _parent == null ? this : _parent.root;
		public int childCount => Children.Count;
		public Transform GetChild(int index) { return Children[index]; }
		public IEnumerator GetEnumerator() { return Children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			var sceneBefore = gameObject.scene;
			_parent?.Children.Remove(this);
			_parent = p;
			p?.Children.Add(this);
			if (p == null) gameObject.SceneOf = sceneBefore;
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy) PlayerLoop.ActiveChanged(gameObject, !wasActive);
		}

		private static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var q = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(q.x, s.x), Div(q.y, s.y), Div(q.z, s.z));
		}

		public void Translate(Vector3 delta) { position += delta; }
		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.Children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		/// <summary>Unity's older name of Find.</summary>
		public Transform FindChild(string path) { return Find(path); }

		public bool IsChildOf(Transform p) { return this == p || (_parent != null && _parent.IsChildOf(p)); }
		public int GetSiblingIndex() { return _parent == null ? 0 : _parent.Children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			// A root object is left where it is, unlike Unity, which reorders root objects within
			// their scene.
			if (_parent == null) return;
			_parent.Children.Remove(this);
			_parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void DetachChildren()
		{
			foreach (var c in Children.ToList()) c.SetParent(null);
		}

		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (var c in Children.ToList())
				foreach (var d in c.SelfAndDescendants()) yield return d;
		}

		internal void TakeOver(Transform old)
		{
			localPosition = old.localPosition;
			localRotation = old.localRotation;
			localScale = old.localScale;
			_parent = old._parent;
			if (_parent != null) _parent.Children[_parent.Children.IndexOf(old)] = this;
			Children.AddRange(old.Children);
			foreach (var c in Children) c._parent = this;
		}

		internal void CopyLocalFrom(Transform other)
		{
			localPosition = other.localPosition;
			localRotation = other.localRotation;
			localScale = other.localScale;
		}

		public new T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}

		/// <summary>
		/// Also searches inactive objects, unlike Unity's parameterless GetComponentInParent, which
		/// skips them.
		/// </summary>
		public new T GetComponentInParent<T>()
		{
			for (var t = this; t != null; t = t._parent)
			{
				var c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
	}

	/// <summary>
	/// The rectangle of a UI element. Anchors and pivot are kept as set; the anchored position is the local
	/// position's x and y (no layout pass runs).
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return localPosition; }
			set { localPosition = value; }
		}

		/// <summary>
		/// Only sizeDelta and pivot are used, so stretched anchors don't add the parent's size as
		/// they do in Unity.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

		public enum Axis { Horizontal, Vertical }

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
		}

		public void GetWorldCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
	}
}
