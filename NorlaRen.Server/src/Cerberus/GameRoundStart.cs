/*
 * Carries the map name of a game round start event, shown in the debugger by that name.
 */
using System.Diagnostics;

namespace NorlaRen.Server.Cerberus
{
	[DebuggerDisplay("MapName = {MapName}")]
	public struct GameRoundStart
	{
		public string MapName;
	}
}
