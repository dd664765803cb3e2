using System;
using RSG;

namespace Common.Download
{
	public static class UriAssetCacheExtensions
	{
		/// <summary>
		/// The asset of the address: the one cached, or else the one the download gives, cached at once so
		/// that each address is fetched once. A failed download is dropped from the cache so that a later
		/// request tries again.
		/// </summary>
		public static IPromise<T> GetOrDownload<T>(this UriAssetCache<Promise<T>> cache, Uri uri, Func<IPromise<T>> download)
		{
			Promise<T> promise;
			if (cache.TryGet(uri, out promise))
			{
				return promise;
			}

			promise = new Promise<T>();
			cache.Add(uri, promise);
			var pending = promise;
			download().Done(pending.Resolve, ex =>
			{
				cache.Remove(uri);
				pending.Reject(ex);
			});
			return promise;
		}
	}
}
