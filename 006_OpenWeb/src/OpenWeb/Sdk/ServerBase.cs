/*
 * Hosts a local engine as a .NET Remoting server and relays remote calls to it.
 * MakeAndRunLocalIEngine finds and creates the engine, PreEngineInitialise reads the command-line
 * arguments and creates the log cache, and Run configures remoting and then blocks so the process
 * stays up to serve calls. A remote caller then calls Ping, Initialise, PerformTimeStep any number
 * of times, and Finish. Each of these forwards to the engine, logs around the call and returns the
 * cached log text. All state is static and shared, and once any exception is processed a sticky
 * error state makes later engine calls fail validation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Deriving from MarshalByRefObject means remote clients get a proxy, so their calls run in
    /// this server process against the static engine.
    /// </summary>
    public class ServerBase : MarshalByRefObject, IEngineProxy
    {
        /// <summary>
        /// Set by ProcessException to the most recent exception; GetXMLSerialisedException reports
        /// its message.
        /// </summary>
        protected static Exception _exceptionLast;
        protected static string _configPathname;
        /// <summary>
        /// Read from args[2] and passed to RemotingConfiguration.Configure.
        /// </summary>
        protected static bool _ensureSecurity;
        /// <summary>
        /// Read from args[3]; it decides whether Run waits for Enter on the console or sleeps
        /// forever.
        /// </summary>
        protected static bool _consoleRun;
        protected static bool _assertServer;
        /// <summary>
        /// Read from args[5] and passed as the last argument to the engine's Initialise.
        /// </summary>
        protected static bool _assertEngine;
        protected static string _logSeverity;

        /// <summary>
        /// Set once in MakeAndRunLocalIEngine, either to the requested engine type or to an
        /// EngineUnavailable placeholder; Validate rejects calls while it is null.
        /// </summary>
        protected static IEngine _engine = null;
        /// <summary>
        /// Stays null until PreEngineInitialise runs, and until then Log falls back to the console.
        /// </summary>
        protected static LoggerCache _logger = null;
        protected static RuntimeData _runtimeData;
        /// <summary>
        /// Temp file that holds the config text from the last Initialise; an empty string means
        /// none has been written yet.
        /// </summary>
        protected static string _configFilePath = "";
        /// <summary>
        /// Only ProcessException sets this, and nothing in the class clears it, so after one
        /// failure Validate throws on every later Ping, Initialise, PerformTimeStep and Finish.
        /// </summary>
        protected static bool _inErrorState = false;
        /// <summary>
        /// Tolerance passed to Utilities.CheckTimesValid when the engine's requested times are
        /// checked.
        /// </summary>
        protected static double _timeEpsilon = 1.1574074074074074E-6;
        /// <summary>
        /// Open only from an Initialise whose config has an OutputCsv property until Finish closes
        /// it; while it is null, no CSV rows are written.
        /// </summary>
        private static StreamWriter _streamRuntimeCSV = null;

        protected static void Log(ELogSeverity severity, string message)
        {
            // Messages logged before PreEngineInitialise creates the logger, such as bad-argument
            // errors, go straight to the console.
            if (_logger == null)
            {
                Console.WriteLine(Logger.LogLine(severity, -1, "", message));
                return;
            }

            _logger.Log(severity, message);
        }

        /// <summary>
        /// Returns the cached text and empties the cache, so each remote call sees only its own
        /// entries. The last two characters are dropped: a 5-character cache of "abc" plus two more
        /// characters returns "abc", and a cache of two characters or fewer is returned unchanged.
        /// </summary>
        private string UnCacheLog()
        {
            if (_logger == null)
                return "";
            string log = _logger.ToString();
            _logger.Clear();
            return (log.Length > 2) ? log.Substring(0, log.Length - 2) : log;
        }

        public static void MakeAndRunLocalIEngine(string localIEngineType, string[] args)
        {
            try
            {
                // The handler only logs the name of an assembly that cannot be found and does not
                // resolve it.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(FindAssemblies);

                // GetCallingAssembly here is the assembly that called this method, and its full
                // name becomes the console banner.
                PreEngineInitialise(args, Assembly.GetCallingAssembly().FullName);

                try
                {
                    // The type name is looked up only in the calling assembly; if it is not found,
                    // GetType returns null and the throw below is taken.
                    Type engineType = Assembly.GetCallingAssembly().GetType(localIEngineType);
                    if (engineType == null)
                        throw new ExceptionSdk("Cannot get type from Assembly, Type: " + localIEngineType);
                    Object temp = Activator.CreateInstance(engineType);
                    if (temp == null)
                        throw new ExceptionSdk("Cannot create instance of engineType, EngineType: " + engineType);
                    // 'as' gives null when the created object does not implement IEngine.
                    _engine = temp as IEngine;

                }
                catch (Exception except)
                {
                    // Processing the exception sets the error state. With the placeholder engine,
                    // Run still opens the remoting channels, and remote calls then get the error
                    // in their logs.
                    ProcessException(except);
                    Log(ELogSeverity.Debug1, "Set engine to instance of EngineUnavailable so can continue long enough to log these errors");
                    _engine = new EngineUnavailable();
                }

                // Blocks until the process is told to stop; see Run.
                Run();
            }
            catch (Exception e)
            {
                // Errors from argument parsing, remoting configuration or Run land here; they are
                // logged and the method returns.
                ProcessException(e);
            }
        }


        protected static void PreEngineInitialise(string[] args, string serverId)
        {
            Console.WriteLine(string.Format("\r\n===== {0} =====\r\n", serverId));
            _ensureSecurity = false;
            _consoleRun = true;
            _assertServer = false;
            _assertEngine = false;

            // For example, args {"server.config", "Debug1", "true"} give security true, consoleRun
            // true by default and both assert flags false. Boolean.Parse throws on any text other
            // than true or false.
            if (args.Length < 2)
                throw new Exception("Initialised with wrong arguments" + "\r\n\tFirst two args mandatory others optional" +
                    "\r\n\tExpected \"configFilePath LogSeverity ensureSecurity consoleRun assertServer assertEngine\"");
            _configPathname = args[0];
            _logSeverity = args[1];
            if (args.Length > 2)
                _ensureSecurity = Boolean.Parse(args[2]);
            if (args.Length > 3)
                _consoleRun = Boolean.Parse(args[3]);
            if (args.Length > 4)
                _assertServer = Boolean.Parse(args[4]);
            if (args.Length > 5)
                _assertEngine = Boolean.Parse(args[5]);

            // The logger is created only after the arguments parse, so argument errors reach the
            // console through Log's fallback.
            _logger = new LoggerCache();
            _logger.Severity = _logSeverity;
            _logger.ProcessName = "Sdk.Server";
        }

        protected static void Run()
        {
            // The engine logs into the same cache, so its entries come back mixed with the
            // server's in each call's log string.
            _engine.Logger = _logger;

            Log(ELogSeverity.Status, string.Format("configPathname: \"{0}\"", _configPathname));
            Log(ELogSeverity.Status, string.Format("ensureSecurity: \"{0}\"", _ensureSecurity));
            Log(ELogSeverity.Status, string.Format("consoleRun: \"{0}\"", _consoleRun));
            Log(ELogSeverity.Status, string.Format("logSeverity: \"{0}\"", _logSeverity));

            Log(ELogSeverity.Progress, "Configuring server");
            // Reads the channel and service settings from the config file; failure throws into
            // MakeAndRunLocalIEngine's outer catch.
            RemotingConfiguration.Configure(_configPathname, _ensureSecurity);
            Log(ELogSeverity.Status, "Configured server");

            Log(ELogSeverity.Debug2, UtilitiesRemote.InfoCurrentProcess());
            Log(ELogSeverity.Status, UtilitiesRemote.InfoRemotingConfiguration());
            Log(ELogSeverity.Status, UtilitiesRemote.InfoRegisteredChannels());
            Log(ELogSeverity.Status, UtilitiesRemote.InfoConfiguredChannels());
            Log(ELogSeverity.Status, "Server awaiting requests");

            // Returning from Run ends MakeAndRunLocalIEngine. Without a console, the loop sleeps
            // forever so the remoting host stays alive.
            if (_consoleRun)
            {
                Console.WriteLine("\r\nHit return to exit");
                Console.ReadLine();
            }
            else
            {
                while (true)
                {
                    System.Threading.Thread.Sleep(5000);
                }
            }
        }

        protected static void ProcessException(Exception e)
        {
            // The head names the exception kind, e.g. "RemotingException: ", and any other type
            // keeps "Exception".
            string head = "Exception";
            if (e is SEHException)
            {
                head = "SEHException: ";
                // For an SEHException carrying data values a and b, the head becomes
                // "SEHException: a, b, ".
                foreach (object value in ((SEHException)e).Data.Values)
                {
                    head += string.Format("{0}, ", value.ToString());
                }
            }
            else if (e is RemotingException)
            {
                head = "RemotingException: ";
            }
            else if (e is System.Security.SecurityException)
            {
                head = "SecurityException: ";
            }
            else if (e is NotSupportedException)
            {
                head = "NotSupportedException: ";
            }

            // The exception is logged and stored here, not rethrown, so remote callers see
            // failures only through return values and logs.
            _inErrorState = true;
            Log(ELogSeverity.Error, string.Format("EXCEPTION: {0}\r\n  Thrown: {1}\r\n  Target: {2}\r\n  Engine placed in ERROR STATE", e.Message, head, e.TargetSite));
            _exceptionLast = e;
        }

        private void Validate()
        {
            // Shared guard for the remote engine calls; it throws into the caller's catch so that
            // ProcessException records it.
            if (_engine == null)
                throw new Exception("No engine reference");
            if (_inErrorState)
                throw new Exception("Engine in ERROR STATE");
        }

        /// <summary>
        /// The ping information is logged before validation, so a caller gets it even while the
        /// engine is in error state, followed by the validation error.
        /// </summary>
        public void Ping(out string log)
        {
            try
            {
                Log(ELogSeverity.Status, UtilitiesRemote.Ping());
                Validate();
            }
            catch (Exception e)
            {
                ProcessException(e);
            }
            log = UnCacheLog();
        }

        public void GetXMLSerialisedException(out string exception)
        {
            // Gives only the message text of the last processed exception, or null if there has
            // been none.
            exception = _exceptionLast != null ? _exceptionLast.Message : null;

            Log(ELogSeverity.Debug2, exception);
        }

        /// <summary>
        /// Writes the config text to a fresh temp file, loads it into RuntimeData, applies its
        /// environment settings, then initialises the engine with that file path. The return value
        /// is the engine's result, or -1 with an empty times array on failure; the log is returned
        /// in both cases.
        /// </summary>
        public double Initialise(string configFileContents, out double[] dataInNextNeededTimes, out string log)
        {
            double returnValue;
            try
            {
                Log(ELogSeverity.Progress, "Engine.Initialise(\"Config Data\", times[]);");
                Validate();

                // Create, write, flush and close configFilePath
                if (_configFilePath != "")
                    File.Delete(_configFilePath);
                // Each call replaces the temp file, and the earlier one is deleted above so files
                // do not pile up across repeated Initialise calls.
                _configFilePath = System.IO.Path.GetTempFileName();
                Log(ELogSeverity.Progress, "Writing \"Config Data\" to tmp file: " + _configFilePath);
                using (StreamWriter configFile = File.CreateText(_configFilePath))
                {
                    configFile.Write(configFileContents);
                }

                // RuntimeData supplies the Properties, UserDataIn, UserDataOut and TimeHorizon
                // used below.
                _runtimeData = new RuntimeData(_logger);
                _runtimeData.Initialise(_configFilePath);
                // The process name is renamed only when both the property exists and a logger is
                // present.
                if ((_runtimeData.Properties.ContainsKey("OpenWEB_SDK.Arg.LogShortNameServer")) && (_logger != null))
                    _logger.ProcessName = _runtimeData.Properties["OpenWEB_SDK.Arg.LogShortNameServer"];

                if (_logger != null && _logger.IsActive(ELogSeverity.Debug1))
                {
                    string temp = "UserData\r\n";
                    temp += "  In:\r\n";
                    foreach (KeyValuePair<string, List<ExchangeKeyValuePair>> englink in _runtimeData.UserDataIn)
                        foreach (ExchangeKeyValuePair ekvp in englink.Value)
                            temp += string.Format("    {0} {1} {2}\r\n", ekvp.UniqueKey, ekvp.Key, ekvp.Value);
                    temp += "  Out:\r\n";
                    foreach (KeyValuePair<string, List<ExchangeKeyValuePair>> englink in _runtimeData.UserDataOut)
                        foreach (ExchangeKeyValuePair ekvp in englink.Value)
                            temp += string.Format("    {0} {1} {2}\r\n", ekvp.UniqueKey, ekvp.Key, ekvp.Value);
                    Log(ELogSeverity.Debug1, temp);
                }

                // A property key such as "Model.ArgEnv.HOME" with value "/tmp" sets the
                // environment variable HOME to "/tmp". This happens before the engine's
                // Initialise, so the engine runs in the updated environment.
                bool somethingSet = false;
                foreach (KeyValuePair<string, string> item in _runtimeData.Properties)
                    if (item.Key.Contains(".ArgEnv."))
                    {
                        int index = item.Key.IndexOf(".ArgEnv.") + ".ArgEnv.".Length;
                        string key2 = item.Key.Substring(index);
                        Log(ELogSeverity.Progress, string.Format("Setting enviromental variable \"{0}\" = \"{1}\"", key2, item.Value));
                        Environment.SetEnvironmentVariable(key2, item.Value);
                        somethingSet = true;
                    }
                if (somethingSet)
                    Log(ELogSeverity.Status, UtilitiesRemote.InfoCurrentProcess());

                Log(ELogSeverity.Progress, string.Format("Engine.Initialise(\"{0}\", times[]);", _configFilePath));
                // The engine receives the temp file path, not the config text.
                returnValue = _engine.Initialise(_configFilePath, out dataInNextNeededTimes, _assertEngine);
                Log(ELogSeverity.Status, string.Format("{0} = Engine.Initialise(\"{1}\", times[]);", returnValue.ToString(), _configFilePath));
                if (_logger != null && _logger.IsActive(ELogSeverity.Debug1))
                {
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("times", dataInNextNeededTimes, ",12:g8", 10));
                }

                if (_runtimeData.Properties.ContainsKey("OpenWEB_SDK.ArgFile.OutputCsv"))
                {
                    if (_streamRuntimeCSV != null)
                        _streamRuntimeCSV.Close();
                    // Both properties are read, so having OutputCsv without LinkableComponent
                    // throws KeyNotFoundException and the whole Initialise fails.
                    string subDir = _runtimeData.Properties["OpenWEB_SDK.ArgPath.LinkableComponent"];
                    string filename = _runtimeData.Properties["OpenWEB_SDK.ArgFile.OutputCsv"];
                    FileInfo fileInfo = new FileInfo(Path.Combine(subDir, filename));
                    // The old file is deleted first, so AppendText starts an empty file for each
                    // run.
                    if (fileInfo.Exists)
                        fileInfo.Delete();
                    StringBuilder titleLine = new StringBuilder();
                    titleLine.AppendFormat("{0,15},", "Method");
                    titleLine.AppendFormat("{0,14},", "TimeStart");
                    titleLine.AppendFormat("{0,14},", "TimeEnd");
                    StringBuilder initialiseLine = new StringBuilder();
                    initialiseLine.AppendFormat("{0,15},", "Initialise");
                    // The Initialise row puts -1 in the TimeStart column and the engine's return
                    // value in TimeEnd, then each requested time, in columns 14 wide.
                    initialiseLine.AppendFormat("{0,14:g12},", -1);
                    initialiseLine.AppendFormat("{0,14:g12},", returnValue);
                    initialiseLine.AppendFormat("{0,10},", "NextTimes:");
                    foreach (double nt in dataInNextNeededTimes)
                    {
                        initialiseLine.AppendFormat("{0,14:g12},", nt);
                    }
                    _streamRuntimeCSV = fileInfo.AppendText();
                    _streamRuntimeCSV.WriteLine(titleLine.ToString());
                    _streamRuntimeCSV.WriteLine(initialiseLine.ToString());
                    _streamRuntimeCSV.Flush();
                }

                // This check runs after the CSV row has been written and flushed.
                Utilities.CheckTimesValid(_runtimeData.TimeHorizon, dataInNextNeededTimes, _timeEpsilon, _logger);

                Log(ELogSeverity.Status, "Initialised");
            }
            catch (Exception e)
            {
                // On failure the caller gets -1 and an empty times array; the error is in the
                // returned log and the error state is set.
                returnValue = -1;
                dataInNextNeededTimes = new double[0];
                ProcessException(e);
            }
            log = UnCacheLog();
            return returnValue;
        }

        public double PerformTimeStep(double timeIn, double[] dataIn, out double[] dataInNextNeededTimes, out double[] dataOut, out string log)
        {
            double returnValue = -1;
            try
            {
                // This is logged before Validate, so calls rejected for error state still record
                // the requested time.
                Log(ELogSeverity.Progress, string.Format("Engine.PerformTimeStep({0},in[],times[],out[]);", timeIn.ToString()));
                if (_logger != null && _logger.IsActive(ELogSeverity.Debug1))
                {
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("in", dataIn, ",12:g8", 10));
                }
                Validate();
                returnValue = _engine.PerformTimeStep(timeIn, dataIn, out dataInNextNeededTimes, out dataOut);
                Log(ELogSeverity.Status, string.Format("{0} = Engine.PerformTimeStep({1},in[],times[],out[]);", returnValue.ToString(), timeIn.ToString()));
                if (_logger != null && _logger.IsActive(ELogSeverity.Debug1))
                {
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("times", dataInNextNeededTimes, ",12:g8", 10));
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("out", dataOut, ",12:g8", 10));
                }

                // Each row reads: method, time in, returned time, then "In:", "Out:" and
                // "NextTimes:" labels, each followed by its values. For example, in [1,2] and out
                // [3] give "In:" 1, 2, "Out:" 3, then the times.
                if (_streamRuntimeCSV != null)
                {
                    StringBuilder stringTimeStep = new StringBuilder();
                    stringTimeStep.AppendFormat("{0,15},", "PerformTimeStep");
                    stringTimeStep.AppendFormat("{0,14:g12},", timeIn);
                    stringTimeStep.AppendFormat("{0,14:g12},", returnValue);
                    stringTimeStep.AppendFormat("{0,10},", "In:");
                    foreach (double indat in dataIn)
                    {
                        stringTimeStep.AppendFormat("{0,14:g12},", indat);
                    }
                    stringTimeStep.AppendFormat("{0,10},", "Out:");
                    foreach (double outdat in dataOut)
                    {
                        stringTimeStep.AppendFormat("{0,14:g12},", outdat);
                    }
                    stringTimeStep.AppendFormat("{0,10},", "NextTimes:");
                    foreach (double nt in dataInNextNeededTimes)
                    {
                        stringTimeStep.AppendFormat("{0,14:g12},", nt);
                    }
                    _streamRuntimeCSV.WriteLine(stringTimeStep.ToString());
                    _streamRuntimeCSV.Flush();
                }
                
                Utilities.CheckTimesValid(_runtimeData.TimeHorizon, dataInNextNeededTimes, _timeEpsilon, _logger);
            }
            catch (Exception e)
            {
                // dataOut is also replaced with an empty array, so every out parameter is assigned
                // on the failure path too.
                returnValue = -1;
                dataInNextNeededTimes = new double[0];
                dataOut = new double[0];
                ProcessException(e);
            }
            log = UnCacheLog();
            return returnValue;
        }

        public void Finish(out string log)
        {
            try 
            {
                Log(ELogSeverity.Progress, "Engine.Finish();");
                Validate();
                _engine.Finish();
                // The temp config file is deleted but the path is kept, so a later Initialise will
                // try to delete it again before writing a new one.
                if (_configFilePath != "")
                {
                    Console.WriteLine("Deleting tmp file: " + _configFilePath);
                    File.Delete(_configFilePath);
                }
                Log(ELogSeverity.Status, "Engine.Finished");
    
                // A last "Finish" row is written, then the writer is closed and cleared, so later
                // PerformTimeStep calls write no rows until an Initialise opens a new CSV.
                if (_streamRuntimeCSV != null)
                {
                    StringBuilder stringTimeStep = new StringBuilder();
                    stringTimeStep.AppendFormat("{0,15},", "Finish");
                    _streamRuntimeCSV.WriteLine(stringTimeStep.ToString());
                    _streamRuntimeCSV.Close();
                    _streamRuntimeCSV = null;
                }
               
            }
            catch (Exception e)
            {
                ProcessException(e);
            }
            log = UnCacheLog();
        }

        /// <summary>
        /// Forwards to the shared engine, which could be an EngineUnavailable placeholder.
        /// </summary>
        public void Dispose()
        {
            _engine.Dispose();
        }

        /// <summary>
        /// Returning null leaves the assembly unresolved, so the load fails as it would without the
        /// handler.
        /// </summary>
        private static Assembly FindAssemblies(object sender, ResolveEventArgs args)
        {
            AssemblyName asmname = new AssemblyName(args.Name);
            string asmFullName = asmname.FullName;
            Log(ELogSeverity.Debug1, string.Format("ServerBase.FindAssemblies({0})", asmFullName));
            return null;
        }
    }
}
