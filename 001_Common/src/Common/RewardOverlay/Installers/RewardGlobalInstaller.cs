using Common.Content;
using Common.Repositories;
using Common.RewardOverlay;
using SeldeTra.RewardsApp.RewardViews;
using UnityEngine;
using Zenject;

namespace Common.RewardOverlay.Installers
{
	/// <summary>
	/// Binds the reward overlay's controller and reward tile factories, the reward collection repositories
	/// and the content item filter. Only replaces the sword view factory binding when a prefab is assigned,
	/// so another installer's binding is left as it is.
	/// </summary>
	[CreateAssetMenu(menuName = "Installers/RewardspGlobalInstaller", fileName = "RewardGlobalInstaller")]
	public class RewardGlobalInstaller : ScriptableObjectInstaller
	{
		[SerializeField] SwordRewardView _swordRewardView;
		[SerializeField] CreditsRewardView _creditsRewardView;
		[SerializeField] RewardController.Settings _rewardSettings;

		public override void InstallBindings()
		{
			if(_swordRewardView != null)
			{
				// Unbinds first so the new factory binding doesn't conflict with an existing one.
				Container.Unbind<SwordRewardView.EventFactory>();
				Container.BindFactory<GalnoRex.EventsResponseVO.Event.SwordUnlockData, SwordRewardView, SwordRewardView.EventFactory>()
						 .FromPrefab(_swordRewardView);
			}
			Container.BindFactory<GalnoRex.EventsResponseVO.Event.CreditsData, CreditsRewardView, CreditsRewardView.EventFactory>()
					 .FromPrefab(_creditsRewardView);

			Container.BindInstance(_rewardSettings);
			Container.Bind<RewardController>().AsSingle();
			// NonLazy, so they are registered for the content sync at login.
			Container.Bind<RewardCollectionRepository>().AsSingle().NonLazy();
			Container.Bind<RewardCollectionSkinRepository>().AsSingle().NonLazy();
			Container.Bind<IContentItemFilter>().To<BasicFilter>().AsSingle();
		}
	}
}
