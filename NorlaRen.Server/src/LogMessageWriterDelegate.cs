/*
 * Receives one finished log line, after Log.SetOut has added the prefix, the level and any
 * timestamp.
 */
namespace NorlaRen.Server
{
	public delegate void LogMessageWriterDelegate(string message);
}
