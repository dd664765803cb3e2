using System.Collections.Generic;
using System.Linq;

namespace GalnoRex
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// The items separated by commas, e.g. "US, CA"; empty for no items.
		/// </summary>
		public static string ToNiceString<T>(this IEnumerable<T> items)
		{
			return string.Join(", ", items.Select(i => i == null ? "null" : i.ToString()));
		}
	}
}
