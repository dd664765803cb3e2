using GalnoRex.Content;
using Melvevia;
using RSG;
using Zenject;

namespace Common
{
	/// <summary>
	/// The identity service's settings (legal and help pages) for the country the player is in.
	/// </summary>
	public class CountryHelper
	{
		private readonly ICountryDetector _countryDetector;
		private readonly MelveviaSettings _melveviaSettings;

		[Inject]
		public CountryHelper(ICountryDetector countryDetector, MelveviaSettings melveviaSettings)
		{
			_countryDetector = countryDetector;
			_melveviaSettings = melveviaSettings;
		}

		public IPromise<MelveviaCountrySettings> GetCurrentCountrySettings()
		{
			return _countryDetector.DetectCountry().Then(code => _melveviaSettings.GetSettingsForCountry(code));
		}
	}
}
