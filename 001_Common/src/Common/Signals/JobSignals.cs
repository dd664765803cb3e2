/*
 * Declares the job signals. One has no payload and announces that the player's job list changed.
 * Four carry a uint and mark a player or adventure job starting or completing.
 * CommonSignalsInstaller binds all of them.
 */
using Zenject;

namespace Common.Signals
{
	public class PlayerJobsUpdatedSignal : Signal
	{
		public class Trigger : TriggerBase {}
	}
	
	public class PlayerJobStartedSignal : Signal<uint>
	{
		public class Trigger : TriggerBase {}
	}
	
	public class PlayerJobCompletedSignal : Signal<uint>
	{
		public class Trigger : TriggerBase {}
	}
	
	public class AdventureJobStartedSignal : Signal<uint>
	{
		public class Trigger : TriggerBase {}
	}
	
	public class AdventureJobCompletedSignal : Signal<uint>
	{
		public class Trigger : TriggerBase {}
	}
}
