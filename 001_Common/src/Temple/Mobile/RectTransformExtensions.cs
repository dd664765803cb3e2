using UnityEngine;

namespace Temple.Mobile
{
	public static class RectTransformExtensions
	{
		/// <summary>
		/// The rectangle a screen-space UI element covers, in pixels from the top-left of the screen.
		/// </summary>
		public static Rect GetScreenRect(this RectTransform rectTransform)
		{
			var corners = new Vector3[4];
			rectTransform.GetWorldCorners(corners);
			float xMin = Mathf.Min(corners[0].x, corners[2].x);
			float xMax = Mathf.Max(corners[0].x, corners[2].x);
			float yMin = Mathf.Min(corners[0].y, corners[2].y);
			float yMax = Mathf.Max(corners[0].y, corners[2].y);
			return new Rect(xMin, Screen.height - yMax, xMax - xMin, yMax - yMin);
		}
	}
}
