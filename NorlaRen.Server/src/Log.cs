using System;
using System.Text;
using IO = System.IO;

namespace NorlaRen.Server
{
	/// <summary>
	/// Process-wide logger. All settings are static and read at write time, so later changes apply
	/// to messages already being routed.
	/// </summary>
	public static class Log
	{
		static LogWriterDelegate doWrite;
		public static LogLevel Level { get; set; }
		public static string Prefix { get; set; }
		public static string TimestampFormat { get; set; } //Note: If null or empty, timestamp will not be included.

		static Log()
		{
			// Error is 1 and Debug is 4, so Warning passes Error and Warning and drops Info and
			// Debug.
			Level = LogLevel.Warning;
			Prefix = "[EAC] ";
			TimestampFormat = "G";
			// Installs the no-op writer, so doWrite is never null.
			SetOut((LogWriterDelegate)null);
		}

		public static void SetOut(IO.TextWriter writer)
		{
			if (writer != null)
			{
				SetOut((m) => writer.WriteLine(m));
			}
			else
			{
				SetOut((LogWriterDelegate)null);
			}
		}

		public static void SetOut(LogMessageWriterDelegate doWrite)
		{
			if (doWrite == null)
			{
				SetOut((LogWriterDelegate)null);
			}
			else
			{
				SetOut(new LogWriterDelegate(
					(logLevel, message) =>
					{
						// The result looks like "[EAC] [Warning] text". The timestamp is then
						// prepended using UtcNow and the current culture's "G" format.
						message = Prefix + "[" + logLevel + "] " + message;
						if (!String.IsNullOrEmpty(TimestampFormat))
						{
							message = DateTime.UtcNow.ToString(TimestampFormat) + " " + message;
						}
						doWrite(message);
					}
				));
			}
		}

		public static void SetOut(LogWriterDelegate doWrite)
		{
			// Null becomes a writer that discards everything.
			Log.doWrite = doWrite ?? ((lvl, msg) => { });
		}

		internal static void WriteLine(LogLevel logLevel, object value)
		{
			// The value's text is passed with no arguments, so it is written as is.
			WriteLine(logLevel, (value ?? String.Empty).ToString());
		}

		internal static void WriteLine(LogLevel logLevel, string format, params object[] args)
		{
			if (logLevel > Level) return;
			// With no args the text is written as is, so a brace in the message is kept.
			doWrite(logLevel, args.Length == 0 ? format : string.Format(format, args));
		}

		internal static void WriteException(LogLevel logLevel, string message, Exception e, bool includeStack = true)
		{
			Exception original = e;
			StringBuilder sb = new StringBuilder(message);
			// Appends one line for each exception in the InnerException chain, outermost first.
			// The stack trace comes only from the outermost.
			while (e != null)
			{
				sb.Append("\n:: " + e.GetType().Name + " :: " + e.Message); //Duplicate :: ExceptionName :: for findability.
				e = e.InnerException;
			}
			if (includeStack && original != null)
			{
				sb.Append("\n" + original.StackTrace);
			}
			WriteLine(logLevel, sb);
		}
	}
}
