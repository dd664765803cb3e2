/*
 * A Zenject installer kept as a ScriptableObject asset. InstallBindings binds the four serialized
 * settings objects as instances, binds the services and handlers as single instances, and binds
 * every signal together with its trigger. Only ErrorController is built while the container is
 * built; the rest are made when something first injects them. The signal bindings come in two
 * groups: the backend's state, error and event signals, and Melvevia's identity error signals.
 */
using Common.Content;
using Common.Repositories;
using GalnoRex.Content;
using GalnoRex.Signals;
using Melvevia;
using Melvevia.Signals;
using SeldeTra.ErrorApp;
using TelmeRix;
using UnityEngine;
using Zenject;

namespace GalnoRex
{
	/// <summary>
	/// Binds the game backend and the identity service with their settings, error handlers and signals,
	/// the login, the content and the error scene. ErrorController listens from the start.
	/// </summary>
	[CreateAssetMenu(fileName = "GalnoRexInstaller", menuName = "Installers/GalnoRexInstaller")]
	public class GalnoRexInstaller : ScriptableObjectInstaller
	{
		/// <summary>
		/// These four are filled in through the asset's inspector and handed unchanged to every
		/// class that injects their types.
		/// </summary>
		[SerializeField] private BackendSettings _backendSettings;
		[SerializeField] private MelveviaSettings _melveviaSettings;
		[SerializeField] private LoginController.Settings _loginSettings;
		[SerializeField] private ErrorController.Settings _errorSettings;

		public override void InstallBindings()
		{
			Container.BindInstance(_backendSettings);
			Container.BindInstance(_melveviaSettings);
			Container.BindInstance(_loginSettings);
			Container.BindInstance(_errorSettings);

			// AsSingle shares one instance among all classes in this container that inject the
			// type.
			Container.Bind<BackendService>().AsSingle();
			Container.Bind<BackendErrorHandler>().AsSingle();
			Container.Bind<BackendEventResponseHandler>().AsSingle();
			Container.Bind<MelveviaService>().AsSingle();
			Container.Bind<MelveviaErrorHandler>().AsSingle();
			Container.BindAllAsSingle<LoginController>();
			Container.BindAllAsSingle<ContentManager>();
			// Classes that ask for ICurrentLanguage receive the MagiLocalizer singleton.
			Container.Bind<ICurrentLanguage>().To<MagiLocalizer>().AsSingle();
			Container.Bind<SwordRepository>().AsSingle();

			// One instance answers both, so that an override set through the view reaches every detector user.
			Container.Bind<CountryCodeDetectOverride>().AsSingle();
			Container.Bind<ICountryDetector>().To<CountryCodeDetectOverride>().AsSingle();

			// NonLazy creates it while the container is built, not on first injection.
			Container.Bind<ErrorController>().AsSingle().NonLazy();

			// Each signal needs two bindings: the signal itself for listeners, who subscribe to
			// it, and its Trigger for firers, who inject the Trigger and call Fire.
			Container.BindSignal<SplashDoneSignal>();
			Container.BindTrigger<SplashDoneSignal.Trigger>();

			InstallBackendSignals();
			InstallMelveviaSignals();
		}

