using System;
using System.IO;

namespace OpenWeb.Sdk
{
	/// <summary>
	/// Logger that appends each line to a file.
	/// </summary>
	[Serializable]
	public class LoggerFile : Logger
	{
		private string _filePath;

		public LoggerFile(string filePath)
		{
			_filePath = filePath;
		}

		public static LoggerFile New(string filePath, string severity, string processName, int processId)
		{
			LoggerFile logger = new LoggerFile(filePath);
			logger.Severity = severity;
			logger.ProcessName = processName;
			logger.ProcessId = processId;
			return logger;
		}

		public override string Name { get { return "Logging to file " + _filePath; } }

		/// <summary>
		/// Opens the file for each line, so several loggers and processes may share it.
		/// </summary>
		public override void WriteLine(string s)
		{
			lock (this)
			{
				File.AppendAllText(_filePath, s + Environment.NewLine);
			}
		}
	}
}
