/*
 * Response body holding a list of errors, each with a field of any type, an error string and a
 * message.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melvevia.Response
{
	public sealed class ErrorVO
	{
		public List<Error> errors { get; set; }

		public sealed class Error
		{
			public object field { get; set; }
			public string error { get; set; }
			public string message { get; set; }
		}
	}
}
