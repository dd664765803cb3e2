/*
 * Request body carrying the single email address to check for availability.
 */
namespace Melvevia.Request
{
	public class CheckEmailAvailabilityRequest
	{
		public string emailAddress { get; set; }

		public CheckEmailAvailabilityRequest(string email)
		{
			emailAddress = email;
		}
	}
}
