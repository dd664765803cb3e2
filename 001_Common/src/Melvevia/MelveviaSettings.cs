/*
 * Unity asset holding the Melvevia base URL, the default language code and per-country settings;
 * it can be created from the asset menu. The terms, privacy and FAQ URL properties read from the
 * default country settings only.
 */
using System.Linq;
using UnityEngine;

namespace Melvevia
{
	[CreateAssetMenu]
	public class MelveviaSettings : ScriptableObject
	{
		public string MelveviaUrl { get { return _melveviaUrl; } }
		public string DefaultLanguageCode { get { return _defaultLanguageCode; } }
		public string TermsOfUseUrl { get { return _defaultCountrySettings.TermsOfUseUrl; } }
		public string PrivacyUrl { get { return _defaultCountrySettings.PrivacyUrl; } }
		public string FaqUrl { get { return _defaultCountrySettings.FaqUrl; } }

		[SerializeField, UrlField]
		private string _melveviaUrl = null;

		[SerializeField]
		private MelveviaCountrySettings _defaultCountrySettings = null;

		[SerializeField]
		private MelveviaCountrySettings[] _countrySettings = null;

		[SerializeField]
		private string _defaultLanguageCode = "en";

		public MelveviaCountrySettings GetSettingsForCountry(string countryCode)
		{
			// The first entry in array order whose AppliesForCountry returns true wins, and with
			// no match the default settings are returned.
			var foundSettings = _countrySettings.FirstOrDefault((s) => { return s.AppliesForCountry(countryCode); });

			// Not found either ?
			return foundSettings == null ? _defaultCountrySettings : foundSettings;
		}
	}
}
