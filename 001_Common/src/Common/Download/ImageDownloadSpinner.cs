using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Common.Download
{
	/// <summary>
	/// Puts a downloaded image into a RawImage, showing a spinner over it until the image is there.
	/// </summary>
	public class ImageDownloadSpinner
	{
		[Serializable]
		public class Settings
		{
			[SerializeField] private GameObject _spinnerPrefab;

			public GameObject SpinnerPrefab
			{
				get { return _spinnerPrefab; }
			}
		}

		private readonly IAssetDownloader<Texture2D> _textureDownloader;
		private readonly Settings _settings;

		[Inject]
		public ImageDownloadSpinner(IAssetDownloader<Texture2D> textureDownloader, Settings settings)
		{
			_textureDownloader = textureDownloader;
			_settings = settings;
		}

		/// <summary>
		/// The target is hidden while the spinner shows; a failed download leaves it hidden.
		/// </summary>
		public void DownloadTo(string url, RawImage target)
		{
			GameObject spinner = null;
			if (_settings.SpinnerPrefab != null)
			{
				spinner = UnityEngine.Object.Instantiate(_settings.SpinnerPrefab, target.transform.parent, false);
				spinner.transform.position = target.transform.position;
			}
			target.enabled = false;

			_textureDownloader.Download(url).Done(texture =>
			{
				if (spinner != null) UnityEngine.Object.Destroy(spinner);
				if (target == null) return;
				target.texture = texture;
				target.enabled = true;
			}, ex =>
			{
				if (spinner != null) UnityEngine.Object.Destroy(spinner);
				Debug.LogWarningFormat("Image {0} could not be downloaded: {1}", url, ex.Message);
			});
		}
	}
}
