/*
 * Status codes read from native user updates. UserDisconnected is 0, and no member has the value
 * 1.
 */
namespace NorlaRen.Server
{
	public enum UserStatus
	{
		UserDisconnected,
		UserAuthenticated = 2,
		UserBanned = 3,
		UserViolation = 4
	}
}
