using System;
using System.Diagnostics;

namespace OpenWeb.Sdk
{
	/// <summary>
	/// LoggerProcess provides methods to easily log data from an output stream 
	/// of an external executable. 
	/// 
	/// The handler can be attached to a Process as shown below. 
	/// 
	///  Process p;
    ///  p.OutputDataReceived+=new DataReceivedEventHandler(loggerOut.ProcessOutputHandler);
    ///  p.Start();
	/// </summary>  
	public class LoggerProcess
	{
		protected ILogger    _logger;
		private ELogSeverity _asSeverity;
		
		/// <summary>
		/// severity is passed as text to the file logger. asSeverity is the level at which every
		/// captured output line is logged.
		/// </summary>
		public LoggerProcess(string filePath, string severity, string processName, int processId, ELogSeverity asSeverity)
		{
		    _logger = LoggerFile.New(filePath, severity, processName, processId);
			_asSeverity = asSeverity;
		}

		/// <summary>
		/// Gets or sets the processId.
		/// </summary>
		public int ProcessId
		{
			// Both accessors require _logger to be a Logger. Any other ILogger makes the cast
			// throw InvalidCastException.
			get { return ((Logger)_logger).ProcessId; }
			set { ((Logger)_logger).ProcessId = value; }
		}

		/// <summary>
		/// The handler subscribed to an OutputDataReceived stream
		/// Logs each non empty line with the configured severity.
		/// </summary>
		/// <param name="sendingProcess"></param>
		/// <param name="outLine"></param>
		public void ProcessOutputHandler(Object sendingProcess, DataReceivedEventArgs outLine)
		{
			// Data is null when the output stream closes. Lines that are empty or contain only
			// whitespace are dropped as well.
			if(_logger != null && outLine.Data != null && outLine.Data.Trim().Length > 0)
			{
				_logger.Log(_asSeverity, outLine.Data);
			}
		}
	}
}
