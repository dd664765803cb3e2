/*
 * Declares signals that hand a completed Trophy or Achievement to listeners, each with a nested
 * Trigger for firing.
 */
using Zenject;
using Common.Content;
using TelmeRix;

namespace Common.Signals
{
	public class TrophyCompleteSignal : Signal<Trophy>
	{
		public class Trigger : TriggerBase {}
	}
	public class AchievementCompleteSignal : Signal<Achievement>
	{
		public class Trigger : TriggerBase {}
	}
}
