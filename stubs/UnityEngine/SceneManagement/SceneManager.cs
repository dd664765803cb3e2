// Stand-in for UnityEngine.SceneManagement. Engine scenes are not written: loading a scene runs the builder
// that the host's part registered for its name (Host.RegisterScene); an unregistered scene loads empty.
// Loads happen at the start of the next frame, as in Unity; a load held by allowSceneActivation = false waits
// (with the loads queued after it) until it is allowed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Each load creates a Scene with a new handle, and Scenes tracks which handles are loaded,
	/// which is active and which is receiving new objects. Objects keep their scene through
	/// SceneOf, and Load opens a Defer scope so that a whole scene wakes together.
	/// </summary>
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal int Handle;

		public string name => Scenes.NameOf(Handle);
		public int handle => Handle;
		public int buildIndex => -1;
		/// <summary>
		/// Gives the scene name rather than an asset path, as Unity would.
		/// </summary>
		public string path => name;
		public bool isLoaded => Handle != 0 && Scenes.Loaded.Contains(Handle);
		public bool IsValid() { return Handle != 0 && Scenes.Names.ContainsKey(Handle); }
		public int rootCount => GetRootGameObjects().Length;

		public GameObject[] GetRootGameObjects()
		{
			int h = Handle;
			return GameObject.All.Where(g => g.transform.parent == null && g.SceneOf.Handle == h).ToArray();
		}

		public static bool operator ==(Scene a, Scene b) { return a.Handle == b.Handle; }
		public static bool operator !=(Scene a, Scene b) { return a.Handle != b.Handle; }
		public override bool Equals(object o) { return o is Scene s && s.Handle == Handle; }
		public override int GetHashCode() { return Handle; }
	}

	internal static class Scenes
	{
		internal static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
		internal static readonly List<int> Loaded = new List<int>();
		private static int _next = 1;
		internal static Scene Active;
		internal static Scene Loading;
		internal static Scene DontDestroy;

		internal static string NameOf(int handle) { return Names.TryGetValue(handle, out var n) ? n : null; }

		internal static Scene Create(string name)
		{
			var s = new Scene { Handle = _next++ };
			Names[s.Handle] = name;
			return s;
		}

		internal static Scene ForNewObject()
		{
			if (Loading.Handle != 0) return Loading;
			if (Active.Handle == 0)
			{
				Active = Create("Untitled");
				Loaded.Add(Active.Handle);
			}
			return Active;
		}

		internal static void KeepOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (DontDestroy.Handle == 0) DontDestroy = Create("DontDestroyOnLoad");
			go.transform.root.gameObject.SceneOf = DontDestroy;
		}

		internal static void Reset()
		{
			Names.Clear();
			Loaded.Clear();
			Active = Loading = DontDestroy = default(Scene);
		}
	}

	public static class SceneManager
	{
		private static readonly List<KeyValuePair<string, LoadSceneMode>> Pending = new List<KeyValuePair<string, LoadSceneMode>>();
		private static readonly List<AsyncOperation> PendingOps = new List<AsyncOperation>();

		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
		public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount => Scenes.Loaded.Count;

		public static Scene GetActiveScene() { return Scenes.Active; }
		public static Scene GetSceneAt(int index) { return new Scene { Handle = Scenes.Loaded[index] }; }

		public static Scene GetSceneByName(string name)
		{
			return new Scene { Handle = Scenes.Loaded.FirstOrDefault(h => Scenes.NameOf(h) == name) };
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			var old = Scenes.Active;
			Scenes.Active = scene;
			activeSceneChanged?.Invoke(old, scene);
			return true;
		}

		public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(name, mode); }

		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			Pending.Add(new KeyValuePair<string, LoadSceneMode>(name, mode));
			PendingOps.Add(op);
			return op;
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(string name) { return Unload(GetSceneByName(name)); }

		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(Scene scene) { return Unload(scene); }

		public static AsyncOperation UnloadSceneAsync(string name) { return UnloadSceneAsync(GetSceneByName(name)); }

		/// <summary>
		/// Unloads at once and returns an operation that is already complete, unlike Unity, where
		/// the unload finishes on a later frame.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (!scene.isLoaded) return null;
			var op = new AsyncOperation();
			Unload(scene);
			op.Complete();
			return op;
		}

		private static bool Unload(Scene scene)
		{
			// Even the last loaded scene is unloaded here, which Unity refuses to do.
			if (!scene.isLoaded) return false;
			foreach (var go in scene.GetRootGameObjects()) PlayerLoop.DestroyNow(go);
			Scenes.Loaded.Remove(scene.Handle);
			if (Scenes.Active == scene)
				Scenes.Active = Scenes.Loaded.Count > 0 ? new Scene { Handle = Scenes.Loaded[0] } : default(Scene);
			sceneUnloaded?.Invoke(scene);
			return true;
		}

		/// <summary>Forgets the loads asked for in a run that has ended.</summary>
		internal static void Reset()
		{
			Pending.Clear();
			PendingOps.Clear();
		}

		internal static void RunPendingLoads()
		{
			while (Pending.Count > 0)
			{
				var load = Pending[0];
				var op = PendingOps[0];
				op.Ready = true;
				if (!op.allowSceneActivation) return;
				Pending.RemoveAt(0);
				PendingOps.RemoveAt(0);
				Load(load.Key, load.Value);
				op.Complete();
			}
		}

		private static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				foreach (var h in Scenes.Loaded.ToList()) Unload(new Scene { Handle = h });
			var scene = Scenes.Create(name);
			Scenes.Loaded.Add(scene.Handle);
			if (mode == LoadSceneMode.Single || Scenes.Active.Handle == 0) Scenes.Active = scene;
			Scenes.Loading = scene;
			try
			{
				using (PlayerLoop.Defer())
					if (Host.SceneBuilders.TryGetValue(name, out var build)) build();
			}
			finally
			{
				Scenes.Loading = default(Scene);
			}
			if (mode == LoadSceneMode.Single) Time.LevelLoadTime = Time.time;
			Host.LoadedScenes.Add(name);
			sceneLoaded?.Invoke(scene, mode);
		}
	}
}
