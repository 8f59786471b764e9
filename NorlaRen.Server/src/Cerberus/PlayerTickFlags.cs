/*
 * Bit flags for a tick sample, sent to native code as uint; 0x01 marks an airborne player.
 */
namespace NorlaRen.Server.Cerberus
{
	public enum PlayerTickFlags
	{
		PlayerTickFlagNone = 0,
		PlayerTickFlagAirborne = 0x01
	}
}
