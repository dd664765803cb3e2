/*
 * Plain property bags to be filled from a backend answer: the answer holds a list of events, and
 * each nested data class gives the shape of one event's payload.
 */
using System.Collections.Generic;

namespace GalnoRex
{
	/// <summary>
	/// Events that a backend answer carries: each names what happened and holds its data as a JSON string,
	/// which BackendEventResponseHandler reads into the matching data class.
	/// </summary>
	public class EventsResponseVO
	{
		public List<Event> events { get; set; }

		public class Event
		{
			public string name { get; set; }
			public string data { get; set; }

			/// <summary>
			/// Each nested data class is the type argument of one event signal, so the shape
			/// defined here is exactly what that signal's listeners receive.
			/// </summary>
			public class CreditsData
			{
				public int amount { get; set; }
			}

			public class RewardCollectionUpgradeData
			{
				public int level { get; set; }
				public int amount { get; set; }
			}

			public class RewardCollectionData
			{
				public uint rewardCollectionId { get; set; }
				public int level { get; set; }
				public int amount { get; set; }
			}

			public class ContentItemUnlockData
			{
				public uint contentItemId { get; set; }
				public string type { get; set; }
				public int amount { get; set; }
			}

			public class SwordUnlockData
			{
				public uint swordId { get; set; }
				public int amount { get; set; }
				/// <summary>
				/// levelUp is an int, like amount, rather than a flag.
				/// </summary>
				public int levelUp { get; set; }
			}

			/// <summary>
			/// The empty classes carry no values; their signals only tell listeners that the event
			/// happened.
			/// </summary>
			public class CommunityGameCompletedData {}
			public class CommunityGameShortenedData {}
			public class CommunityGameStartedData {}
			public class DailyRewardData {}
			public class BigDailyRewardData {}
			public class JobCompletedData {}
			public class JobCompletedTaskData {}
			public class JobStartedData {}
			public class JobStoppedData {}
			public class TimeGameCompletedData {}
			public class TimeGameShortenedData {}
			public class TimeGameStartedData {}
			public class TimeGameStoppedData {}
			public class TrophyData {}
			public class AchievementData {}
		}
	}
}
