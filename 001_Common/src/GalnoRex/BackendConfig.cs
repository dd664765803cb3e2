using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalnoRex
{
	/// <summary>
	/// This is wrapper class for BackendConfigVO, the Json backend configuration
	/// from the backend  
	/// </summary>
	public sealed class BackendConfig
	{
		/// <summary>
		/// This key must exist in countries after construction, or GetCountryConfig throws for
		/// unknown codes.
		/// </summary>
		private const string _fallbackCountryCode = "fallback";
		
		private readonly BackendConfigVO _vo;
		private IEnumerable<LanguageOptionVO> _allLanguageOptions;

		public System.Version AppVersion { get; private set; }
		public BackendConfigVO.Urls Urls { get { return _vo.url; } }
		public LanguageOptionVO DefaultLanguage { get { return _vo.default_app_language; } }
		public IEnumerable<LanguageOptionVO> AppLanguages { get { return _allLanguageOptions; } }

		public BackendConfig(BackendConfigVO vo)
		{
			_vo = vo;
			// The version is set first so that a bad or missing app_version only logs a warning
			// instead of aborting construction.
			SetAppVersion();
			// This must run before any country lookup so that market-only configs still contain
			// the fallback entry.
			SetBackwardsCompatibleConfig();
			// The default language is listed first; app_languages must be non-null in both
			// branches.
			_allLanguageOptions = _vo.default_app_language == null 
				? _vo.app_languages
				: new[] { _vo.default_app_language }.Concat(_vo.app_languages);
		}

		private void SetBackwardsCompatibleConfig()
		{
			// The conversion applies only to a config that has markets but no countries and no
			// configs; countries and configs must be non-null.
			if (_vo.markets != null && _vo.markets.Count > 0 && _vo.countries.Count == 0 && _vo.configs.Count == 0)
			{
				// Populate the old countries, config with our market config for fallback country only.
				var market = _vo.markets[0];
				var config = new BackendConfigVO.CountryConfig
				{
					host = market.host,
					access_key = market.access_key,
					access_secret = market.access_secret
				};
				// The fallback entry points at index 0, which matches the one config added next
				// into the empty list.
				_vo.countries.Add(_fallbackCountryCode, 0);
				_vo.configs.Add(config);
			}
		}

		private void SetAppVersion()
		{
			AppVersion = new System.Version(1, 0, 0); // Fallback version

			try
			{
				// A null or malformed version string throws here and leaves version 1.0.0.
				AppVersion = new System.Version(_vo.app_version);
			}
			catch (Exception e)
			{
				Debug.LogWarningFormat("AppVersion not found in remote backendconfig: {0} ", e.Message);
			}
		}

		/// <summary>
		/// Returns the country config for a specific <em>countryCode</em>, which
		/// should be two letters in uppercase.
		/// If corresponding countryCode is not found, the configuration of the
		/// fallback country is returned.
		/// </summary>
		public BackendConfigVO.CountryConfig GetCountryConfig(string countryCode)
		{
			// An unknown code is redirected to the fallback entry; a null code throws from
			// ContainsKey.
			if (!_vo.countries.ContainsKey(countryCode))
			{
				countryCode = _fallbackCountryCode;
			}

			int configIndex = _vo.countries[countryCode];
			// The country's value is an index into configs, so the two collections must stay
			// aligned.
			return _vo.configs[configIndex];
		}
	}
}
