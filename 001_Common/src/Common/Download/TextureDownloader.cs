using System;
using RSG;
using UnityEngine;
using Zenject;

namespace Common.Download
{
	/// <summary>
	/// Downloads images into textures. Each address is downloaded once; a failed download is dropped
	/// from the cache so that a later request tries again.
	/// </summary>
	public sealed class TextureDownloader : IAssetDownloader<Texture2D>
	{
		[Serializable]
		public class Settings
		{
		}

		private readonly IFileDownloader _fileDownloader;
		private readonly UriAssetCache<Promise<Texture2D>> _cache;

		[Inject]
		public TextureDownloader(IFileDownloader fileDownloader, UriAssetCache<Promise<Texture2D>> cache)
		{
			_fileDownloader = fileDownloader;
			_cache = cache;
		}

		public IPromise<Texture2D> Download(string fileOrUrl)
		{
			return Download(new Uri(fileOrUrl));
		}

		public IPromise<Texture2D> Download(Uri uri)
		{
			return _cache.GetOrDownload(uri, () => _fileDownloader.Fetch(uri, false).Then(result =>
			{
				var texture = new Texture2D(2, 2);
				texture.LoadImage(result.Bytes);
				texture.name = uri.AbsoluteUri;
				return texture;
			}));
		}
	}
}
