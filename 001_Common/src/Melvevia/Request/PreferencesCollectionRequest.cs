/*
 * Request body with one list of selections, copied from the caller's list so later changes to that
 * list are not sent.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
	public sealed class PreferencesCollectionRequest
	{
		public List<string> selections { get; private set; }

		public PreferencesCollectionRequest(IList<string> selections)
		{	
			// Copy
			this.selections = new List<string>(selections);
		}
	}
}
