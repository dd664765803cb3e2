/*
 * Switches scenes behind a transition object, saves progress when leaving listed scenes, and
 * tracks one additive overlay scene. _loadSceneEnumerator serves as the busy marker: it is set
 * when a load coroutine starts and cleared at its end. LoadScene and LoadPreviousScene do nothing
 * while it is set. _previousScene records the scene being left, for LoadPreviousScene.
 * _onLevelLoaded is raised with the new scene's name after each full load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEventExt;
using Debug = UnityEngine.Debug;

namespace TelmeRix
{
	public class SceneLoader : MonoBehaviour
	{
		[SerializeField] GameObject _transitionCanvas;
		[SerializeField] Image _colorTransition;
		[SerializeField] SoundGroup _transitionVoice;
		[SceneSelect, SerializeField] List<string> _saveAfterScenes;
		[SerializeField] StringEvent _onLevelLoaded;

		/// <summary>
		/// Assigned in Awake, so the most recently awakened loader wins; cleared on quit.
		/// </summary>
		public static SceneLoader Instance;
		IEnumerator _loadSceneEnumerator;
		string _previousScene;
		string _overlayScene;

		void Awake()
		{
			Instance = this;
			_transitionCanvas.SetActive(false);
			Application.backgroundLoadingPriority = ThreadPriority.High;
		}

		void OnApplicationQuit()
		{
			Instance = null;
		}

		/// <summary>
		/// This overload uses the colour image, tinted with the given colour, as the transition
		/// object.
		/// </summary>
		public void LoadScene(string sceneName, Color transitionColor)
		{
			if (SceneManager.GetActiveScene().name == sceneName)
			{
				Debug.LogFormat("Scene {0} is already loaded", sceneName);
				return;
			}

			if (_loadSceneEnumerator != null)
			{
				Debug.Log("You cannot load another scene while there is one being loaded");
				return;
			}

			_colorTransition.color = transitionColor;
			_loadSceneEnumerator = DoLoadScene(sceneName, _colorTransition.gameObject);
			StartCoroutine(_loadSceneEnumerator);
		}

		public void LoadScene(string sceneName, bool showTransition = true, bool withSound = true)
		{
			if (SceneManager.GetActiveScene().name == sceneName)
			{
				Debug.LogFormat("Scene {0} is already loaded", sceneName);
				return;
			}

			if (_loadSceneEnumerator != null)
			{
				Debug.Log("You cannot load another scene while there is one being loaded");
				return;
			}

			if (showTransition)
			{
				_transitionCanvas.SetActive(true);
				if (withSound) _transitionVoice.Play();
			}
			_loadSceneEnumerator = DoLoadScene(sceneName, _transitionCanvas, showTransition);
			StartCoroutine(_loadSceneEnumerator);
		}

		/// <summary>
		/// Skips both guards and any transition, and overwrites _loadSceneEnumerator even if a load
		/// is running.
		/// </summary>
		public void LoadSceneFirst(string sceneName)
		{
			_loadSceneEnumerator = DoLoadSceneFirst(sceneName);
			StartCoroutine(_loadSceneEnumerator);
		}

		public void LoadPreviousScene()
		{
			// Like LoadScene, nothing starts while another scene is being loaded.
			if (!string.IsNullOrEmpty(_previousScene) && _loadSceneEnumerator == null)
			{
				_transitionCanvas.SetActive(true);
				_loadSceneEnumerator = DoLoadScene(_previousScene, _transitionCanvas);
				_previousScene = null;
				StartCoroutine(_loadSceneEnumerator);
			}
		}

		public void LoadOverlayScene(string sceneName, System.Action onComplete = null)
		{
			StartCoroutine(DoLoadOverlayScene(sceneName, onComplete));
		}

		public void UnloadOverlayScene()
		{
			SceneManager.UnloadScene(_overlayScene);
			// An empty string marks that no overlay is loaded.
			_overlayScene = string.Empty;
		}

		public void SetPreviousScene(string scene)
		{
			_previousScene = scene;
		}

		IEnumerator DoLoadSceneFirst(string sceneName)
		{
			var activeScene = SceneManager.GetActiveScene().name;
			_previousScene = activeScene;
			SaveProgress(activeScene);
			// Here the new scene is loaded additively before the old one is unloaded, the reverse
			// of DoLoadScene.
			yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
			SceneManager.UnloadScene(activeScene);
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			_loadSceneEnumerator = null;
			_onLevelLoaded.Invoke(sceneName);
		}

		IEnumerator DoLoadScene(string sceneName, GameObject transitionObject, bool showTransition = true)
		{
			var activeScene = SceneManager.GetActiveScene().name;
			_previousScene = activeScene;

			transitionObject.SetActive(showTransition);
			SaveProgress(activeScene);

			// Waits one frame after enabling the transition before the unload starts.
			yield return null;

			// The old scene is unloaded before the new one loads, with unused assets released and
			// a collection forced in between.
			SceneManager.UnloadScene(activeScene);
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
			yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			// Making the new scene active keeps GetActiveScene correct for the next load's guard
			// and _previousScene.
			SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));

			yield return null;

			transitionObject.SetActive(false);
			// The busy marker is cleared before the event fires, so listeners can start another
			// load.
			_loadSceneEnumerator = null;
			_onLevelLoaded.Invoke(sceneName);
		}

		void SaveProgress(string activeScene)
		{
			// Saves only when the scene being left is listed and TutorialIndex is at least 1.
			if (_saveAfterScenes.Contains(activeScene)
				&& Player.Instance.TutorialIndex >= 1)
			{
				SaveData.Save();
			}
		}

		IEnumerator DoLoadOverlayScene(string sceneName, System.Action callback = null)
		{
			// Asking for the overlay already loaded does nothing, and the callback is not invoked.
			if (_overlayScene == sceneName)
				yield break;
			// Any different overlay is unloaded first, so at most one is tracked.
			if (!string.IsNullOrEmpty(_overlayScene))
				UnloadOverlayScene();
			_overlayScene = sceneName;
			yield return SceneManager.LoadSceneAsync(_overlayScene, LoadSceneMode.Additive);
			if (callback != null)
				callback.Invoke();
		}
	}
}
