/*
 * Plays the item animation and resolves once the animator reports that the ItemObtained state has
 * ended, then hides itself. Collect sets the CollectItem trigger and runs either from the skip
 * button or on its own after three seconds.
 */
using DG.Tweening;
using CalvaVan.Utils;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace SeldeTra.RewardsApp
{
	public class RewardPageView : MonoBehaviour
	{
		[SerializeField] Animator _itemAnimator;
		[SerializeField] Button _skipButton;

		readonly int _collectItemTrigger  = Animator.StringToHash("CollectItem");
		readonly int _itemObtainedState = Animator.StringToHash("Base Layer.ItemObtained");

		Promise _rewardPromise;
		Promise _swordPromise;
		IPromiseTimer _promiseTimer;

		[Inject]
		void Construct(IPromiseTimer promiseTimer)
		{
			_promiseTimer = promiseTimer;
			_skipButton.onClick.AddListener(Collect);
		}

		public IPromise Show()
		{
			gameObject.SetActive(true);
			_itemAnimator.Play(0);
			_skipButton.interactable = true;
			// The auto-collect ignores time scale and carries this view's id, so both Collect and
			// the Done handler below can kill it.
			DOVirtual.DelayedCall(3, Collect, true).SetId(this);
			var p = _promiseTimer.WaitUntil(i => _itemAnimator.HasStateEnded(_itemObtainedState));
			p.Done(() =>
			{
				DOTween.Kill(this);
				gameObject.SetActive(false);
			});
			return p;
		}

		void Collect()
		{
			_itemAnimator.SetTrigger(_collectItemTrigger);
			// Turned off so the trigger is set at most once per tap, and the auto-collect is called
			// off.
			_skipButton.interactable = false;
			DOTween.Kill(this);
		}


	}
}
