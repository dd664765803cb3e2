using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using RSG;
using UnityEngine;

namespace Common.Download
{
	/// <summary>
	/// Keeps downloaded files under the persistent data path, keyed by their address without its
	/// fragment, so that they can be opened offline.
	/// </summary>
	public sealed class DiskCache
	{
		private string CachePath
		{
			get { return Path.Combine(Application.persistentDataPath, "cache"); }
		}

		/// <summary>
		/// Makes the cache folder ready before anything is stored or looked up.
		/// </summary>
		public IPromise PreCacheItems()
		{
			Directory.CreateDirectory(CachePath);
			return Promise.Resolved();
		}

		public bool HasItem(Uri uri)
		{
			return File.Exists(GetPathFromItem(uri));
		}

		public string GetPathFromItem(Uri uri)
		{
			return Path.Combine(CachePath, GetFileName(uri));
		}

		/// <summary>
		/// Stores the file, replacing an older copy of the same address.
		/// </summary>
		public void AddItem(Uri uri, byte[] bytes)
		{
			try
			{
				Directory.CreateDirectory(CachePath);
				File.WriteAllBytes(GetPathFromItem(uri), bytes);
			}
			catch (IOException ex)
			{
				Debug.LogException(ex);
			}
		}

		private static string GetFileName(Uri uri)
		{
			var address = uri.GetLeftPart(UriPartial.Query);
			using (var sha = SHA1.Create())
			{
				var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(address));
				return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant() + Path.GetExtension(uri.AbsolutePath);
			}
		}
	}
}
