using System;
using System.Collections.Generic;

namespace Common.Download
{
	/// <summary>
	/// Keeps one entry for each address, so that an asset is downloaded only once.
	/// </summary>
	public sealed class UriAssetCache<T>
	{
		private readonly Dictionary<Uri, T> _items = new Dictionary<Uri, T>();

		public bool TryGet(Uri uri, out T item)
		{
			return _items.TryGetValue(uri, out item);
		}

		public void Add(Uri uri, T item)
		{
			_items[uri] = item;
		}

		public void Remove(Uri uri)
		{
			_items.Remove(uri);
		}
	}
}
