/*
 * One named preference collection in a request, holding its own copy of the selections.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
	public sealed class FullPreferencesCollectionRequest
	{
		public string collection { get; private set; }
		public List<string> selections { get; private set; }

		public FullPreferencesCollectionRequest(string collection, IList<string> selections)
		{	
			// Copy
			this.collection = collection;
			// Because of the copy, later changes to the caller's list do not alter this request.
			this.selections = new List<string>(selections);
		}
	}
}
