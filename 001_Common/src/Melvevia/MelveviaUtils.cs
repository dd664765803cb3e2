using System;

namespace Melvevia
{
	/// <summary>
	/// Functional utilities class for consumers of Melvevia.
	/// </summary>
	public static class MelveviaUtils
	{
		/// <summary>
		/// Returns true if string represents a token in the form of an auth token.
		/// <para>By default the string is checked for validity using 'telmerixs' as namespace.</para>
		/// <para>The namespace can be optionally overridden from the tokenNamespace argument.</para>
		/// </summary>
		public static bool IsAuthToken(this string token, string tokenNamespace = "telmerixs")
		{
			// Null or empty is never a token, which guards the Contains call below.
			if (string.IsNullOrEmpty(token))
			{
				return false;
			}

			// This is a substring match, so a namespace value that appears anywhere in the token
			// counts as a match.
			return token.Contains(tokenNamespace + ".authn");
		}

		/// <summary>
		/// Returns true if string represents a token in the form of an update password token
		/// I.e. a token that is retrieved from sending an email to re-set a user's password.
		/// <para>By default the string is checked for validity using 'telmerixs' as namespace.</para>
		/// <para>The namespace can be optionally overridden from the tokenNamespace argument.</para>
		/// </summary>
		public static bool IsUpdatePasswordToken(this string token, string tokenNamespace = "telmerixs")
		{
			if (string.IsNullOrEmpty(token))
			{
				return false;
			}

			// This uses the same substring rule as IsAuthToken, keyed on the ".updatepassword"
			// segment.
			return token.Contains(tokenNamespace + ".updatepassword");
		}

		/// <summary>
		/// Returns true if string represents a token in the form of an create profile token.
		/// <para>By default the string is checked for validity using 'telmerixs' as namespace.</para>
		/// <para>The namespace can be optionally overridden from the tokenNamespace argument.</para>
		/// </summary>
		public static bool IsCreateProfileToken(this string token, string tokenNamespace = "telmerixs")
		{
			if (string.IsNullOrEmpty(token))
			{
				return false;
			}

			// This uses the same substring rule, keyed on the ".createprofile" segment.
			return token.Contains(tokenNamespace + ".createprofile");
		}

		/// <summary>
		/// Retrieves the Guid object from a string in case the token is in a well formed auth-token format.
		/// </summary>
		public static Guid GetAuthTokenUuid(this string token)
		{
			if (string.IsNullOrEmpty(token))
			{
				return Guid.Empty;
			}

			var telmerixsUid = Guid.Empty;
			// The UUID is read from the text before the first '|'; a token with no '|' is parsed
			// whole.
			var uuidFromToken = token.Split(new char[] { '|' })[0];

			try
			{
				// An unparsable prefix leaves Guid.Empty, so callers must treat Guid.Empty as "not
				// an auth token".
				telmerixsUid = new Guid(uuidFromToken);
			}
			catch (FormatException)
			{
				// Token might not be auth-token for whatever reason.
			}
			catch (OverflowException)
			{
				// Token might not be auth-token for whatever reason.
			}

			return telmerixsUid;
		}
	}
}
