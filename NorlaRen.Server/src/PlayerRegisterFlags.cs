/*
 * Flags sent as uint when a user is registered: 0 for none, 1 for admin.
 */
namespace NorlaRen.Server
{
	public enum PlayerRegisterFlags
	{
		PlayerRegisterFlagNone,
		PlayerRegisterFlagAdmin
	}
}
