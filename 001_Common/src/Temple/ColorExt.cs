using UnityEngine;

namespace Temple
{
	public static class ColorExt
	{
		/// <summary>
		/// An HTML colour such as "#3A7BD5" or "#3A7BD580"; the fallback when it can't be read.
		/// </summary>
		public static Color ParseHtmlColor(string html, Color fallback)
		{
			Color color;
			return ColorUtility.TryParseHtmlString(html, out color) ? color : fallback;
		}
	}
}
