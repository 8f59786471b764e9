/*
 * Wraps a token byte array that converts implicitly to and from byte[]. Generate returns 128
 * random bytes from a cryptographic random number generator.
 */
using System;

namespace NorlaRen.Server.Protocol
{
	public sealed class UserToken
	{
		internal readonly byte[] Token;

		static readonly System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create();

		internal UserToken(byte[] token)
		{
			Token = token;
		}

		public static byte[] Generate()
		{
			byte[] token = new byte[128];
			random.GetBytes(token);
			return token;
		}

		public static implicit operator byte[](UserToken token)
		{
			return token.Token;
		}

		public static implicit operator UserToken(byte[] token)
		{
			return new UserToken(token);
		}

		/// <summary>
		/// Hashes by array reference, so two wrappers holding equal bytes in different arrays
		/// usually get different codes; Equals is not overridden.
		/// </summary>
		public override int GetHashCode()
		{
			return Token.GetHashCode();
		}

		/// <summary>
		/// Returns the SHA-256 hash of the token as 64 uppercase hex characters, so the raw token
		/// bytes are never printed.
		/// </summary>
		public override string ToString()
		{
			using (System.Security.Cryptography.SHA256 sha256Hash = System.Security.Cryptography.SHA256.Create())
			{
				byte[] data = sha256Hash.ComputeHash(Token);
				var sBuilder = new System.Text.StringBuilder();
				foreach (var t in data)
				{
					sBuilder.Append(t.ToString("x2", System.Globalization.CultureInfo.InvariantCulture).ToUpperInvariant());
				}
				return sBuilder.ToString();
			}
		}

	}

}
