/*
 * Each class is a Zenject signal that carries one nested data class of EventsResponseVO.Event, and
 * its nested Trigger is the side that fires it. The static using lets those data classes appear by
 * their short names. Listeners inject the signal and subscribe to it, and firers inject the
 * Trigger. GalnoRexInstaller binds both halves of every pair, so adding a signal here also needs
 * its two bindings there.
 */
using Zenject;
using static GalnoRex.EventsResponseVO.Event;

namespace GalnoRex.Signals
{
	/// <summary>
	/// One signal for each event that a backend answer can carry, with the event's data.
	/// </summary>
	public class CreditsEventSignal : Signal<CreditsData>
	{
		/// <summary>
		/// The empty body is enough, because all firing behaviour comes from TriggerBase; nesting
		/// the class is what ties this trigger to its signal.
		/// </summary>
		public class Trigger : TriggerBase {}
	}

	/// <summary>
	/// This signal and RewardCollectionSignal lack the Event suffix the others carry, so anything
	/// binding or injecting them must use these exact names.
	/// </summary>
	public class RewardCollectionUpgradeSignal : Signal<RewardCollectionUpgradeData>
	{
		public class Trigger : TriggerBase {}
	}

	public class RewardCollectionSignal : Signal<RewardCollectionData>
	{
		public class Trigger : TriggerBase {}
	}

	public class CommunityGameCompletedEventSignal : Signal<CommunityGameCompletedData>
	{
		public class Trigger : TriggerBase {}
	}

	public class CommunityGameShortenedEventSignal : Signal<CommunityGameShortenedData>
	{
		public class Trigger : TriggerBase {}
	}

	public class CommunityGameStartedEventSignal : Signal<CommunityGameStartedData>
	{
		public class Trigger : TriggerBase {}
	}

	public class ContentItemUnlockEventSignal : Signal<ContentItemUnlockData>
	{
		public class Trigger : TriggerBase {}
	}

	public class SwordUnlockEventSignal : Signal<SwordUnlockData>
	{
		public class Trigger : TriggerBase {}
	}

	/// <summary>
	/// From here on, most signals carry an empty data class, so listeners get a payload with no
	/// values and learn only that the event arrived.
	/// </summary>
	public class DailyRewardEventSignal : Signal<DailyRewardData>
	{
		public class Trigger : TriggerBase {}
	}

	public class BigDailyRewardEventSignal : Signal<BigDailyRewardData>
	{
		public class Trigger : TriggerBase {}
	}

	public class JobCompletedEventSignal : Signal<JobCompletedData>
	{
		public class Trigger : TriggerBase {}
	}

	public class JobCompletedTaskEventSignal : Signal<JobCompletedTaskData>
	{
		public class Trigger : TriggerBase {}
	}

	public class JobStartedEventSignal : Signal<JobStartedData>
	{
		public class Trigger : TriggerBase {}
	}

	public class JobStoppedEventSignal : Signal<JobStoppedData>
	{
		public class Trigger : TriggerBase {}
	}

	public class TimeGameCompletedEventSignal : Signal<TimeGameCompletedData>
	{
		public class Trigger : TriggerBase {}
	}

	public class TimeGameShortenedEventSignal : Signal<TimeGameShortenedData>
	{
		public class Trigger : TriggerBase {}
	}

	public class TimeGameStartedEventSignal : Signal<TimeGameStartedData>
	{
		public class Trigger : TriggerBase {}
	}

	public class TimeGameStoppedEventSignal : Signal<TimeGameStoppedData>
	{
		public class Trigger : TriggerBase {}
	}

	public class TrophyEventSignal : Signal<TrophyData>
	{
		public class Trigger : TriggerBase {}
	}

	public class AchievementEventSignal : Signal<AchievementData>
	{
		public class Trigger : TriggerBase {}
	}
}
