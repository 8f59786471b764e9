/*
 * Records a weapon use: the player's GUID, position and view angles, plus a weapon ID that is sent
 * to native code as uint.
 */
using System.Diagnostics;

namespace NorlaRen.Server.Cerberus
{
	[DebuggerDisplay("GUID = {PlayerGUID}, Position = {PlayerPosition.X} {PlayerPosition.Y} {PlayerPosition.Z}")]
	public struct PlayerUseWeapon
	{
		public string PlayerGUID;
		public Vector3 PlayerPosition;
		public Vector3 PlayerViewAngles;
		public int WeaponID;
	}
}
