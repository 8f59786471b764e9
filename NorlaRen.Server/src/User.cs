/*
 * Identifies a user by token, player GUID and owner GUID; the byte[] token converts implicitly
 * into a UserToken.
 */
using Protocol = NorlaRen.Server.Protocol;

namespace NorlaRen.Server
{
	public struct User
	{
		public string OwnerGuid { get; private set; }

		public string PlayerGuid { get; private set; }

		public Protocol.UserToken Token { get; private set; }

		internal User(byte[] token, string playerGuid, string ownerGuid) : this()
		{
			this.Token = token;
			this.PlayerGuid = playerGuid;
			this.OwnerGuid = ownerGuid;
		}
	}
}
