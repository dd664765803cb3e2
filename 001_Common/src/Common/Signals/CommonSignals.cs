/*
 * Declares gameplay signals for characters, rewards and swords, and an installer that binds them
 * together with the job signals. Each signal is bound with its nested Trigger, so a subscriber
 * injects the signal while the code raising the event injects the Trigger.
 */
using Zenject;
using Common.Content;

namespace Common.Signals
{
	public class CharacterUnlockedSignal : Signal<Character>
	{
		public class Trigger : TriggerBase {}
	}

	public class RewardViewedSignal : Signal<uint>
	{
		public class Trigger : TriggerBase {}
	}

	/// <summary>
	/// Three separate signals all carry a Sword, so a listener subscribes only to the kind of sword
	/// change it needs.
	/// </summary>
	public class SwordLevelledUpSignal : Signal<Sword>
	{
		public class Trigger : TriggerBase {}
	}

	public class SwordUpgradedSignal : Signal<Sword>
	{
		public class Trigger : TriggerBase {}
	}

	public class SwordFusedSignal : Signal<Sword>
	{
		public class Trigger : TriggerBase {}
	}

	public class CommonSignalsInstaller : Installer
	{
		public override void InstallBindings()
		{
			Container.BindSignal<CharacterUnlockedSignal>();
			Container.BindTrigger<CharacterUnlockedSignal.Trigger>();

			Container.BindSignal<RewardViewedSignal>();
			Container.BindTrigger<RewardViewedSignal.Trigger>();
			
			Container.BindSignal<SwordLevelledUpSignal>();
			Container.BindTrigger<SwordLevelledUpSignal.Trigger>();

			Container.BindSignal<SwordUpgradedSignal>();
			Container.BindTrigger<SwordUpgradedSignal.Trigger>();
			
			Container.BindSignal<SwordFusedSignal>();
			Container.BindTrigger<SwordFusedSignal.Trigger>();
			
			// The job signals are declared in JobSignals.cs but registered here, so this installer
			// must run before they can be injected.
			Container.BindSignal<PlayerJobsUpdatedSignal>();
			Container.BindTrigger<PlayerJobsUpdatedSignal.Trigger>();
			Container.BindSignal<PlayerJobStartedSignal>();
			Container.BindTrigger<PlayerJobStartedSignal.Trigger>();
			Container.BindSignal<PlayerJobCompletedSignal>();
			Container.BindTrigger<PlayerJobCompletedSignal.Trigger>();
			Container.BindSignal<AdventureJobStartedSignal>();
			Container.BindTrigger<AdventureJobStartedSignal.Trigger>();
			Container.BindSignal<AdventureJobCompletedSignal>();
			Container.BindTrigger<AdventureJobCompletedSignal.Trigger>();
		}
	}
}
