/*
 * Response body holding a list of unique display names and one separate display name.
 */
using System.Collections.Generic;

namespace Melvevia.Response
{
	public sealed class UniqueDisplayNameResponseVO
	{
		public List<string> uniqueDisplayName { get; set; }

		public string displayName { get; set; }
	}
}
