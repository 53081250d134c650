using System;
using System.Collections;
using System.Diagnostics;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Message log and logger implementation.  Simple message class (processid, processname, time, message)
    /// and our own mechanism for logging to "stdout" as configured by the I<>Process/GUI....Prototype
    /// dlls.
    /// </summary>
    [System.Serializable]
    public abstract class Logger : ILogger
    {
        #region Fields
        /// <summary>
        /// Name of this process. Useful for log traceability.
        /// </summary>
        private string _processName = null;

        /// <summary>
        /// The configuration of the current logger.
        /// </summary>
        private ELogSeverity _severity = ELogSeverity.Status;

        private int _processId = -1;
        private ArrayList _cache = new ArrayList();
        #endregion Fields

        protected Logger() {}

        /// <summary>
        /// Name of the process whose actions are traced in this log.
        /// Assigned in instantiation of CLogger object.
        /// </summary>
        public abstract string Name { get; }
        public abstract void WriteLine(string s);

        /// <summary>
        /// Id of the process whose actions are traced in this log.
        /// Assigned in instantiation of CLogger object.
        /// </summary>
        public int ProcessId
        {
            get { return _processId; }
            set { _processId = value; }
        }

        /// <summary>
        /// Name of the process whose actions are traced in this log.
        /// Assigned in instantiation of CLogger object.
        /// </summary>
        public string ProcessName
        {
            get { return _processName; }
            set { _processName = value; }
        }

        /// <summary>
        /// A message passes when its severity is at or below the configured level, compared by the
        /// enum's underlying values.
        /// </summary>
        public bool IsActive(ELogSeverity s) { return s <= _severity; }

        /// <summary>
        /// Configuration of the current logger.
        /// </summary>
        public string Severity
        {
            get { return _severity.ToString(); }
            set
            {
                // Matching is exact and case-sensitive; any other string leaves the current level
                // unchanged.
                switch ( value )
                {
                    case "Error":
                        _severity = ELogSeverity.Error;
                        break;
                    case "Warning":
                        _severity = ELogSeverity.Warning;
                        break;
                    case "Event":
                        _severity = ELogSeverity.Event;
                        break;
                    case "Status":
                        _severity = ELogSeverity.Status;
                        break;
                    case "Progress":
                        _severity = ELogSeverity.Progress;
                        break;
                    case "Debug1":
                        _severity = ELogSeverity.Debug1;
                        break;
                    case "Debug2":
                        _severity = ELogSeverity.Debug2;
                        break;
                }
            }
        }

        /// <summary>
        /// Add message to Log
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="message"></param>
        public void Log(ELogSeverity severity, string message)
        {
            if ( !IsActive( severity ) )
            {
                return;
            }
            // Name and id are looked up only while unset (null name, negative id) and are then
            // kept, so each field is filled from the current process at most once.
            if ( _processName == null || _processId < 0 )
            {
                Process p = Process.GetCurrentProcess();
                if ( _processName == null )
                {
                    _processName = p.ProcessName;
                }
                if ( _processId < 0 )
                {
                    _processId = p.Id;
                }
            }
            Write( severity, _processId, _processName, message );
        }

        /// <summary>
        /// Add message to Log
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        public void Log(ELogSeverity severity, string sender, string message)
        {
            if ( !IsActive( severity ) )
            {
                return;
            }
            // This overload uses the caller's sender as the name, so only the id is filled in.
            if ( _processId < 0 )
            {
                Process p = Process.GetCurrentProcess();
                if ( _processId < 0 )
                {
                    _processId = p.Id;
                }
            }
            Write( severity, _processId, sender, message );
        }

        /// <summary>
        /// Static method for writing a line to the application logger standard output.
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="processId"></param>
        /// <param name="processName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string LogLine(ELogSeverity severity,
                                     int processId,
                                     string processName,
                                     string message)
        {
            // Timestamp in "s" form (yyyy-MM-ddTHH:mm:ss), severity left-aligned in 8, id
            // right-aligned in 5, name left-aligned in 12. For example, Warning with id 42 gives
            // "Warning ,   42,". Widths are minimums; longer values are not cut.
            return string.Format( "{0},{1,-8},{2,5},{3,-12},{4}",
                                  DateTime.Now.ToLocalTime().ToString( "s" ),
                                  severity.ToString(),
                                  processId,
                                  processName,
                                  message );
        }

        public void Write(ELogSeverity severity, int processId, string processName, string message)
        {
            WriteLine( LogLine( severity, processId, processName, message ) );
        }
    } // Logger

    /// <summary>
    /// Message log based on a list of lines.
    /// </summary>
    public class LoggerCache : Logger
    {
        #region Fields
        /// <summary>
        /// The log beeing handled by this LoggerCache.
        /// </summary>
        private System.Collections.Generic.List<string> _log = new System.Collections.Generic.List<string>();
        #endregion

        /// <summary>
        /// Linebreaks are filtered out and empty lines rejected. No other filtering is done.
        /// </summary>
        /// <param name="s"></param>
        public override void WriteLine(string s)
        {
            // Only leading and trailing whitespace is removed. Line breaks inside s stay, so a
            // later ToString and FromString can split one entry into several.
            string trimmed = s.Trim();

            if ( trimmed.Length > 0 )
            {
                _log.Add( trimmed );
            }
        }

        public bool HasErrors
        {
            get
            {
                for ( int i = 0; i < _log.Count; i++ )
                {
                    // This relies on LogLine putting the severity name right after the first
                    // comma.
                    if ( ( (string)_log[i] ).Contains( ",Error" ) )
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Clear the cache.
        /// </summary>
        public void Clear() { _log.Clear(); }

        /// <summary>
        /// Gathers an exception and its inner exceptions into the LoggerCache.
        /// </summary>
        /// <param name="e"></param>
        public void Exception(Exception e)
        {
            // One Error line is written per exception, outermost first, down the InnerException
            // chain.
            Log( ELogSeverity.Error, e.Message );
            if ( e.InnerException != null )
            {
                Exception( e.InnerException );
            }
        }

        /// <summary>
        /// Returns the content of the LoggerCache as a string.
        /// </summary>
        /// <returns></returns>
        public new string ToString()
        {
            // Because this hides object.ToString rather than overriding it, a call through a
            // Logger or object reference does not reach this method.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach ( string line in _log )
            {
                // Each line ends with CRLF, the separator FromString splits on.
                sb.AppendFormat( "{0}\r\n", line );
            }

            return sb.ToString();
        }

        /// <summary>
        /// Fills the LoggerCache with the content of s. Does not clear
        /// the cache, so it is possible to add content to an existing cache.
        /// </summary>
        /// <param name="s"></param>
        public void FromString(string s)
        {
            int head = 0;

            // The loop stops at the first empty line or when no CRLF is left, so text after the
            // last CRLF is dropped. For example, "a\r\nb\r\nc" adds "a" and "b". Lines are not
            // trimmed here, unlike in WriteLine.
            for ( int tail = s.IndexOf( "\r\n" );
                  tail - head > 0;
                  head = tail + 2, tail = s.IndexOf( "\r\n", head ) )
            {
                _log.Add( s.Substring( head, tail - head ) );
            }
        }

        /// <summary>
        /// Transfer the cache to logger and clears the cache.
        /// </summary>
        /// <param name="logger"></param>
        public void LogTo(Logger logger)
        {
            foreach ( string line in _log )
            {
                // Lines go out already formatted through WriteLine, so the target's severity
                // filter is not applied.
                logger.WriteLine( line );
            }

            // The cache is cleared only after every line was written; if the target throws, the
            // cache stays intact.
            Clear();
        }

        /// <summary>
        /// Name of this kind of Logger.
        /// </summary>
        public override string Name { get { return "Logging to Cache"; } }
    } // LoggerCache
}
