/*
 * Binds the overlay scene's main view, sword animation view and sword animation controller
 * instances for injection.
 */
using UnityEngine;
using Zenject;

namespace SeldeTra.RewardsApp
{
	public class RewardOverlayInstaller : MonoInstaller
	{
		[SerializeField] RewardMainView _mainView;
		[SerializeField] SwordAnimationsMainView _swordAnimationsMainView;
		[SerializeField] SwordAnimationsController _swordAnimationsMainController;


		public override void InstallBindings()
		{
			Container.BindInstance(_mainView);
			Container.BindInstance(_swordAnimationsMainView);
			Container.BindInstance(_swordAnimationsMainController);
		}
	}
}
