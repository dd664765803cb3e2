/*
 * Response body listing preference collections, each with its selections.
 */
using System.Collections.Generic;

namespace Melvevia.Response
{
	public sealed class AllPreferencesResponseVO
	{
		public List<PreferencesCollectionResponseVO> preferences { get; set; }
	}
}
