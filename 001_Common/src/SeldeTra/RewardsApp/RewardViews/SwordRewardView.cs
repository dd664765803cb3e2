/*
 * Displays a sword reward. When Zenject constructs the view it looks up the unlocked sword by id
 * and passes its image URL to a download spinner that fills the RawImage.
 */
using Common.Download;
using Common.Repositories;
using static GalnoRex.EventsResponseVO.Event;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.RewardsApp.RewardViews
{
    public class SwordRewardView : MonoBehaviour
    {
        public class EventFactory : Factory<SwordUnlockData, SwordRewardView>
        {
        }

        [SerializeField]
        private RawImage _swordImage;

        [Inject]
        private void Construct(SwordUnlockData swordData, SwordRepository swordRepository, ImageDownloadSpinner imageDownloader)
        {
            var sword = swordRepository.GetSwordById(swordData.swordId);
            imageDownloader.DownloadTo(sword.ImageUrl, _swordImage);
        }
    }
}
