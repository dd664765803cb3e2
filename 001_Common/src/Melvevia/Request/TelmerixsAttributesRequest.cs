/*
 * Request body that nests caller-supplied key-value pairs under attributes.telmerixs.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
	public sealed class TelmerixsAttributesRequest
	{
		public Attributes attributes { get; set; }

		public TelmerixsAttributesRequest(Dictionary<string, string> keyValuePairs)
		{
			attributes = new Attributes(keyValuePairs);
		}

		public sealed class Attributes
		{
			public Dictionary<string, string> telmerixs { get; set; }

			public Attributes(Dictionary<string, string> keyValuePairs)
			{
				// The caller's dictionary is stored by reference, not copied, so changes made to
				// it before sending appear in the request.
				telmerixs = keyValuePairs;
			}
		}
	}
}
