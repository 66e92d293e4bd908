/*
 * Writes diagnostic text to the debugger and to two files beside the executing assembly: plain
 * messages go to a .log file and exceptions to a .trace file. Each file's listener is created on
 * first use and kept in a static field. A flag makes sure a version header is written only once
 * per process. Both methods carry Conditional("TRACE"), so calls to them vanish from callers
 * compiled without that symbol.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace Installer
{
    class Tracing
    {
        static TextWriterTraceListener _Trace = null;
        static bool _First = true;

        static TextWriterTraceListener _Log = null;
        static bool _FirstLog = true;

        [Conditional("TRACE")]
        internal static void LogMessage(string message)
        {
            try
            {
                Debug.WriteLine(message);

                if (_Log == null)
                {
                    _Log = new TextWriterTraceListener(Assembly.GetExecutingAssembly().Location + ".log");
                }
                if (_Log != null)
                {
                    if (_FirstLog)
                    {
                        // The header holds the assembly version and the file's last write time,
                        // written before the first entry only.
                        _Log.WriteLine("Assembly version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + " - " + new FileInfo(Assembly.GetExecutingAssembly().Location).LastWriteTime);
                        _Log.WriteLine(null);
                        _FirstLog = false;
                    }
                    _Log.WriteLine("--- " + DateTime.Now + " ---");
                    _Log.WriteLine(message);
                    _Log.WriteLine(null);
                    // Flushing after every entry keeps the file current even if the process ends
                    // without closing the listener.
                    _Log.Flush();
                }
            }
            catch (Exception ex)
            {
                // A failure while logging is reported through the .trace file instead.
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
                    _Trace = new TextWriterTraceListener(Assembly.GetExecutingAssembly().Location + ".trace");
                }
                if (_Trace != null)
                {
                    if (_First)
                    {
                        // Same once-per-process header as the .log file, guarded by its own flag.
                        _Trace.WriteLine("Assembly version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString() + " - " + new FileInfo(Assembly.GetExecutingAssembly().Location).LastWriteTime);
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
                // If tracing itself fails, the exception only goes to Debug output and is never
                // rethrown.
                Debug.WriteLine(ex.ToString());
            }
        }

    }
}
