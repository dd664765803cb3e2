// The game's own addition to the Zenject API, which its installers call but the first commit does not contain (it is
// no Zenject call): Container.BindAllAsSingle<T>() binds T and every interface of T to one single T, so that the
// context reaches it as IInitializable, ITickable, ILateTickable and IDisposable.
namespace Zenject
{
	public static class BindAllAsSingleExtension
	{
		public static Binder BindAllAsSingle<T>(this DiContainer container)
		{
			return container.BindAllInterfacesAndSelf<T>().To<T>().AsSingle();
		}
	}
}
