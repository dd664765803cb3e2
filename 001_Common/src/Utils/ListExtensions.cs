using System.Collections.Generic;

namespace Utils
{
	public static class ListExtensions
	{
		/// <summary>
		/// The element at the index brought into the list's range: below 0 gives the first, past the end the
		/// last. The list must not be empty.
		/// </summary>
		public static T ElementAtClamped<T>(this IList<T> list, int index)
		{
			if (index < 0) return list[0];
			if (index >= list.Count) return list[list.Count - 1];
			return list[index];
		}
	}
}
