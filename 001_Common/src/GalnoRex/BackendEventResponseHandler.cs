/*
 * Dispatches the named events returned by backend calls to typed signals. The constructor takes
 * one trigger per event kind and builds a map from event name to a closure. Each closure
 * deserializes the event's raw JSON payload into the matching data type and fires that trigger.
 * HandleResponse and HandleEvents walk the event list in order, so signals fire in the order the
 * server listed them. Names with no map entry are skipped silently. The map and the JSON
 * deserializer are the only state, and every closure uses the same deserializer.
 */
using System;
using System.Collections.Generic;
using Common.Json;
using GalnoRex.Signals;
using Zenject;

namespace GalnoRex
{
	public class BackendEventResponseHandler
	{
		///<summary>
		/// This class contains handling of all events that can be triggered on
		/// certain calls through the backend's API 
		///</summary>
		private readonly IJsonDeserializer _jsonDeserializer;
		/// <summary>
		/// Keys are the exact event names sent by the server. Each value captures its trigger at
		/// construction, and nothing modifies the map afterwards.
		/// </summary>
		private readonly Dictionary<string, Action<string>> _eventNameMap;

		[Inject]
		public BackendEventResponseHandler(
			IJsonDeserializer jsonDeserializer,
			CreditsEventSignal.Trigger creditsEventTrigger,
			RewardCollectionUpgradeSignal.Trigger rewardCollectionUpgradeTrigger,
			RewardCollectionSignal.Trigger rewardCollectionTrigger,
			CommunityGameCompletedEventSignal.Trigger communityGameCompletedEventTrigger,
			CommunityGameShortenedEventSignal.Trigger communityGameShortenedEventTrigger,
			CommunityGameStartedEventSignal.Trigger communityGameStartedEventTrigger,
			ContentItemUnlockEventSignal.Trigger contentItemUnlockEventTrigger,
			SwordUnlockEventSignal.Trigger swordUnlockEventTrigger,
			DailyRewardEventSignal.Trigger dailyRewardEventTrigger,
			BigDailyRewardEventSignal.Trigger bigDailyRewardEventTrigger,
			JobCompletedEventSignal.Trigger jobCompletedEventTrigger,
			JobCompletedTaskEventSignal.Trigger jobCompletedTaskEventTrigger,
			JobStartedEventSignal.Trigger jobStartedEventTrigger,
			JobStoppedEventSignal.Trigger jobStoppedEventTrigger,
			TimeGameCompletedEventSignal.Trigger timeGameCompletedEventTrigger,
			TimeGameShortenedEventSignal.Trigger timeGameShortenedEventTrigger,
			TimeGameStartedEventSignal.Trigger timeGameStartedEventTrigger,
			TimeGameStoppedEventSignal.Trigger timeGameStoppedEventTrigger,
			TrophyEventSignal.Trigger trophyEventTrigger,
			AchievementEventSignal.Trigger achievementTrigger
		)
		{
			_jsonDeserializer = jsonDeserializer;

			// To add an event kind, add a trigger parameter and one entry here pairing the event
			// name with its data type. A name listed twice would throw while this initializer
			// runs, because the collection initializer calls Add.
			_eventNameMap = new Dictionary<string, Action<string>>
			{
				{"credits", data => HandleEventData<EventsResponseVO.Event.CreditsData>(data, creditsEventTrigger)},
				{"rewardCollectionUpgrade", data => HandleEventData<EventsResponseVO.Event.RewardCollectionUpgradeData>(data, rewardCollectionUpgradeTrigger)},
				{"rewardCollection", data => HandleEventData<EventsResponseVO.Event.RewardCollectionData>(data, rewardCollectionTrigger)},
				{"communityGameCompleted", data => HandleEventData<EventsResponseVO.Event.CommunityGameCompletedData>(data, communityGameCompletedEventTrigger)},
				{"communityGameShortened", data => HandleEventData<EventsResponseVO.Event.CommunityGameShortenedData>(data, communityGameShortenedEventTrigger)},
				{"communityGameStarted", data => HandleEventData<EventsResponseVO.Event.CommunityGameStartedData>(data, communityGameStartedEventTrigger)},
				{"contentItemUnlock", data => HandleEventData<EventsResponseVO.Event.ContentItemUnlockData>(data, contentItemUnlockEventTrigger)},
				{"swordUnlock", data => HandleEventData<EventsResponseVO.Event.SwordUnlockData>(data, swordUnlockEventTrigger)},
				{"dailyReward", data => HandleEventData<EventsResponseVO.Event.DailyRewardData>(data, dailyRewardEventTrigger)},
				{"bigDailyReward", data => HandleEventData<EventsResponseVO.Event.BigDailyRewardData>(data, bigDailyRewardEventTrigger)},
				{"jobCompleted", data => HandleEventData<EventsResponseVO.Event.JobCompletedData>(data, jobCompletedEventTrigger)},
				{"jobCompletedTask", data => HandleEventData<EventsResponseVO.Event.JobCompletedTaskData>(data, jobCompletedTaskEventTrigger)},
				{"jobStarted", data => HandleEventData<EventsResponseVO.Event.JobStartedData>(data, jobStartedEventTrigger)},
				{"jobStopped", data => HandleEventData<EventsResponseVO.Event.JobStoppedData>(data, jobStoppedEventTrigger)},
				{"timeGameCompleted", data => HandleEventData<EventsResponseVO.Event.TimeGameCompletedData>(data, timeGameCompletedEventTrigger)},
				{"timeGameShortened", data => HandleEventData<EventsResponseVO.Event.TimeGameShortenedData>(data, timeGameShortenedEventTrigger)},
				{"timeGameStarted", data => HandleEventData<EventsResponseVO.Event.TimeGameStartedData>(data, timeGameStartedEventTrigger)},
				{"timeGameStopped", data => HandleEventData<EventsResponseVO.Event.TimeGameStoppedData>(data, timeGameStoppedEventTrigger)},
				{"trophy", data => HandleEventData<EventsResponseVO.Event.TrophyData>(data, trophyEventTrigger)},
				{"achievement", data => HandleEventData<EventsResponseVO.Event.AchievementData>(data, achievementTrigger)}
				};
		}

		/// <summary>
		/// Only the events list of the response is read.
		/// </summary>
		public void HandleResponse(EventsResponseVO eventsResponse)
		{
			HandleEvents(eventsResponse.events);
		}

		public void HandleEvents(List<EventsResponseVO.Event> events)
		{
			// A null list is treated as no events, and an empty list likewise fires nothing.
			if (events == null)
				return;

			foreach (var e in events)
			{
				var name = e.name;
				var data = e.data;
				// An event name the client has no signal for is skipped instead of raising an
				// error.
				if (!_eventNameMap.ContainsKey(name))
					continue;

				// Each event is handled synchronously, so the signal for one event has fired
				// before the next event is looked at.
				_eventNameMap[name](data);
			}
		}

		/// <summary>
		/// The trigger must belong to a signal carrying TData, so the compiler stops a map entry
		/// from pairing a payload type with the wrong trigger.
		/// </summary>
		private void HandleEventData<TData>(string data, Signal<TData>.TriggerBase signal)
		{
			// The payload arrives as a separate JSON string, so it is parsed here for each event
			// rather than together with the surrounding response.
			var eventData = _jsonDeserializer.Deserialize<TData>(data);
			signal.Fire(eventData);
		}
	}
}
