/*
 * Writes diagnostic messages and exceptions to the debug output and to two text files named after
 * the assembly path, one ending ".log" and one ".trace". Each file's writer is created on first
 * use and shared for the process. The first entry in each file is preceded by the assembly version
 * and file time, and every entry is flushed at once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace SparkMaker
{
	internal class Tracing
	{
		static bool _First = true;
        static bool _FirstLog = true;

        private static TextWriterTraceListener _Trace;
        private static TextWriterTraceListener _Log;

		/// <summary>
		/// With Conditional("TRACE"), calls compile away wherever the TRACE symbol is not defined.
		/// </summary>
		[Conditional("TRACE")]
		internal static void LogMessage(string message)
		{
			try
			{
				Debug.WriteLine(message);
				if (_Log == null)
				{
					_Log = new TextWriterTraceListener(System.Reflection.Assembly.GetExecutingAssembly().Location + ".log");
				}
				if (_Log != null)
				{
					if (_FirstLog)
					{
						_Log.WriteLine("Assembly version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version + " - " + new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).LastWriteTime);
						_Log.WriteLine(null);
						_FirstLog = false;
					}
					_Log.WriteLine("--- " + DateTime.Now + " ---");
					_Log.WriteLine(message);
					_Log.WriteLine(null);
					_Log.Flush();
				}
			}
			catch (Exception ex)
			{
				// A failure while logging is recorded in the trace file instead.
				TraceException(ex);
			}
		}

        [Conditional("TRACE")]
		internal static void TraceException(Exception ex)
		{
			try
			{
				Debug.WriteLine(ex.ToString());
				if (_Trace == null)
				{
					_Trace = new TextWriterTraceListener(System.Reflection.Assembly.GetExecutingAssembly().Location + ".trace");
				}
				if (_Trace != null)
				{
					if (_First)
					{
						_Trace.WriteLine("Assembly version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version + " - " + new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).LastWriteTime);
						_Trace.WriteLine(null);
						_First = false;
					}
					_Trace.WriteLine("--- " + DateTime.Now + " ---");
					_Trace.WriteLine(ex.ToString());
					_Trace.WriteLine(null);
					_Trace.Flush();
				}
			}
			catch
			{
				// If tracing itself fails, the exception goes only to the debug output, so no
				// error escapes.
				Debug.WriteLine(ex.ToString());
			}
		}
	}
}
