/*
 * Carries the GUID of a despawned player; LogPlayerDespawn takes that GUID as a plain string
 * instead.
 */
using System.Diagnostics;

namespace NorlaRen.Server.Cerberus
{
	[DebuggerDisplay("GUID = {PlayerGUID}")]
	public struct PlayerDespawn
	{
		public string PlayerGUID;
	}
}
