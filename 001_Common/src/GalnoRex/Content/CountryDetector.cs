/*
 * Asks the backend for the country code, using the device locale's country, and caches the answer
 * for fifteen minutes. Each fresh code is also passed to the backend service.
 */
using System;
using RSG;
using Temple.Mobile;
using Zenject;

namespace GalnoRex.Content
{
    public sealed class CountryDetector : ICountryDetector
    {
        [Inject]
        public CountryDetector(BackendService backendService)
        {
            _backendService = backendService;
        }

        public string LastDetectedCountryCode { get; private set; }

        public IPromise<string> DetectCountry()
        {
            var elapsed = DateTimeOffset.UtcNow - _lastDetect;
            // The first call always queries: _lastDetect starts at MinValue, so elapsed is huge,
            // and a null cached code also forces a query.
            if (LastDetectedCountryCode != null && elapsed.TotalSeconds < TIME_UNTIL_DETECT)
            {
                return Promise<string>.Resolved(LastDetectedCountryCode);
            }

            var promise = _backendService.GetCountryCode(DeviceLocale.GetCountryCode());
            // State changes only on success; a failed lookup keeps the previous code and time.
            promise.Done(code =>
            {
                _lastDetect = DateTimeOffset.UtcNow;
                LastDetectedCountryCode = code;
                _backendService.SetCountryCode(code);
            });

            return promise;
        }

        private readonly BackendService _backendService;
        /// <summary>
        /// 60 * 15 = 900 seconds.
        /// </summary>
        private static readonly double TIME_UNTIL_DETECT = 60 * 15d;
        private DateTimeOffset _lastDetect = DateTimeOffset.MinValue;
    }
}
