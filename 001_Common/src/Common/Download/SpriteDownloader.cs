using System;
using RSG;
using UnityEngine;
using Zenject;

namespace Common.Download
{
	/// <summary>
	/// Downloads images into sprites the size of the image, pivoted at the centre. Each address is
	/// downloaded once; a failed download is dropped from the cache so that a later request tries again.
	/// </summary>
	public sealed class SpriteDownloader : IAssetDownloader<Sprite>
	{
		private readonly IFileDownloader _fileDownloader;
		private readonly UriAssetCache<Promise<Sprite>> _cache;

		[Inject]
		public SpriteDownloader(IFileDownloader fileDownloader, UriAssetCache<Promise<Sprite>> cache)
		{
			_fileDownloader = fileDownloader;
			_cache = cache;
		}

		public IPromise<Sprite> Download(string fileOrUrl)
		{
			return Download(new Uri(fileOrUrl));
		}

		public IPromise<Sprite> Download(Uri uri)
		{
			Promise<Sprite> promise;
			if (_cache.TryGet(uri, out promise))
			{
				return promise;
			}

			promise = new Promise<Sprite>();
			_cache.Add(uri, promise);
			var pending = promise;
			_fileDownloader.Fetch(uri, false).Done(result =>
			{
				var texture = new Texture2D(2, 2);
				texture.LoadImage(result.Bytes);
				var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				sprite.name = uri.AbsoluteUri;
				pending.Resolve(sprite);
			}, ex =>
			{
				_cache.Remove(uri);
				pending.Reject(ex);
			});
			return promise;
		}
	}
}
