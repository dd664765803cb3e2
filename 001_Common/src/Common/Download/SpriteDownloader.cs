using System;
using RSG;
using UnityEngine;
using Zenject;

namespace Common.Download
{
	/// <summary>
	/// Makes downloaded images into sprites the size of the image, pivoted at the centre. Each address
	/// is made once; a failed download is dropped from the cache so that a later request tries again.
	/// </summary>
	public sealed class SpriteDownloader : IAssetDownloader<Sprite>
	{
		private readonly IAssetDownloader<Texture2D> _textureDownloader;
		private readonly UriAssetCache<Promise<Sprite>> _cache;

		[Inject]
		public SpriteDownloader(IAssetDownloader<Texture2D> textureDownloader, UriAssetCache<Promise<Sprite>> cache)
		{
			_textureDownloader = textureDownloader;
			_cache = cache;
		}

		public IPromise<Sprite> Download(string fileOrUrl)
		{
			return Download(new Uri(fileOrUrl));
		}

		public IPromise<Sprite> Download(Uri uri)
		{
			return _cache.GetOrDownload(uri, () => _textureDownloader.Download(uri).Then(texture =>
			{
				var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				sprite.name = texture.name;
				return sprite;
			}));
		}
	}
}
