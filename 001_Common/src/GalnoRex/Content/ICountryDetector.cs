using RSG;

namespace GalnoRex.Content
{
	/// <summary>
	/// Tells the country the player is in, as the backend decides it.
	/// </summary>
	public interface ICountryDetector
	{
		/// <summary>
		/// Null until a detection has finished.
		/// </summary>
		string LastDetectedCountryCode { get; }

		IPromise<string> DetectCountry();
	}
}
