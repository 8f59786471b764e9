/*
 * Called by HandleUserUpdates once for each pending update.
 */
namespace NorlaRen.Server
{
	public delegate void UserStatusHandler(UserStatusUpdate userStatus);
}
