/*
 * Zenject signal carrying a failure reason string, such as "None", with its trigger.
 */
using Zenject;

namespace SeldeTra.EpisodeListenerApp
{
	public class EpisodeDetectionFailedSignal : Signal<string>
	{
		public class Trigger : TriggerBase { }
	}
}
