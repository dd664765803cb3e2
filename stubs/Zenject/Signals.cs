// Stand-in for Zenject 4's signals: `class X : Signal<T..> { public class Trigger : TriggerBase {} }`, bound with
// Container.BindSignal<X>() and Container.BindTrigger<X.Trigger>(). Listeners subscribe to the signal's Event; the
// trigger's Fire calls them at once, in subscription order. A trigger fires the signal of its declaring type, as
// bound in the container that made the trigger.
using System;

namespace Zenject
{
	public interface ISignal { }

	public interface ITrigger { }

	internal static class Triggers
	{
		/// <summary>The signal a trigger fires: that of the first type in its class chain declared inside a TSignal.</summary>
		internal static TSignal SignalOf<TSignal>(ITrigger trigger, DiContainer container)
		{
			for (var t = trigger.GetType(); t != null; t = t.BaseType)
				if (t.DeclaringType != null && typeof(TSignal).IsAssignableFrom(t.DeclaringType))
					return (TSignal)container.Resolve(t.DeclaringType);
			throw new ZenjectException(DiContainer.Name(trigger.GetType()) + " is not declared inside a " + DiContainer.Name(typeof(TSignal)) + ".");
		}
	}

	public abstract class Signal : ISignal
	{
		public event Action Event;

		public abstract class TriggerBase : ITrigger
		{
			private Signal _signal;

			[Inject]
			private void Construct(DiContainer container) { _signal = Triggers.SignalOf<Signal>(this, container); }

			public void Fire() { _signal.Event?.Invoke(); }
		}
	}

	public abstract class Signal<TParam1> : ISignal
	{
		public event Action<TParam1> Event;

		public abstract class TriggerBase : ITrigger
		{
			private Signal<TParam1> _signal;

			[Inject]
			private void Construct(DiContainer container) { _signal = Triggers.SignalOf<Signal<TParam1>>(this, container); }

			public void Fire(TParam1 p1) { _signal.Event?.Invoke(p1); }
		}
	}

	public abstract class Signal<TParam1, TParam2> : ISignal
	{
		public event Action<TParam1, TParam2> Event;

		public abstract class TriggerBase : ITrigger
		{
			private Signal<TParam1, TParam2> _signal;

			[Inject]
			private void Construct(DiContainer container) { _signal = Triggers.SignalOf<Signal<TParam1, TParam2>>(this, container); }

			public void Fire(TParam1 p1, TParam2 p2) { _signal.Event?.Invoke(p1, p2); }
		}
	}

	public abstract class Signal<TParam1, TParam2, TParam3> : ISignal
	{
		public event Action<TParam1, TParam2, TParam3> Event;

		public abstract class TriggerBase : ITrigger
		{
			private Signal<TParam1, TParam2, TParam3> _signal;

			[Inject]
			private void Construct(DiContainer container) { _signal = Triggers.SignalOf<Signal<TParam1, TParam2, TParam3>>(this, container); }

			public void Fire(TParam1 p1, TParam2 p2, TParam3 p3) { _signal.Event?.Invoke(p1, p2, p3); }
		}
	}

	public abstract class Signal<TParam1, TParam2, TParam3, TParam4> : ISignal
	{
		public event Action<TParam1, TParam2, TParam3, TParam4> Event;

		public abstract class TriggerBase : ITrigger
		{
			private Signal<TParam1, TParam2, TParam3, TParam4> _signal;

			[Inject]
			private void Construct(DiContainer container)
			{
				_signal = Triggers.SignalOf<Signal<TParam1, TParam2, TParam3, TParam4>>(this, container);
			}

			public void Fire(TParam1 p1, TParam2 p2, TParam3 p3, TParam4 p4) { _signal.Event?.Invoke(p1, p2, p3, p4); }
		}
	}
}
