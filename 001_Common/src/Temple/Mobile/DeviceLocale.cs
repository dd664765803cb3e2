using UnityEngine;

namespace Temple.Mobile
{
	/// <summary>
	/// The device's locale settings, read from Android's java.util.Locale.
	/// </summary>
	public static class DeviceLocale
	{
		/// <summary>
		/// The two-letter region of the device's default locale, e.g. "US"; null if the device has none.
		/// </summary>
		public static string GetCountryCode()
		{
			using (var locale = new AndroidJavaClass("java.util.Locale"))
			using (var defaultLocale = locale.CallStatic<AndroidJavaObject>("getDefault"))
			{
				var country = defaultLocale.Call<string>("getCountry");
				return string.IsNullOrEmpty(country) ? null : country.ToUpperInvariant();
			}
		}
	}
}
