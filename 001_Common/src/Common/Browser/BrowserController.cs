/*
 * Shows a URL in a native inline web view after loading the browser scene additively, and tears
 * both down on Close. Open and OpenWithCachedFallback both wait on LoadBrowserScene, whose promise
 * is kept in _scenePromise and shared until Close clears it. OpenInlineBrowser then applies the
 * URL and any rect given through SetBrowserRect. The fallback path first checks reachability and
 * uses a DiskCache file when offline.
 */
using System;
using Common.Download;
using CalvaVan.Utils;
using RSG;
using Zenject;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Common.Browser
{
	public partial class BrowserController
	{
		#region injected

		[Serializable]
		public class Settings
		{
			[SerializeField] [SceneSelect] private string _browserScene;

			public string BrowserScene
			{
				get { return _browserScene; }
			}
		}

		private readonly SceneLoader _sceneLoader;
		private readonly DiskCache _diskCache;
		private readonly InlineBrowser _inlineBrowser;
		private readonly IInternetReachabilityChecker _internetReachability;
		private readonly IFileDownloader _fileDownloader;
		private readonly string _browserSceneName;

		[Inject]
		public BrowserController (SceneLoader sceneLoader, Settings settings, InlineBrowser inlineBrowser,
			IInternetReachabilityChecker internetReachability, IFileDownloader fileDownloader, DiskCache diskCache)
		{
			_sceneLoader = sceneLoader;
			_inlineBrowser = inlineBrowser;
			_internetReachability = internetReachability;
			_fileDownloader = fileDownloader;
			_diskCache = diskCache;
			_browserSceneName = settings.BrowserScene;
		}

		#endregion

		private RectTransform _browserRect;
		/// <summary>
		/// Non-null from the first load until Close; OpenInlineBrowser treats null as closed.
		/// </summary>
		private Promise _scenePromise;


		#region open

		/// Looks for cached file before opening if not reachable by checking current network state
		public void OpenWithCachedFallback (string url)
		{
			var uri = new Uri (url);

			LoadBrowserScene ()
				.Then (() => _internetReachability.CheckReachability ())
				.Done (reachable =>
				{
					// Offline with a cached copy, the page loads from disk and the URL fragment is
					// kept, so a URL ending in #intro opens the cached file at #intro.
					if (!reachable && _diskCache.HasItem (uri))
						url = "file:///" + _diskCache.GetPathFromItem (uri) + uri.Fragment;
					else
						_fileDownloader.Fetch (url, true).Done (www => _diskCache.AddItem (uri, www.Bytes));

					OpenInlineBrowser (url);
				});
		}

		public void Open (string url)
		{
			LoadBrowserScene ()
				.Done (() => OpenInlineBrowser (url));
		}

		public void Close ()
		{
			// Clearing the promise turns pending opens into no-ops and makes the next open reload
			// the scene.
			_scenePromise = null;
			_inlineBrowser.Close ();
			SceneManager.UnloadScene (_browserSceneName);
		}

		#endregion

		public void SetBrowserRect (RectTransform rect)
		{
			_browserRect = rect;
		}

		#region private
		/// <summary>
		/// Loads the browser scene additively once; later calls get the same load until Close.
		/// </summary>
		private IPromise LoadBrowserScene ()
		{
			if (_scenePromise == null)
			{
				var promise = new Promise ();
				// Stored before LoadScene runs, so a load that completes at once still resolves
				// the stored promise.
				_scenePromise = promise;
				_sceneLoader.LoadScene (_browserSceneName, LoadSceneMode.Additive).Done (promise.Resolve);
			}
			return _scenePromise;
		}


		private void OpenInlineBrowser (string url)
		{
			// The scene finished loading after Close, so nothing is shown.
			if (_scenePromise == null)
				return;

			_inlineBrowser.SetUrl (url);
			if (_browserRect != null)
				_inlineBrowser.MatchRectTransform (_browserRect);
			_inlineBrowser.Open ();
		}

		#endregion
	}
}
