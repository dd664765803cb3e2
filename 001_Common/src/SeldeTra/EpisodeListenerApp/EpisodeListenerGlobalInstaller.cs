/*
 * Binds, for the whole app, the microphone permission asker, the episode repository, and the
 * detected and failed signals with their triggers.
 */
using UnityEngine;
using Zenject;
using Common;
using Common.Repositories;
using GalnoRex;
using UnityEngine.UI;
using CalvaVan.Utils;

namespace SeldeTra.EpisodeListenerApp
{
	[CreateAssetMenu(menuName = "Installers/EpisodeListenerGlobalInstaller", fileName = "EpisodeListenerGlobalInstaller")]
	public class EpisodeListenerGlobalInstaller : ScriptableObjectInstaller
	{
		public override void InstallBindings()
		{
			// NonLazy makes the container create the permission asker when it is built, not on
			// first injection.
			Container.BindAllAsSingle<AskMicrophonePermission>()
			         .NonLazy();
			// NonLazy, so the episodes are registered for the content sync at login.
			Container.Bind<AcrEpisodeRepository>().AsSingle().NonLazy();

			Container.BindSignal<EpisodeDetectedSignal>();
			Container.BindTrigger<EpisodeDetectedSignal.Trigger>();

			Container.BindSignal<EpisodeDetectionFailedSignal>();
			Container.BindTrigger<EpisodeDetectionFailedSignal.Trigger>();
		}
	}
}
