// Stand-in for UnityEngine.Resources: files of the project's Resources folders, copied next to the program.
// A TextAsset is a text file; a ScriptableObject or a component asset is "<path>.json" filled by the
// JsonUtility rules (a prefab's further components, by type name, under "$components"; the asset's own script, when
// it derives from the type asked for, under "$script"); a prefab whose hierarchy the host's part builds is the one
// registered for its path; art (sprites, textures, sounds, fonts, a prefab with no data) is a blank placeholder
// named after its path. A prefab loaded as a GameObject may be "<path>.prefab", JSON naming its components under
// "$components" (e.g. a UI prefab's RectTransform); in a top folder that holds such files, a prefab without one
// loads as null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>Marks asset types that are art: the stand-in loads a blank placeholder for them.</summary>
	internal interface IPlaceholderAsset { }

	public static class Resources
	{
		private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };
		private static readonly Dictionary<(string, Type), Object> Loaded = new Dictionary<(string, Type), Object>();

		internal static string Root => Host.ResourcesPath;

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			if (Loaded.TryGetValue((path, type), out var cached) && cached != null) return cached;
			var asset = LoadUncached(path, type);
			if (asset != null) Loaded[(path, type)] = asset;
			return asset;
		}

		private static Object LoadUncached(string path, Type type)
		{
			if (type != typeof(TextAsset) && Host.PrefabBuilders.TryGetValue(path, out var build))
			{
				var prefab = build();
				return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
			}
			var file = TextExtensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
			if (type == typeof(Object)) type = file != null ? typeof(TextAsset) : typeof(GameObject);
			if (type == typeof(TextAsset))
				return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			if (file != null && file.EndsWith(".json") && (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)))
				return FromJsonAsset(File.ReadAllText(file), type, Path.GetFileName(path));
			if (type == typeof(GameObject) && ShipsPrefabs(path))
				return File.Exists(Path.Combine(Root, path + ".prefab")) ? FromPrefabFile(path) : null;
			if (typeof(IPlaceholderAsset).IsAssignableFrom(type) || type == typeof(GameObject))
				return Placeholder(type, Path.GetFileName(path));
			return null;
		}

		private static Object FromJsonAsset(string json, Type type, string name)
		{
			// An asset of a derived script names it, as Unity's asset file does.
			var script = (string)JObject.Parse(json)["$script"];
			if (script != null) type = FindType(script);
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var so = (ScriptableObject)ObjectCopier.NewInstance(type);
				so.name = name;
				JsonConvert.PopulateObject(json, so, JsonUtility.Settings);
				PlayerLoop.Send(so, "Awake");
				PlayerLoop.Send(so, "OnEnable");
				return so;
			}
			var prefab = GameObject.CreateAsset(name);
			var component = prefab.AddComponent(type);
			JsonConvert.PopulateObject(json, component, JsonUtility.Settings);
			AddComponents(prefab, json);
			return component;
		}

		private static void AddComponents(GameObject prefab, string json)
		{
			var others = JObject.Parse(json)["$components"] as JObject;
			if (others != null)
				foreach (var other in others.Properties())
				{
					var c = prefab.GetComponent(FindType(other.Name)) ?? prefab.AddComponent(FindType(other.Name));
					if (other.Value.HasValues) JsonConvert.PopulateObject(other.Value.ToString(), c, JsonUtility.Settings);
				}
		}

		/// <summary>Whether the path's top folder holds prefab files: then its prefabs are only those.</summary>
		private static bool ShipsPrefabs(string path)
		{
			int slash = path.IndexOf('/');
			var top = Path.Combine(Root, slash > 0 ? path.Substring(0, slash) : "");
			return slash > 0 && Directory.Exists(top) && Directory.EnumerateFiles(top, "*.prefab", SearchOption.AllDirectories).Any();
		}

		private static GameObject FromPrefabFile(string path)
		{
			var prefab = GameObject.CreateAsset(Path.GetFileName(path));
			AddComponents(prefab, File.ReadAllText(Path.Combine(Root, path + ".prefab")));
			return prefab;
		}

		private static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.First(t => t.FullName == name || t.Name == name);
		}

		private static Object Placeholder(Type type, string name)
		{
			var o = type == typeof(GameObject) ? GameObject.CreateAsset(name) : (Object)ObjectCopier.NewInstance(type);
			o.name = name;
			return o;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

		public static Object[] LoadAll(string path, Type type)
		{
			var dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)).Replace('\\', '/'))
				.Distinct().Select(p => Load(p, type)).Where(o => o != null).ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}

		public static void UnloadAsset(Object asset) { }

		internal static void Clear() { Loaded.Clear(); }
	}

	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
	}
}
