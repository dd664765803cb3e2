/*
 * Adds developer commands to the debug console. They cycle the language, share the debug log or
 * save data through an Android share intent, add towns in five kingdoms, feed fake reward events
 * to the backend event handler, and log pending promises. The constructor registers each command
 * as a closure. The language index and the string builder are instance state that persists between
 * invocations. The fake-reward command sends three separate batches in a fixed order: general
 * rewards, then swords, then chests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalnoRex;
using Prime31;
using RSG;
using UnityEngine;
using Zenject;

namespace CalvaVan.Cheats
{
	public class CheatInstaller
	{
		readonly StringBuilder _sb = new StringBuilder();

		public CheatInstaller(DebugConsole debugConsole, BackendService backendService, BackendEventResponseHandler backendEventResponse, Melvevia.MelveviaService melveviaService)
		{
			// The order of this list is the cycle order. _langIndex starts at 0, so the first LANG
			// press selects es-ES. From the last entry (index 6) the index becomes 7, which is at
			// least Count, so it wraps to 0 and selects en-US.
			var languages = new List<string> { "en-US", "es-ES", "pt-BR", "it-IT", "ja-JP", "ko-KR", "po-PL" };
			debugConsole.AddCommand("LANG", () =>
			{
				_langIndex++;
				if (_langIndex >= languages.Count) _langIndex = 0;
				Localizer.SetLanguage(languages[_langIndex], true);
				Debug.Log(languages[_langIndex]);
			});
			debugConsole.AddCommand("Send Debug", () => EtceteraAndroid.shareWithNativeShareIntent(debugConsole.Text, "Debug log", "Share debug log text", null));
			debugConsole.AddCommand("Send Save", () => EtceteraAndroid.shareWithNativeShareIntent(SaveData.GetSaveData(), "Save Data", "Share save data", null));
			debugConsole.AddCommand("All Towns", CheatAllTowns);
			debugConsole.AddCommand("Fake Rewards", () => TriggerFakeRewards(backendEventResponse));
			debugConsole.AddCommand("Pending Promises", LogPendingPromises);
		}

		/// <summary>
		/// Declared after the constructor but zero-initialised before it runs; only the LANG
		/// command changes it.
		/// </summary>
		int _langIndex;

		public void CheatAllTowns()
		{
			// Each kingdom receives town indices 0, 1 and 2 through AddTowns.
			AddTowns(Kingdom.Rhyboflaven, 3);
			AddTowns(Kingdom.DinosaurKingdom, 3);
			AddTowns(Kingdom.Transylbria, 3);
			AddTowns(Kingdom.BarrenFaceland, 3);
			AddTowns(Kingdom.KeelhaulCove, 3);
		}

		void AddTowns(Kingdom kingdom, int amount)
		{
			// The loop counter is the town index, so amount 3 adds indices 0 to 2.
			for (int i = 0 ; i < amount ; i++)
				MapDataController.Instance.AddTown(kingdom, i);
		}

		void LogPendingPromises()
		{
			Debug.Log(GetPendingPromisesString());
		}

		string GetPendingPromisesString()
		{
			var pending = Promise.GetPendingPromises();

			// The builder is shared across calls, so its length is reset here; without this, text
			// from earlier calls would stay in front.
			_sb.Length = 0;
			// Count() walks the pending sequence once and the loop walks it again. Example output:
			// "2 pending promises: <5 'load'> <7 'save'> ".
			_sb.AppendFormat("{0} pending promises: ", pending.Count());
			foreach (var info in pending)
			{
				_sb.AppendFormat("<{0} '{1}'> ", info.Id, info.Name);
			}

			return _sb.ToString();
		}

		void TriggerFakeRewards(BackendEventResponseHandler backendEventResponse)
		{
			var events = new List<EventsResponseVO.Event>()
			{
				new EventsResponseVO.Event() {name = "credits", data = "{\"amount\":9876}"},
				new EventsResponseVO.Event() {name = "rewardCollectionUpgrade", data = "{\"level\": 2,\"amount\": 1}"},
				new EventsResponseVO.Event() {name = "contentItemUnlock", data = "{\"contentItemId\": 312,\"type\": \"character\",\"amount\": 1}"},
				new EventsResponseVO.Event() {name = "contentItemUnlock", data = "{\"contentItemId\": 10,\"type\": \"story\",\"amount\": 1}"},
			};

			// Holding A keeps the listed order for a repeatable sequence; otherwise the list goes
			// through Shuffle first.
			if (!Input.GetKey(KeyCode.A))
				events.Shuffle();

			backendEventResponse.HandleEvents(events);

			// The sword and chest batches follow as their own HandleEvents calls: four events,
			// then three, then three.
			TriggerFakeSwords(backendEventResponse);
			TriggerFakeChests(backendEventResponse);
		}

		void TriggerFakeChests(BackendEventResponseHandler backendEventResponse)
		{
			var events = new List<EventsResponseVO.Event>()
			{
				new EventsResponseVO.Event() {name = "rewardCollection", data = "{\"rewardCollectionId\":8,\"level\":1,\"amount\":1}"},
				new EventsResponseVO.Event() {name = "rewardCollection", data = "{\"rewardCollectionId\":8,\"level\":2,\"amount\":1}"},
				new EventsResponseVO.Event() {name = "rewardCollection", data = "{\"rewardCollectionId\":8,\"level\":3,\"amount\":1}"},
			};

			// The A key is read again for each batch, so it only matters if held while this runs.
			if (!Input.GetKey(KeyCode.A))
				events.Shuffle();

			backendEventResponse.HandleEvents(events);
		}

		void TriggerFakeSwords(BackendEventResponseHandler backendEventResponse)
		{
			var events = new List<EventsResponseVO.Event>()
			{
				new EventsResponseVO.Event() {name = "swordUnlock", data = "{\"swordId\": 112,\"amount\": 1,\"levelUp\": 0}"},
				new EventsResponseVO.Event() {name = "swordUnlock", data = "{\"swordId\": 886,\"amount\": 2,\"levelUp\": 0}"},
				new EventsResponseVO.Event() {name = "swordUnlock", data = "{\"swordId\": 5,\"amount\": 200,\"levelUp\": 0}"},
			};

			if (!Input.GetKey(KeyCode.A))
				events.Shuffle();

			backendEventResponse.HandleEvents(events);
		}
	}
}
