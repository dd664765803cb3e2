/*
 * Binds InlineBrowser and BrowserController as singletons, plus this asset's browser Settings,
 * which BrowserController's constructor reads for the scene name.
 */
using UnityEngine;
using Zenject;

namespace Common.Browser
{
	[CreateAssetMenu(fileName = "BrowserGlobalInstaller", menuName = "Installers/BrowserGlobalInstaller")]
	public class BrowserGlobalInstaller : ScriptableObjectInstaller
	{
		[SerializeField]
		private BrowserController.Settings _browserSettings;
		
		public override void InstallBindings ()
		{
			Container.Bind<InlineBrowser> ().AsSingle();
			Container.Bind<BrowserController> ().AsSingle();
			Container.BindInstance (_browserSettings);
		}
	}
}
