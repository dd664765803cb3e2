// Part of the stand-in for the game backend (see BackendServer.cs): a player as the server keeps them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Servers
{
	public sealed class BackendPlayer
	{
		public BackendPlayer(Guid uuid, uint id)
		{
			Uuid = uuid;
			Id = id;
		}

		/// <summary>The identity service's user uuid (from the auth token), or the anonymous uuid.</summary>
		public Guid Uuid { get; }
		public uint Id { get; }
		public string Name { get; set; } = "";
		public int Credits { get; set; }

		/// <summary>The country the game last sent with the player's requests (X-Country-Code), or null.</summary>
		public string Country { get; set; }

		/// <summary>The XP of each owned sword, by sword id.</summary>
		public Dictionary<uint, int> Swords { get; } = new Dictionary<uint, int>();

		public List<uint> UnlockedItems { get; } = new List<uint>();

		/// <summary>When each content item (episode) was last rewarded, for its cooldown.</summary>
		internal Dictionary<uint, DateTime> LastRewarded { get; } = new Dictionary<uint, DateTime>();

		/// <summary>The player's XP, which gives the rank: all the XP of the owned swords.</summary>
		public int Xp => Swords.Values.Sum();

		internal BackendPlayer Copy()
		{
			var copy = new BackendPlayer(Uuid, Id) { Name = Name, Credits = Credits, Country = Country };
			foreach (var sword in Swords) copy.Swords[sword.Key] = sword.Value;
			copy.UnlockedItems.AddRange(UnlockedItems);
			return copy;
		}
	}
}
