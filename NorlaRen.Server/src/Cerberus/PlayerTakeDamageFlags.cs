/*
 * Bit flags for a damage event, sent to native code as uint; 0x01 marks a headshot.
 */
namespace NorlaRen.Server.Cerberus
{
	public enum PlayerTakeDamageFlags
	{
		PlayerTakeDamageFlagNone = 0,
		PlayerTakeDamageFlagHeadshot = 0x01
	}
}
