// The host's part of the Unity stand-in: what the engine and the device would provide. The example program and
// the tests set it up, run frames, and read what the game asked of the device.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public static string Version = "1.0.0";
		public static string DeviceId = "device-0001";
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Builders of the scenes, by name: each creates the scene's objects.</summary>
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

		/// <summary>Builders of the prefab assets whose hierarchy no data file holds, by Resources path: Resources.Load
		/// of the path gives the prefab built, as Unity imports a prefab file.</summary>
		public static readonly Dictionary<string, Func<GameObject>> PrefabBuilders = new Dictionary<string, Func<GameObject>>();

		public static readonly List<string> LoadedScenes = new List<string>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> PlayedMovies = new List<string>();
		/// <summary>The sounds played over the others (AudioSource.PlayOneShot), by source, in order.</summary>
		public static readonly List<(AudioSource Source, AudioClip Clip)> OneShots = new List<(AudioSource, AudioClip)>();
		public static bool QuitRequested { get; private set; }
		public static readonly InputState Input = new InputState();
		public static MicrophoneState Microphone = new MicrophoneState();

		/// <summary>Hosts that the device reaches at another address, by host name: WWW sends their requests to the base
		/// URL given (a stand-in server on this machine), path and query kept.</summary>
		public static readonly Dictionary<string, string> HostRedirects = new Dictionary<string, string>();

		/// <summary>Stand-ins for Java classes of Android plug-ins, by class name.</summary>
		public static readonly Dictionary<string, JavaStandIn> JavaClasses = new Dictionary<string, JavaStandIn>();

		public static void RegisterJavaClass(string className, JavaStandIn standIn) { JavaClasses[className] = standIn; }

		/// <summary>Sets the state that an animator reports as playing (its normalized time: 1 is finished).</summary>
		public static void SetAnimatorState(Animator animator, string stateName, float normalizedTime = 1f)
		{
			animator.State = new AnimatorStateInfo(Animator.StringToHash(stateName), normalizedTime);
		}

		public static void RegisterScene(string name, Action build) { SceneBuilders[name] = build; }

		public static void RegisterPrefab(string path, Func<GameObject> build) { PrefabBuilders[path] = build; }

		/// <summary>An animation event of a clip the animator plays: the function is called on the scripts of the
		/// animator's object that have it.</summary>
		public static void AnimationEvent(Animator animator, string function)
		{
			foreach (var mb in animator.GetComponents<MonoBehaviour>()) PlayerLoop.Send(mb, function);
		}

		/// <summary>Runs one frame: time, scene loads, Start, Update, coroutines, LateUpdate, end of frame, destruction.</summary>
		public static void RunFrame(float deltaTime = 1f / 60f) { PlayerLoop.RunFrame(deltaTime); }

		public static void RunFrames(int count, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < count; i++) RunFrame(deltaTime);
		}

		/// <summary>Runs frames until the condition holds; false if it still does not after maxFrames. Each frame
		/// also lets a millisecond of real time pass, so that answers coming from other threads arrive.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3600, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				RunFrame(deltaTime);
				System.Threading.Thread.Sleep(1);
			}
			return condition();
		}

		/// <summary>A prefab asset made in code: copies of it live, it does not.</summary>
		public static GameObject CreatePrefab(string name, params Type[] components) { return GameObject.CreateAsset(name, components); }

		public static void Pause(bool paused) { PlayerLoop.Broadcast("OnApplicationPause", paused); }

		public static void Quit()
		{
			QuitRequested = true;
			PlayerLoop.Broadcast("OnApplicationQuit");
			// As in Unity, the objects are disabled and destroyed before PlayerPrefs are saved.
			PlayerLoop.Reset();
			PlayerPrefs.Save();
		}

		/// <summary>Ends a run: every object is destroyed and the engine's state is as at a new start; PlayerPrefs are
		/// read again from their file.</summary>
		public static void Reset()
		{
			PlayerLoop.Reset();
			UnityToolbag.Dispatcher.Clear();
			Scenes.Reset();
			SceneManager.Reset();
			Resources.Clear();
			Time.Reset();
			PlayerPrefs.Unload();
			SceneBuilders.Clear();
			PrefabBuilders.Clear();
			LoadedScenes.Clear();
			OpenedUrls.Clear();
			PlayedMovies.Clear();
			OneShots.Clear();
			QuitRequested = false;
			JavaClasses.Clear();
			HostRedirects.Clear();
			Microphone = new MicrophoneState();
			InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
