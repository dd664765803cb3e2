using Common.RewardOverlay;
using SeldeTra.RewardsApp.RewardViews;
using UnityEngine;
using Zenject;

namespace Common.RewardOverlay.Installers
{
	/// <summary>
	/// Only replaces the sword view factory binding when a prefab is assigned, so another
	/// installer's binding is left as it is.
	/// </summary>
	[CreateAssetMenu(menuName = "Installers/RewardspGlobalInstaller", fileName = "RewardGlobalInstaller")]
	public class RewardGlobalInstaller : ScriptableObjectInstaller
	{
		[SerializeField] SwordRewardView _swordRewardView;

		public override void InstallBindings()
		{
			if(_swordRewardView != null)
			{
				// Unbinds first so the new factory binding doesn't conflict with an existing one.
				Container.Unbind<SwordRewardView.EventFactory>();
				Container.BindFactory<GalnoRex.EventsResponseVO.Event.SwordUnlockData, SwordRewardView, SwordRewardView.EventFactory>()
						 .FromPrefab(_swordRewardView);
			}
		}
	}
}
