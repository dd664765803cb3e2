/*
 * Loads Unity scenes through coroutines on an injected provider and reports completion with RSG
 * promises. Requests for a single scene share one pending promise per scene name until it settles.
 * The multi-scene methods load the first name in the requested mode and the rest additively, and
 * join them with Promise.All. In Single mode they first skip scenes that are already loaded and
 * unload the others.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CalvaVan.Utils
{
	public sealed class SceneLoader
	{
		private readonly Common.ICoroutineProvider _coroutineProvider;
		/// <summary>
		/// Promises still in flight, keyed by scene name; each entry is removed when its promise
		/// settles.
		/// </summary>
		private readonly Dictionary<string, Promise> _pendingScenes;

		public SceneLoader(Common.ICoroutineProvider coroutineProvider)
		{
			AllowSceneActivation = true;

			_coroutineProvider = coroutineProvider;
			_pendingScenes = new Dictionary<string, Promise>();
		}

		public bool AllowSceneActivation { get; set; }

		public IPromise LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return GetSceneLoadPromise(sceneName, promise =>
			{
				_coroutineProvider.StartCoroutine(LoadSceneRoutine(sceneName, mode, promise));
			});
		}

		public IPromise LoadScenes(params string[] sceneNames)
		{
			return LoadScenes(LoadSceneMode.Single, sceneNames);
		}

		public IPromise LoadScenes(LoadSceneMode mode, params string[] sceneNames)
		{
			string[] scenes;
			if (mode == LoadSceneMode.Single)
			{
				scenes = IntersectLoadedScenes(sceneNames);
				// A Single load would unload the scenes that were kept, so the first remaining
				// scene loads additively instead. E.g. with {A, B} loaded and {B, C} requested, A
				// is unloaded, B is kept and C loads additively.
				if (scenes.Length < sceneNames.Length)
				{
					mode = LoadSceneMode.Additive;
				}
			}
			else
			{
				scenes = sceneNames;
			}

			return Promise.All(scenes.Select((s, i) => LoadScene(s, i == 0 ? mode : LoadSceneMode.Additive)).ToArray());
		}

		public IPromise ReloadScenes(params string[] sceneNames)
		{
			// Scenes that are already loaded are not skipped here: every name loads again, the
			// first one in Single mode.
			return Promise.All(sceneNames.Select((s, i) => LoadScene(s, i == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive)).ToArray());
		}

		public IPromise LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return GetSceneLoadPromise(sceneName, promise =>
			{
				_coroutineProvider.StartCoroutine(LoadSceneRoutineAsync(sceneName, mode, promise));
			});
		}

		public IPromise LoadScenesAsync(params string[] sceneNames)
		{
			return LoadScenesAsync(LoadSceneMode.Single, sceneNames);
		}

		public IPromise LoadScenesAsync(LoadSceneMode mode, params string[] sceneNames)
		{
			string[] scenes;
			if (mode == LoadSceneMode.Single)
			{
				scenes = IntersectLoadedScenes(sceneNames);
				if (scenes.Length < sceneNames.Length)
				{
					mode = LoadSceneMode.Additive;
				}
			}
			else
			{
				scenes = sceneNames;
			}
			return Promise.All(scenes.Select((s, i) => LoadSceneAsync(s, i == 0 ? mode : LoadSceneMode.Additive)).ToArray());
		}

		public IPromise ReloadScenesAsync(LoadSceneMode mode, params string[] sceneNames)
		{
			return Promise.All(sceneNames.Select((s, i) => LoadSceneAsync(s, i == 0 ? mode : LoadSceneMode.Additive)).ToArray());
		}

		private IEnumerator LoadSceneRoutine(string sceneName, LoadSceneMode mode, IPendingPromise promise)
		{
			SceneManager.LoadScene(sceneName, mode);
			// SceneManager.LoadScene finishes in the next frame, so resolution waits one frame.
			yield return null;
			promise.Resolve();
		}

		private IEnumerator LoadSceneRoutineAsync(string sceneName, LoadSceneMode mode, IPendingPromise promise)
		{
			var asyncOp = SceneManager.LoadSceneAsync(sceneName, mode);
			asyncOp.allowSceneActivation = false;

			// Unity holds the load at progress 0.9 while activation is off. The promise resolves
			// as soon as activation is released, before the scene has finished activating.
			while (asyncOp.progress < 0.9f || !AllowSceneActivation)
			{
				yield return null;
			}
			asyncOp.allowSceneActivation = true;
			promise.Resolve();
		}

		private List<string> GetLoadedScenes()
		{
			var loadedScenes = new List<string>(SceneManager.sceneCount);
			for (var i = 0; i < SceneManager.sceneCount; i++)
			{
				loadedScenes.Add(SceneManager.GetSceneAt(i).name);
			}

			return loadedScenes;
		}

		private IEnumerator UnloadScenes(string[] scenes)
		{
			yield return new WaitForEndOfFrame();
			for (var i = 0; i < scenes.Length; i++)
			{
				SceneManager.UnloadScene(scenes[i]);
			}
		}

		private string[] IntersectLoadedScenes(string[] sceneNames)
		{
			var loadedScenes = GetLoadedScenes();
			var scenesToUnload = loadedScenes.Except(sceneNames).ToArray();
			// Except returns distinct names, so the count drops below sceneCount when a requested
			// scene is already loaded or a name is loaded twice. Otherwise the names come back
			// unchanged and nothing is unloaded here.
			if (scenesToUnload.Length < SceneManager.sceneCount)
			{
				sceneNames = sceneNames.Except(loadedScenes).ToArray();
				_coroutineProvider.StartCoroutine(UnloadScenes(scenesToUnload));
			}
			return sceneNames;
		}

		private Promise GetSceneLoadPromise(string sceneName, System.Action<Promise> initialAction)
		{
			// A scene that is already loading returns its existing promise, even if this request
			// used a different mode or the async path.
			if (_pendingScenes.ContainsKey(sceneName))
			{
				return _pendingScenes[sceneName];
			}

			var promise = new Promise();
			promise.Catch(ex =>
			{
				Debug.LogErrorFormat("[SCENELOADER]\tError loading {0}: {1}", sceneName, ex.Message);
			});

			promise.Finally(() => _pendingScenes.Remove(sceneName));

			initialAction(promise);
			_pendingScenes[sceneName] = promise;
			return promise;
		}
	}
}
