using System.IO;

namespace CalvaVan.Utils
{
	public static class IOUtils
	{
		/// <summary>
		/// Joins path parts with the platform's separator.
		/// </summary>
		public static string CombinePaths(params string[] paths)
		{
			return Path.Combine(paths);
		}
	}
}
