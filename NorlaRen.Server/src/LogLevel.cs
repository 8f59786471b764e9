/*
 * Log severities, ordered so that a higher value is more verbose: Error is 1 and Debug is 4.
 */
using IO = System.IO;

namespace NorlaRen.Server
{
	public enum LogLevel : uint
	{
		Error = 1,
		Warning,
		Info, 
		Debug, 
	}
}
