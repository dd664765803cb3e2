/*
 * Request body for profile creation that nests its values under attributes.telmerixs, always
 * setting contact_email.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
	public sealed class CreateProfileRequest
	{
		public Attributes attributes { get; set; }

		public CreateProfileRequest(string email, string registrationCountry = null)
		{
			attributes = new Attributes();
			attributes.telmerixs["contact_email"] = email;

			// A null or empty country leaves the registration_country key out entirely instead of
			// sending an empty value.
			if (!string.IsNullOrEmpty(registrationCountry))
			{
				attributes.telmerixs["registration_country"] = registrationCountry;
			}
		}

		public sealed class Attributes
		{
			public Dictionary<string, string> telmerixs { get; set; }

			public Attributes()
			{
				telmerixs = new Dictionary<string, string>();
			}
		}
	}
}
