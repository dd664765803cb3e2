/*
 * Zenject signal carrying a detected AcrEpisode, with a nested trigger used to fire it.
 */
using Zenject;
using Common.Content;

namespace SeldeTra.EpisodeListenerApp
{
	public class EpisodeDetectedSignal : Signal<AcrEpisode>
	{
		public class Trigger : TriggerBase { }
	}
}
