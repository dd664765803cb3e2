/*
 * Request body carrying the email address for a lost-credentials request.
 */
namespace Melvevia.Request
{
	public sealed class LostCredentialsRequest
	{
		public string emailAddress { get; set; }

		public LostCredentialsRequest(string email)
		{
			emailAddress = email;
		}
	}
}
