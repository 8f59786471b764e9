/*
 * Holds one user's status change, together with its message and an optional ban end.
 */
using System;

namespace NorlaRen.Server
{
	public sealed class UserStatusUpdate
	{
		public User User { get; private set; }

		public string Message { get; private set; }

		/// <summary>
		/// True for disconnected, banned and violation statuses; only UserAuthenticated, or a value
		/// outside the enum, gives false.
		/// </summary>
		public bool RequiresKick
		{
			get { return Status == UserStatus.UserDisconnected || Status == UserStatus.UserBanned || Status == UserStatus.UserViolation; }
		}

		public UserStatus Status { get; private set; }
		DateTime? timeBanExpires;

		internal UserStatusUpdate(User user, UserStatus userStatus, DateTime? timeBanExpires, string message = null)
		{
			this.User = user;
			this.Status = userStatus;
			this.timeBanExpires = timeBanExpires;
			this.Message = message ?? String.Empty;
		}

		/// <summary>
		/// Returns the expiry even when the user is not banned; it is null when the native record
		/// held 0.
		/// </summary>
		public bool IsBanned(out DateTime? timeBanExpires)
		{
			timeBanExpires = this.timeBanExpires;
			return this.Status == UserStatus.UserBanned;
		}

		public override string ToString()
		{
			return Status + ": " + User.PlayerGuid;
		}
	}
}
