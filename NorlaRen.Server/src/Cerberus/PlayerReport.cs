/*
 * Holds one report that a player files against another. PlayerTracker passes its four fields to
 * native code, and the category ID is sent there as an unsigned value.
 */
using System.Diagnostics;

namespace NorlaRen.Server.Cerberus
{
	[DebuggerDisplay("Reported = {ReportedPlayerGUID}, Reporting = {ReportingPlayerGUID}, Category = {ReportCategoryID}, Description = {ReportDescription}")]
	public struct PlayerReport
	{
		public string ReportedPlayerGUID;
		public string ReportingPlayerGUID;
		public int ReportCategoryID;
		public string ReportDescription;
	}
}
