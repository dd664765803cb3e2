/*
 * Keeps one end time per id, both in memory and in PlayerPrefs as UTC ticks, so a cooldown
 * outlives a restart. SetCooldown writes both stores. GetDuration reads through GetEndTime, which
 * loads an unknown id from PlayerPrefs once and caches it. Update polls every frame, clears each
 * ended cooldown from both stores and fires the ready trigger for it. After a restart, Update sees
 * a stored id only once GetDuration has loaded it.
 */
using System;
using System.Collections.Generic;
using GalnoRex.Signals;
using UnityEngine;
using Zenject;

namespace Common
{
	/// <summary>
	/// Counts down cooldowns by id, in real time and across restarts; fires CooldownReadySignal when one
	/// ends. The backend's cooldown errors start cooldowns too.
	/// </summary>
	public class CooldownController : MonoBehaviour
	{
		/// <summary>
		/// The id is formatted in; for example, id 7 gives the key cooldown.7.
		/// </summary>
		private const string PrefsKeyFormat = "cooldown.{0}";

		/// <summary>
		/// DateTime.MinValue marks an id known to have no running cooldown; such entries stay here
		/// and Update skips them.
		/// </summary>
		private readonly Dictionary<uint, DateTime> _endTimes = new Dictionary<uint, DateTime>();

		private CooldownReadySignal.Trigger _cooldownReadyTrigger;
		private CooldownErrorSignal _cooldownErrorSignal;

		[Inject]
		private void Construct(CooldownReadySignal.Trigger cooldownReadyTrigger, CooldownErrorSignal cooldownErrorSignal)
		{
			_cooldownReadyTrigger = cooldownReadyTrigger;
			_cooldownErrorSignal = cooldownErrorSignal;
			_cooldownErrorSignal.Event += SetCooldown;
		}

		private void OnDestroy()
		{
			// Covers the case where injection never ran, so there is no subscription to undo.
			if (_cooldownErrorSignal != null)
			{
				_cooldownErrorSignal.Event -= SetCooldown;
			}
		}

		public void SetCooldown(uint id, int seconds)
		{
			// Zero or negative seconds put the end at or before now, so the next Update fires the
			// ready trigger straight away.
			var end = DateTime.UtcNow.AddSeconds(seconds);
			_endTimes[id] = end;
			PlayerPrefs.SetString(string.Format(PrefsKeyFormat, id), end.Ticks.ToString());
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Whole seconds left, rounded up; 0 when the id has no running cooldown.
		/// </summary>
		public int GetDuration(uint id)
		{
			var left = GetEndTime(id) - DateTime.UtcNow;
			// For example, 2.1 seconds left gives 3, while 0 or less gives 0.
			return left > TimeSpan.Zero ? (int)Math.Ceiling(left.TotalSeconds) : 0;
		}

		private DateTime GetEndTime(uint id)
		{
			DateTime end;
			if (!_endTimes.TryGetValue(id, out end))
			{
				long ticks;
				// A missing or unparsable key falls back to MinValue, and that result is cached
				// too, so PlayerPrefs is read once per id.
				end = long.TryParse(PlayerPrefs.GetString(string.Format(PrefsKeyFormat, id), ""), out ticks)
					? new DateTime(ticks, DateTimeKind.Utc)
					: DateTime.MinValue;
				_endTimes[id] = end;
			}
			return end;
		}

		private void Update()
		{
			var now = DateTime.UtcNow;
			// Ended ids are gathered first because changing the dictionary inside its own foreach
			// would throw.
			List<uint> ended = null;
			foreach (var cooldown in _endTimes)
			{
				if (cooldown.Value != DateTime.MinValue && cooldown.Value <= now)
				{
					(ended ?? (ended = new List<uint>())).Add(cooldown.Key);
				}
			}
			if (ended == null) return;
			foreach (var id in ended)
			{
				// Kept as MinValue rather than removed, so GetEndTime will not go back to
				// PlayerPrefs for this id.
				_endTimes[id] = DateTime.MinValue;
				PlayerPrefs.DeleteKey(string.Format(PrefsKeyFormat, id));
				_cooldownReadyTrigger.Fire(id);
			}
		}
	}
}
