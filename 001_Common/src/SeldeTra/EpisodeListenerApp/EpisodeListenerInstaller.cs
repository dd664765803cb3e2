/*
 * Binds the scene's main view and audio listener instances, and one controller for the scene
 * container, so every object injected here gets the same controller.
 */
using UnityEngine;
using Zenject;
using CalvaVan;

namespace SeldeTra.EpisodeListenerApp
{
	public class EpisodeListenerInstaller : MonoInstaller
	{
		[SerializeField] EpisodeListenerMainView _mainView;
		[SerializeField] AcrCloudListener _acrListener;

		public override void InstallBindings()
		{
			Container.BindInstance(_mainView);
			Container.BindInstance(_acrListener);
			Container.Bind<EpisodeListenerController>().AsSingle();
		}
	}
}
