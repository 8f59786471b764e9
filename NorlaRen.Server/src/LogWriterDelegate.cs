/*
 * Receives each log message with its level, before any prefix or timestamp is added.
 */
namespace NorlaRen.Server
{
	public delegate void LogWriterDelegate(LogLevel logLevel, string message);
}
