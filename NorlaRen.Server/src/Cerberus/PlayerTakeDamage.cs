/*
 * Describes one damage event: the victim's and attacker's GUIDs, positions and view angles, plus
 * weapon, hit bone and flags. NativeCerberus splits each Vector3 into three floats and casts the
 * integers to uint.
 */
using System;
using System.Diagnostics;

namespace NorlaRen.Server.Cerberus
{
	[DebuggerDisplay("Victim = {VictimPlayerGUID}, Attacker = {AttackerPlayerGUID}, WeaponID = {WeaponID}")]
	public struct PlayerTakeDamage
	{
		public string VictimPlayerGUID;
		public Vector3 VictimPlayerPosition;
		public Vector3 VictimPlayerViewAngles;

		public string AttackerPlayerGUID;
		public Vector3 AttackerPlayerPosition;
		public Vector3 AttackerPlayerViewAngles;

		public int WeaponID;
		public int HitBoneID;
		public PlayerTakeDamageFlags Flags;
	}
}
