/*
 * Request body listing preference collections, each a name with its selected values, built either
 * empty or from a dictionary that maps collection name to selections.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
	public sealed class AllPreferencesRequest
	{
		public List<FullPreferencesCollectionRequest> preferences { get; private set; }

		public AllPreferencesRequest()
		{
			preferences = new List<FullPreferencesCollectionRequest>();
		}

		public AllPreferencesRequest(IDictionary<string, IList<string>> allPreferences) : this()
		{
			// Collections are added in the dictionary's enumeration order.
			foreach (var entry in allPreferences)
			{
				var collection = entry.Key;
				var settings = entry.Value;

				AddCollection(collection, settings);
			}
		}

		public void AddCollection(string collection, IList<string> settings)
		{
			preferences.Add(new FullPreferencesCollectionRequest(collection, settings));
		}
	}
}
