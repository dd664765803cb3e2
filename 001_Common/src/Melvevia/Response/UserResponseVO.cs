/*
 * Response body describing a user: tid, profile type and name parts, plus per-profile sections
 * under userProfileResponses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melvevia.Response
{
	public sealed class UserResponseVO
	{
		public string tid { get; set; }
		public string profileType { get; set; }

		public string firstName { get; set; }
		public string middleName { get; set; }
		public string lastName { get; set; }

		public UserProfileResponses userProfileResponses { get; set; }

		/// <summary>
		/// Holds two sections, telmerixs and namegen, each with an application type, marketing
		/// code, string attributes and status. Only namegen also lists accepted legal documents.
		/// </summary>
		public sealed class UserProfileResponses
		{
			public Telmerixs telmerixs { get; set; }
			public Namegen namegen { get; set; }

			public sealed class Telmerixs
			{
				public string applicationType { get; set; }
				public object marketingCode { get; set; }
				public Dictionary<string, string> attributes { get; set; }
				public string profileStatus { get; set; }
			}

			public sealed class Namegen
			{
				public string applicationType { get; set; }
				public object marketingCode { get; set; }
				public List<object> acceptedLegalDocumentResponses { get; set; }
				public Dictionary<string, string> attributes { get; set; }
				public string profileStatus { get; set; }
			}
		}
	}
}
