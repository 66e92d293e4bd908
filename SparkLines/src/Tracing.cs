using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace SparkLines
{
	/// <summary>
	/// Writes exceptions to a file named after the executing assembly with a ".trace" suffix; the
	/// file is headed once per process with version and build time.
	/// </summary>
	internal class Tracing
	{
		static bool _First = true;

		private static TextWriterTraceListener _Trace;

		/// <summary>
		/// Calls are compiled away entirely when TRACE is not defined.
		/// </summary>
		[Conditional("TRACE")]
		internal static void TraceException(Exception ex)
		{
			try
			{
				Debug.WriteLine(ex.ToString());
				if (_Trace == null)
				{
					// The trace file sits beside the add-in assembly.
					_Trace = new TextWriterTraceListener(Assembly.GetExecutingAssembly().Location + ".trace");
				}
				if (_Trace != null)
				{
					if (_First)
					{
						_Trace.WriteLine("Assembly version: " + Assembly.GetExecutingAssembly().GetName().Version + " - " + new FileInfo(Assembly.GetExecutingAssembly().Location).LastWriteTime);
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
				// No second TraceException here, so a failing trace file cannot recurse.
				Debug.WriteLine(ex.ToString());
			}
		}
	}
}
