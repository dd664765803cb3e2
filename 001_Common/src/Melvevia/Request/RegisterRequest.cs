/*
 * Request body wrapping any number of identity requests, passed as params and copied into a list
 * in argument order.
 */
using System.Collections.Generic;

namespace Melvevia.Request
{
	public class RegisterRequest
	{
		public List<IdentityRequest> identityRequests { get; set; }

        public RegisterRequest(params IdentityRequest[] requests)
        {
            identityRequests = new List<IdentityRequest>(requests);
        }
	}
}
