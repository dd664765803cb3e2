using GalnoRex.Content;
using Common.User;
using Zenject;

namespace Common.Content
{
    /// <summary>
    /// Basic filter checks for the following:
    ///     - Content is published
    ///     - Content is unlocked by the current user or available in the country of the current user
    /// </summary>
    public sealed class BasicFilter : IContentItemFilter
    {
        private ICountryDetector _countryDetector;
        private PlayerController _playerController;

        [Inject]
        public BasicFilter(ICountryDetector countryDetector, PlayerController playerController)
        {
            _countryDetector = countryDetector;
            _playerController = playerController;
        }

        /// <seealso cref="IContentItemFilter.Filter(IContentItemVO)"/>
        public bool Filter(IContentItemVO item)
        {
            // The last detected country code is used, so the result can change after detection
            // reruns.
            var code = _countryDetector.LastDetectedCountryCode;
            return item.IsPublished() && (_playerController.IsItemUnlocked(item.id) || item.IsAvailableForCountry(code));
        }
    }
}
