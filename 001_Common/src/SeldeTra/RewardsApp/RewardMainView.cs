using Common.Signals;
using Common.RewardOverlay;
using SeldeTra.RewardsApp.RewardViews;
using CalvaVan.UI;
using UnityEngine;
using Zenject;

namespace SeldeTra.RewardsApp
{
	public class RewardMainView : MonoBehaviour
	{
		[SerializeField] RewardPageView _rewardPageView;
		[SerializeField] SwordAnimationsController _swordPageView;
		[SerializeField] ChestRewardView _chestRewardView;


		[Inject] RewardController _rewardController;
		[Inject] CreditsRewardView.EventFactory _creditRewardViewFactory;
		[Inject] RewardViewedSignal.Trigger _rewardViewedTrigger;

		/// <summary>
		/// Subscribes before starting, so the first reward is not missed.
		/// </summary>
		void OnEnable()
		{
			_rewardController.OnSwordUnlock += ShowSwordReward;
			_rewardController.OnCredits += ShowCreditsReward;
			_rewardController.OnChest += ShowChestReward;
			_rewardController.OnContentItem += ShowContentReward;
			_rewardController.StartShowingRewards();
		}

		void OnDisable()
		{
			_rewardController.OnSwordUnlock -= ShowSwordReward;
			_rewardController.OnCredits -= ShowCreditsReward;
			_rewardController.OnChest -= ShowChestReward;
			_rewardController.OnContentItem -= ShowContentReward;
		}

		public void ShowNextReward()
		{
			_rewardController.TriggerNextReward();
		}

		void ShowSwordReward(GalnoRex.EventsResponseVO.Event.SwordUnlockData swordData)
		{
			Debug.LogFormat("<color=#ff0>RewardSword from stream: {0}</color>", swordData);
			// The next reward runs only after the sword animation finishes, so rewards are shown
			// one at a time.
			_swordPageView.Show(swordData)
						  .Done(ShowNextReward);
			_rewardViewedTrigger.Fire(swordData.swordId);
		}

		/// <summary>
		/// The credits tile is shown on the reward page until the page is collected.
		/// </summary>
		void ShowCreditsReward(GalnoRex.EventsResponseVO.Event.CreditsData creditsData)
		{
			var creditsView = _creditRewardViewFactory.Create(creditsData);
			creditsView.transform.SetParent(_rewardPageView.transform, false);
			_rewardPageView.Show().Done(() =>
			{
				Destroy(creditsView.gameObject);
				ShowNextReward();
			});
		}

		void ShowChestReward(GalnoRex.EventsResponseVO.Event.RewardCollectionData chestData)
		{
			_chestRewardView.gameObject.SetActive(true);
			_chestRewardView.UpdateChestGraphics(chestData);
			_chestRewardView.MoveToIcon().Done(ShowNextReward);
		}

		/// <summary>
		/// A content item has no graphics of its own and shows as a chest of level -1, the CalvaVan skin.
		/// </summary>
		void ShowContentReward(GalnoRex.EventsResponseVO.Event.ContentItemUnlockData contentData)
		{
			_chestRewardView.gameObject.SetActive(true);
			_chestRewardView.SetChestLevel(-1);
			_chestRewardView.MoveToIcon().Done(ShowNextReward);
		}
	}
}
