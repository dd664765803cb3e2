// Stand-in for Zenject 4's Factory<TParam1, TValue>: a subclass bound with Container.BindFactory<TParam1, TValue,
// TFactory>() makes a TValue on each Create, the parameter going to the member of the new object that takes it
// (a constructor parameter, an [Inject] field or a Construct method).
namespace Zenject
{
	public class Factory<TParam1, TValue>
	{
		internal System.Func<TParam1, TValue> Maker;

		public virtual TValue Create(TParam1 param)
		{
			if (Maker == null) throw new ZenjectException(DiContainer.Name(GetType()) + " was not bound with BindFactory.");
			return Maker(param);
		}
	}
}
