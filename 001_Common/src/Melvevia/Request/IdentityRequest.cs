/*
 * Request body pairing a principal and a credential; both constructors set identityType to
 * "_INTERNAL".
 */
namespace Melvevia.Request
{
	public class IdentityRequest
	{
		public string principal { get; set; }

		public string credential { get; set; }

		public string identityType { get; set; }

		public IdentityRequest()
		{
			identityType = "_INTERNAL";
		}

		public IdentityRequest(string username, string pin) : this()
		{
			principal = username;
			credential = pin;
		}
	}
}
