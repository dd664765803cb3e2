// Part of the Unity stand-in: creates objects and copies their serialized state as Unity's Instantiate does;
// references to objects inside the copied hierarchy point at the copies, others are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Copying runs in two passes. CopyObject walks the hierarchy and creates each GameObject and
	/// each live component, skipping the Transform that a new GameObject already has. It records
	/// every source-to-copy pair in the map. CopyHierarchy then copies the serialized fields of
	/// every component pair. Because of that order, a reference to anything inside the hierarchy
	/// resolves to its copy, whichever component is copied first. CopyValue deep-copies arrays,
	/// List&lt;T&gt; and [Serializable] classes, and returns Skip for any other reference type, so
	/// that field keeps whatever the new instance already holds.
	/// </summary>
	internal static class ObjectCopier
	{
		private static readonly object Skip = new object();

		/// <summary>A new object; a Unity object gets Unity's serialized defaults: empty strings, arrays and lists,
		/// and instances of serializable classes (such as events) where its fields hold null.</summary>
		internal static object NewInstance(Type type)
		{
			var o = Activator.CreateInstance(type, true);
			if (o is Object) FillSerializedDefaults(o, 0);
			return o;
		}

		private static void FillSerializedDefaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (var f in JsonUtility.SerializedFields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				var t = f.FieldType;
				object value = null;
				if (t == typeof(string)) value = "";
				else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
				else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
					&& t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					value = Activator.CreateInstance(t, true);
					FillSerializedDefaults(value, depth + 1);
				}
				if (value != null) f.SetValue(target, value);
			}
		}

		internal static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
		{
			var pairs = new List<KeyValuePair<Component, Component>>();
			var copy = CopyObject(source, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			return copy;
		}

		private static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.CopyLocalFrom(source.transform);
			if (source.transform is RectTransform from && copy.transform is RectTransform to)
			{
				to.sizeDelta = from.sizeDelta;
				to.anchorMin = from.anchorMin;
				to.anchorMax = from.anchorMax;
				to.pivot = from.pivot;
			}
			foreach (var c in source.Components.Skip(1).Where(c => !c.Destroyed))
			{
				var cc = (Component)NewInstance(c.GetType());
				if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
				copy.Attach(cc);
			}
			foreach (Transform child in source.transform)
				CopyObject(child.gameObject, map, pairs).transform.SetParent(copy.transform, false);
			return copy;
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (var f in JsonUtility.SerializedFields(source.GetType()))
			{
				var v = CopyValue(f.GetValue(source), f.FieldType, map);
				if (v != Skip) f.SetValue(target, v);
			}
		}

		private static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (value is string || type.IsValueType) return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), copy.GetType().GetElementType(), map), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)NewInstance(type);
				foreach (var item in list) copy.Add(CopyValue(item, type.GetGenericArguments()[0], map));
				return copy;
			}
			if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && !type.IsInterface)
			{
				var copy = NewInstance(value.GetType());
				CopyFields(value, copy, map);
				return copy;
			}
			return Skip;
		}
	}
}
