/*
 * Declares the app lifecycle signals, each with a nested Trigger, and an installer that binds both
 * halves of every pair in the Zenject container. Listeners inject a signal to subscribe, and the
 * code that raises an event injects the matching Trigger and calls Fire, so neither side
 * references the other.
 */
using UnityEngine;
using Zenject;

namespace Common.Signals
{
	/// <summary>
	/// Fired once the start chain has initialized the backend, before login.
	/// </summary>
	public class AppDidInitializeSignal : Signal
	{
		public class Trigger : TriggerBase {}
	}

	/// <summary>
	/// Fired when the game's main scenes have loaded after login.
	/// </summary>
	public class AppDidStartSignal : Signal
	{
		public class Trigger : TriggerBase {}
	}

	public class AppDidPauseSignal : Signal
	{
		public class Trigger : TriggerBase {}
	}

	public class AppDidResumeSignal : Signal
	{
		public class Trigger : TriggerBase {}
	}
	
	public class AppWillQuitSignal : Signal
	{
		public class Trigger : TriggerBase {}
	}

	/// <summary>
	/// Unlike the other lifecycle signals, this one carries a payload: the string given to Fire is
	/// passed on to each listener.
	/// </summary>
	public class AppErrorSignal : Signal<string>
	{
		public class Trigger : TriggerBase {}
	}
	
	public class AppSignalsInstaller : Installer
	{
		public override void InstallBindings()
		{
			Container.BindSignal<AppDidInitializeSignal>();
			Container.BindTrigger<AppDidInitializeSignal.Trigger>();

			Container.BindSignal<AppDidStartSignal>();
			Container.BindTrigger<AppDidStartSignal.Trigger>();

			Container.BindSignal<AppDidPauseSignal>();
			Container.BindTrigger<AppDidPauseSignal.Trigger>();

			Container.BindSignal<AppDidResumeSignal>();
			Container.BindTrigger<AppDidResumeSignal.Trigger>();

			Container.BindSignal<AppWillQuitSignal>();
			Container.BindTrigger<AppWillQuitSignal.Trigger>();

			Container.BindSignal<AppErrorSignal>();
			Container.BindTrigger<AppErrorSignal.Trigger>();
		}
	}
}
