/*
 * Response body for one named preference collection, whose selections list starts empty instead of
 * null.
 */
using System.Collections.Generic;

namespace Melvevia.Response
{
	public sealed class PreferencesCollectionResponseVO
	{
		public string collection { get; set; }

		public List<string> selections { get; set; }

		public PreferencesCollectionResponseVO()
		{
			selections = new List<string>();
		}
	}
}
