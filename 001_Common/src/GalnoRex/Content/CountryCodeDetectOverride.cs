/*
 * Wraps a CountryDetector so that a manually chosen country code takes precedence over detection.
 * While an override is set, both DetectCountry and LastDetectedCountryCode return it; after
 * removal both fall back to the wrapped detector.
 */
using RSG;
using Zenject;

namespace GalnoRex.Content
{
    public class CountryCodeDetectOverride : ICountryDetector
    {
        [Inject]
        public CountryCodeDetectOverride(BackendService backendService)
        {
            _backendService = backendService;

            _countryDetector = new CountryDetector(backendService);
        }

        public string LastDetectedCountryCode
        {
            get { return _countryCodeOverride ?? _countryDetector.LastDetectedCountryCode; }
        }

        public void SetCountryCodeOverride(string countryCode)
        {
            // Stored upper-cased and pushed to the backend at once, so requests use the override
            // before the next detection.
            _countryCodeOverride = countryCode.ToUpperInvariant();
            _backendService.SetCountryCode(_countryCodeOverride);
        }

        public void RemoveCountryCodeOverride()
        {
            // Nothing is sent to the backend here; it keeps the override code until a detection
            // that queries it sets a new one.
            _countryCodeOverride = null;
        }

        public IPromise<string> DetectCountry()
        {
            if (_countryCodeOverride != null)
            {
                return Promise<string>.Resolved(_countryCodeOverride);
            }

            return _countryDetector.DetectCountry();
        }

        private readonly BackendService _backendService;

        private string _countryCodeOverride;
        private readonly CountryDetector _countryDetector;
    }
}
