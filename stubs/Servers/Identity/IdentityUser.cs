// Stand-in for the Melvevia identity service (see IdentityServer.cs): one account the service keeps.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Servers
{
	public sealed class IdentityUser
	{
		private byte[] _salt;
		private byte[] _pinHash;

		internal IdentityUser(string username, string pin)
		{
			Uuid = Guid.NewGuid();
			Username = username;
			SetPin(pin);
		}

		public Guid Uuid { get; }
		public string Username { get; }

		/// <summary>The contact e-mail of the profile; null until the profile is created.</summary>
		public string Email { get; internal set; }

		/// <summary>The registration country of the profile; null when none was given.</summary>
		public string Country { get; internal set; }

		public bool HasProfile { get; internal set; }

		internal void SetPin(string pin)
		{
			_salt = RandomNumberGenerator.GetBytes(16);
			_pinHash = Hash(pin, _salt);
		}

		internal bool CheckPin(string pin)
		{
			return pin != null && CryptographicOperations.FixedTimeEquals(Hash(pin, _salt), _pinHash);
		}

		private static byte[] Hash(string pin, byte[] salt)
		{
			var bytes = Encoding.UTF8.GetBytes(pin);
			var salted = new byte[salt.Length + bytes.Length];
			salt.CopyTo(salted, 0);
			bytes.CopyTo(salted, salt.Length);
			return SHA256.HashData(salted);
		}

		internal IdentityUser Copy()
		{
			return (IdentityUser)MemberwiseClone();
		}
	}
}
