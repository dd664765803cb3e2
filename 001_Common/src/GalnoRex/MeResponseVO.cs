using System.Collections.Generic;

namespace GalnoRex
{
	/// <summary>
	/// The logged-in player as the backend keeps them: id, name and game state.
	/// </summary>
	public sealed class MeResponseVO
	{
		public uint id { get; set; }
		public string name { get; set; }
		public State state { get; set; }

		/// <summary>
		/// A new state is empty: no XP, no credits, no swords, nothing unlocked.
		/// </summary>
		public sealed class State
		{
			public State()
			{
				swords = new Dictionary<uint, int>();
				unlocked_items = new List<uint>();
			}

			/// <summary>
			/// The player's XP, which gives the player's rank.
			/// </summary>
			public int xp { get; set; }

			public int credits { get; set; }

			/// <summary>
			/// The XP of each sword the player owns, by sword id.
			/// </summary>
			public Dictionary<uint, int> swords { get; set; }

			/// <summary>
			/// The ids of the content items the player has unlocked.
			/// </summary>
			public List<uint> unlocked_items { get; set; }
		}
	}
}