		private void InstallBackendSignals()
		{
			// State and error signals come first. CooldownErrorSignal is the signal
			// CooldownController subscribes to, and NetworkErrorSignal's trigger is the one
			// WWWAdapter fires on a failed download.
			Container.BindSignal<LoggedInSignal>();
			Container.BindTrigger<LoggedInSignal.Trigger>();
			Container.BindSignal<LoggedOutSignal>();
			Container.BindTrigger<LoggedOutSignal.Trigger>();
			Container.BindSignal<AuthorizationErrorSignal>();
			Container.BindTrigger<AuthorizationErrorSignal.Trigger>();
			Container.BindSignal<BackendErrorSignal>();
			Container.BindTrigger<BackendErrorSignal.Trigger>();
			Container.BindSignal<CooldownErrorSignal>();
			Container.BindTrigger<CooldownErrorSignal.Trigger>();
			Container.BindSignal<NetworkErrorSignal>();
			Container.BindTrigger<NetworkErrorSignal.Trigger>();

			// There is one pair for each data class in EventsResponseVO.Event. A new event kind
			// needs a signal in EventSignals and both of its bindings here, or injecting that
			// signal fails.
			Container.BindSignal<CreditsEventSignal>();
			Container.BindTrigger<CreditsEventSignal.Trigger>();
			Container.BindSignal<RewardCollectionUpgradeSignal>();
			Container.BindTrigger<RewardCollectionUpgradeSignal.Trigger>();
			Container.BindSignal<RewardCollectionSignal>();
			Container.BindTrigger<RewardCollectionSignal.Trigger>();
			Container.BindSignal<CommunityGameCompletedEventSignal>();
			Container.BindTrigger<CommunityGameCompletedEventSignal.Trigger>();
			Container.BindSignal<CommunityGameShortenedEventSignal>();
			Container.BindTrigger<CommunityGameShortenedEventSignal.Trigger>();
			Container.BindSignal<CommunityGameStartedEventSignal>();
			Container.BindTrigger<CommunityGameStartedEventSignal.Trigger>();
			Container.BindSignal<ContentItemUnlockEventSignal>();
			Container.BindTrigger<ContentItemUnlockEventSignal.Trigger>();
			Container.BindSignal<SwordUnlockEventSignal>();
			Container.BindTrigger<SwordUnlockEventSignal.Trigger>();
			Container.BindSignal<DailyRewardEventSignal>();
			Container.BindTrigger<DailyRewardEventSignal.Trigger>();
			Container.BindSignal<BigDailyRewardEventSignal>();
			Container.BindTrigger<BigDailyRewardEventSignal.Trigger>();
			Container.BindSignal<JobCompletedEventSignal>();
			Container.BindTrigger<JobCompletedEventSignal.Trigger>();
			Container.BindSignal<JobCompletedTaskEventSignal>();
			Container.BindTrigger<JobCompletedTaskEventSignal.Trigger>();
			Container.BindSignal<JobStartedEventSignal>();
			Container.BindTrigger<JobStartedEventSignal.Trigger>();
			Container.BindSignal<JobStoppedEventSignal>();
			Container.BindTrigger<JobStoppedEventSignal.Trigger>();
			Container.BindSignal<TimeGameCompletedEventSignal>();
			Container.BindTrigger<TimeGameCompletedEventSignal.Trigger>();
			Container.BindSignal<TimeGameShortenedEventSignal>();
			Container.BindTrigger<TimeGameShortenedEventSignal.Trigger>();
			Container.BindSignal<TimeGameStartedEventSignal>();
			Container.BindTrigger<TimeGameStartedEventSignal.Trigger>();
			Container.BindSignal<TimeGameStoppedEventSignal>();
			Container.BindTrigger<TimeGameStoppedEventSignal.Trigger>();
			Container.BindSignal<TrophyEventSignal>();
			Container.BindTrigger<TrophyEventSignal.Trigger>();
			Container.BindSignal<AchievementEventSignal>();
			Container.BindTrigger<AchievementEventSignal.Trigger>();
		}

		private void InstallMelveviaSignals()
		{
			// Melvevia's identity error signals follow the same pattern of signal plus trigger.
			Container.BindSignal<NotAuthorizedSignal>();
			Container.BindTrigger<NotAuthorizedSignal.Trigger>();
			Container.BindSignal<IdentityAlreadyInUseSignal>();
			Container.BindTrigger<IdentityAlreadyInUseSignal.Trigger>();
			Container.BindSignal<InvalidCredentialsSignal>();
			Container.BindTrigger<InvalidCredentialsSignal.Trigger>();
			Container.BindSignal<IdentityValidationFailedSignal>();
			Container.BindTrigger<IdentityValidationFailedSignal.Trigger>();
			Container.BindSignal<IdentityNotFoundSignal>();
			Container.BindTrigger<IdentityNotFoundSignal.Trigger>();
			Container.BindSignal<GenericErrorSignal>();
			Container.BindTrigger<GenericErrorSignal.Trigger>();
			Container.BindSignal<BadRequestSignal>();
			Container.BindTrigger<BadRequestSignal.Trigger>();
		}
	}
}
