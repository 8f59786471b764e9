/*
 * Samples one player's position, view angles and flags for a tick. NativeCerberus.LogPlayerTick
 * sends these as six floats and a uint flag value.
 */
using System;
using System.Diagnostics;

namespace NorlaRen.Server.Cerberus
{
	[DebuggerDisplay("GUID = {PlayerGUID}, Position = ({PlayerPosition.X} {PlayerPosition.Y} {PlayerPosition.Z}), ViewAngles = ({PlayerViewAngles.X} {PlayerViewAngles.Y} {PlayerViewAngles.Z})")]
	public struct PlayerTick
	{
		public string PlayerGUID;
		public Vector3 PlayerPosition;
		public Vector3 PlayerViewAngles;
		public PlayerTickFlags Flags;
	}
}
