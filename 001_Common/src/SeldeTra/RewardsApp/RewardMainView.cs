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


		[Inject] RewardController _rewardController;
		[Inject] CreditsRewardView.EventFactory _creditRewardViewFactory;
		[Inject] RewardViewedSignal.Trigger _rewardViewedTrigger;

		/// <summary>
		/// Subscribes before starting, so the first sword reward is not missed.
		/// </summary>
		void OnEnable()
		{
			_rewardController.OnSwordUnlock += ShowSwordReward;
			_rewardController.StartShowingRewards();
		}

		void OnDisable()
		{
			_rewardController.OnSwordUnlock -= ShowSwordReward;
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
	}
}
