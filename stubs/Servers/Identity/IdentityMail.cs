// Stand-in for the Melvevia identity service (see IdentityServer.cs): a mail the service would have sent. The
// host's part reads them from IdentityServer.Mails, as a player reads the mailbox.
using System.Collections.Generic;

namespace Servers
{
	public sealed class IdentityMail
	{
		internal IdentityMail(string to, string subject, string body, string resetCode, IReadOnlyList<string> usernames)
		{
			To = to;
			Subject = subject;
			Body = body;
			ResetCode = resetCode;
			Usernames = usernames;
		}

		public string To { get; }
		public string Subject { get; }
		public string Body { get; }

		/// <summary>The 7-character code of a password reset mail; null in other mails.</summary>
		public string ResetCode { get; }

		/// <summary>The usernames of a lost-username mail; null in other mails.</summary>
		public IReadOnlyList<string> Usernames { get; }
	}
}
