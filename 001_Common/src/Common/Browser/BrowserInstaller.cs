/*
 * Scene-level installer that adds no bindings to its container.
 */
using Zenject;

namespace Common.Browser
{
	public class BrowserInstaller : MonoInstaller
	{
		public override void InstallBindings ()
		{}
	}
}
