// Stand-in for Zenject's installers: a plain Installer (installed with Container.Install<T>()), MonoInstaller (a
// component listed by a SceneContext) and ScriptableObjectInstaller (an asset). Each is injected before its
// InstallBindings runs, so Container is the container it installs into.
using UnityEngine;

namespace Zenject
{
	public interface IInstaller
	{
		void InstallBindings();
	}

	public abstract class Installer : IInstaller
	{
		[Inject] private DiContainer _container;

		protected DiContainer Container => _container;

		public abstract void InstallBindings();
	}

	public abstract class MonoInstaller : MonoBehaviour, IInstaller
	{
		[Inject] private DiContainer _container;

		protected DiContainer Container => _container;

		public abstract void InstallBindings();
	}

	public abstract class ScriptableObjectInstaller : ScriptableObject, IInstaller
	{
		[Inject] private DiContainer _container;

		protected DiContainer Container => _container;

		public abstract void InstallBindings();
	}
}
