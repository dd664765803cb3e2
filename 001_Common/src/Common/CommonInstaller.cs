/*
 * Registers the app-wide services in the Zenject container. These are components hosted on new
 * named GameObjects, the promise timer, the scene, terms and back-button controllers, and signals.
 * The helper methods add the JSON, web download, user and cooldown bindings. Settings objects
 * serialized on this asset are bound as instances so their consumers can be constructed. NonLazy
 * bindings are created when the container starts rather than on first request.
 */
using Common.Browser;
using Common.Download;
using Common.Json;
using Common.Signals;
using Common.User;
using CalvaVan.Cheats;
using CalvaVan.UI;
using CalvaVan.Utils;
using RSG;
using UnityEngine;
using UnityToolbag;
using Zenject;

namespace Common
{
	[CreateAssetMenu(fileName = "CommonInstaller", menuName = "Installers/CommonInstaller")]
	public class CommonInstaller : ScriptableObjectInstaller
	{
		[SerializeField] private ImageDownloadSpinner.Settings _imageDownloadSpinnerSettings;

		[SerializeField] private TextureDownloader.Settings _textureDownloaderSettings;

		[SerializeField] private PlayerRank.Settings _playerRankSettings;

		[SerializeField] private TermsAndPrivacyController.Settings _termsAndPrivacySettings;

		public override void InstallBindings ()
		{
			// Creates a GameObject named [UnityBridge] hosting UnityBridge, served as the
			// ICoroutineProvider; NonLazy makes it exist from startup.
			Container.Bind<ICoroutineProvider> ()
				.To<UnityBridge> ()
				.FromGameObject ()
				.WithGameObjectName ("[UnityBridge]")
				.AsSingle ()
				.NonLazy ();

			Container.Bind<Dispatcher> ()
				.ToSelf ()
				.FromGameObject ()
				.WithGameObjectName ("[Dispatcher]")
				.AsSingle ()
				.NonLazy ();

			//rsg
			Container.Bind<IPromiseTimer> ().To<PromiseTimer> ().AsSingle ();

			Container.BindAllAsSingle<SceneLoader> ();
			Container.BindAllAsSingle<TermsAndPrivacyController> ();
			Container.BindAllAsSingle<AndroidBackButtonController> ();

			// Without NonLazy, the [DebugConsole] GameObject is only created when something first
			// requests DebugConsole.
			Container.Bind<DebugConsole> ()
				.ToSelf ()
				.FromGameObject ()
				.WithGameObjectName ("[DebugConsole]")
				.AsSingle ();
			Container.Bind<CheatInstaller> ().AsSingle ().NonLazy ();

			Container.BindInstance (_termsAndPrivacySettings);

			Container.Install<AppSignalsInstaller> ();
			Container.Install<CommonSignalsInstaller> ();

			Container.Bind<CountryHelper> ().AsSingle ();

			InstallJsonBindings ();
			InstallWebBindings ();
			InstallUserBindings ();
			InstallCooldownBindings ();
		}

		private void InstallCooldownBindings ()
		{
			Container.Bind<CooldownController> ()
				.ToSelf ()
				.FromGameObject ()
				.WithGameObjectName ("[CooldownController]")
				.AsSingle ()
				.NonLazy ();

			// Signal and trigger are bound as a pair: code holding the trigger fires
			// CooldownReadySignal, and code holding the signal subscribes to it.
			Container
				.BindSignal<CooldownReadySignal> ();
			Container
				.BindTrigger<CooldownReadySignal.Trigger> ();
		}

		private void InstallJsonBindings ()
		{
			// One serializer class fills both the reading and the writing contract.
			Container.Bind<IJsonDeserializer> ().To<FullSerializerJsonSerializer> ().AsSingle ();
			Container.Bind<IJsonSerializer> ().To<FullSerializerJsonSerializer> ().AsSingle ();
		}

		private void InstallUserBindings ()
		{
			// Player, PlayerRank and PlayerController are singletons, so every consumer shares one
			// of each.
			Container.Bind<Player> ().AsSingle ();
			//rank
			Container.Bind<PlayerRank> ().AsSingle ();
			Container.BindInstance (_playerRankSettings);

			Container.Bind<PlayerController> ().AsSingle ();

			//player profile interface
			Container.BindAllAsSingle<ProfileManager> ().NonLazy ();

			//content updates
			Container
				.BindSignal<ContentUpdatedSignal> ();
			Container
				.BindTrigger<ContentUpdatedSignal.Trigger> ();

			Container
				.BindSignal<PlayerUpdatedSignal> ();
			Container
				.BindTrigger<PlayerUpdatedSignal.Trigger> ();
		}

		private void InstallWebBindings ()
		{
			// Files are deserialized into memory and stored in a cache
			Container.Bind<IAssetDownloader<Sprite>> ().To<SpriteDownloader> ().AsSingle ();
			Container.Bind<IAssetDownloader<Texture2D>> ().To<TextureDownloader> ().AsSingle ();

			Container.BindInstance (_textureDownloaderSettings);

			//image spinner
			Container.BindAllInterfacesAndSelf<ImageDownloadSpinner> ()
				.To<ImageDownloadSpinner> ()
				.AsTransient ();
			Container.BindInstance (_imageDownloadSpinnerSettings);


			// WhenInjectedInto limits each cache to its downloader, so texture and sprite promises
			// are kept in separate caches.
			Container
				.Bind<UriAssetCache<Promise<Texture2D>>> ()
				.AsSingle ()
				.WhenInjectedInto<IAssetDownloader<Texture2D>> ();

			Container
				.Bind<UriAssetCache<Promise<Sprite>>> ()
				.AsSingle ()
				.WhenInjectedInto<IAssetDownloader<Sprite>> ();

			// NonLazy: DiskCache is constructed when the container starts, not on first use.
			Container.Bind<DiskCache> ().AsSingle ().NonLazy ();

			//Website iterface
			Container.Bind<WWWAdapter> ().AsSingle ();
			Container.Bind<IFileDownloader> ().To<WWWAdapter> ().AsSingle ();
			Container.Bind<IInternetReachabilityChecker> ().To<BackendReachabilityChecker> ().AsSingle ();
		}
	}
}
