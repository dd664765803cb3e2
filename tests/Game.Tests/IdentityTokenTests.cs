/*
 * Checks the string token helpers: a token's kind is read from the marker after the pipe, a null
 * string is no token of any kind, and the leading uuid is parsed, giving Guid.Empty when it is not
 * a uuid.
 */
using System;
using Melvevia;
using Xunit;

namespace Game.Tests
{
	public class IdentityTokenTests
	{
		[Fact]
		public void TokenKindsAreReadFromTheirNamespaceMarker()
		{
			var uuid = Guid.NewGuid();
			var auth = uuid + "|telmerixs.authn|1700000000";

			Assert.True(auth.IsAuthToken());
			Assert.False(auth.IsUpdatePasswordToken());
			Assert.True("x|telmerixs.updatepassword".IsUpdatePasswordToken());
			Assert.True("x|other.createprofile".IsCreateProfileToken("other"));
			Assert.False(((string)null).IsAuthToken());
			Assert.Equal(uuid, auth.GetAuthTokenUuid());
			Assert.Equal(Guid.Empty, "not-a-uuid|telmerixs.authn".GetAuthTokenUuid());
		}
	}
}
