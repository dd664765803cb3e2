/*
 * Response body reporting whether an email address is already in use.
 */
namespace Melvevia.Response
{
	public class EmailInUseResponseVO
	{
		public bool emailInUse { get; set; }
	}
}
