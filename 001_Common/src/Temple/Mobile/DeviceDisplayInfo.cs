using UnityEngine;

namespace Temple.Mobile
{
	/// <summary>
	/// The screen in density-independent units, as Android's views measure it: pixels divided by the
	/// scale factor (dpi / 160).
	/// </summary>
	public static class DeviceDisplayInfo
	{
		public static float ScaleFactor
		{
			get { return Screen.dpi > 0 ? Screen.dpi / 160f : 1f; }
		}

		public static float Width
		{
			get { return Screen.width / ScaleFactor; }
		}

		public static float Height
		{
			get { return Screen.height / ScaleFactor; }
		}
	}
}
