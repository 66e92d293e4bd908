/*
 * Writes diagnostic text to the debugger and to two text files next to the executing assembly:
 * ".log" for messages and ".trace" for exceptions. Both methods carry Conditional("TRACE"), so
 * calls to them, including their argument evaluation, are dropped from builds without that symbol.
 * Each file's listener is created on first use and kept in a static field, and the first entry
 * written to each file is preceded by an assembly version header. A failure in LogMessage is
 * passed to TraceException, while a failure in TraceException falls back to Debug output alone, so
 * neither method lets an exception escape.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace SparkEditor
{
    class Tracing
    {
        /// <summary>
        /// Each flag is cleared once its file has received the version header, so the header
        /// appears once per file while the class stays loaded.
        /// </summary>
        static bool _First = true;
        static bool _FirstLog = true;

        static TextWriterTraceListener _Trace = null;
        static TextWriterTraceListener _Log = null;

        [Conditional("TRACE")]
        internal static void LogMessage(String message)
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
                        _Log.WriteLine("Assembly version: " + Assembly.GetExecutingAssembly().GetName().Version + " - " + new FileInfo(Assembly.GetExecutingAssembly().Location).LastWriteTime);
                        _Log.WriteLine(null);

                        _FirstLog = false;
                    }

                    _Log.WriteLine("--- " + DateTime.Now + " ---");
                    _Log.WriteLine(message);
                    _Log.WriteLine(null);

                    // Flushing after every entry moves it to the file before the next call instead
                    // of leaving it in the writer's buffer.
                    _Log.Flush();
                }
            }
            catch (Exception ex)
            {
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
                Debug.WriteLine(ex.ToString());
            }
        }
    }
}
