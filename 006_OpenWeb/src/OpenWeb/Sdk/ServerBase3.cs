/*
 * Hosts an IEngine3 engine as a .NET Remoting server, with its own static state separate from
 * ServerBase. MakeAndRunLocalIEngine creates the engine and either runs a console self-test
 * (TEST_SERVER) or configures remoting and waits. Remote Initialise, DoTimeStep and Finish calls
 * forward to the engine, and a negative or failing result turns into an ExceptionSdk. Catch stores
 * that exception, can call Finish, then disposes and nulls the engine. After that, later calls
 * fail with "Engine uncallable", the non-console wait loop ends, and Exception() reports the
 * stored error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Standalone rather than derived from ServerBase, so its static engine, logger and stored
    /// exception are independent of that class's fields.
    /// </summary>
    public class ServerBase3 : MarshalByRefObject, IEngineProxy3
    {
        /// <summary>
        /// Becomes null after Catch, and the unattended Run loop watches for that to shut the
        /// server down.
        /// </summary>
        protected static IEngine3 _engine;
        protected static LoggerCache _logger;
        /// <summary>
        /// The error that Exception() reports first; only Catch sets it.
        /// </summary>
        protected static ExceptionSdk _lastExceptionSdk;

        /// <summary>
        /// Error entries go to the console as well as the cache, so failures stay visible even
        /// though remote callers get an empty log on the failure path.
        /// </summary>
        protected static void Log(ELogSeverity severity, string message)
        {
            if (_logger == null)
            {
                Console.WriteLine(Logger.LogLine(severity, -1, "", message));
                return;
            }
            if (severity == ELogSeverity.Error)
                Console.WriteLine(Logger.LogLine(severity, -1, "", message));

            _logger.Log(severity, message);
        }

        /// <summary>
        /// Empties the cache and drops its final two characters; a cache of two characters or fewer
        /// is returned as is.
        /// </summary>
        private static string UnCacheLog()
        {
            if (_logger == null)
                return "";
            string log = _logger.ToString();
            _logger.Clear();
            return (log.Length > 2) ? log.Substring(0, log.Length - 2) : log;
        }

        /// <summary>
        /// The engine is created first because both the self-test and Run use the static _engine.
        /// </summary>
        public static void MakeAndRunLocalIEngine(Type engineType, string[] args)
        {
            try
            {
                // The handler only logs unresolved assembly names and returns null.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(FindAssemblies);
                Object temp = Activator.CreateInstance(engineType);
                if (temp == null)
                    throw new ExceptionSdk("Cannot create instance of engineType, EngineType: " + engineType);
                // 'as' gives null if the type does not implement IEngine3.
                _engine = temp as IEngine3;

                if (!JustTestingServer(engineType, args))
                    Run(engineType, args);
            }
            catch (Exception e)
            {
                // The whole inner-exception chain is printed, then the error is rethrown wrapped,
                // so startup failures propagate out of this method.
                Console.WriteLine(e.ToString());
                Console.WriteLine(e.Message);
                Console.WriteLine(e.TargetSite);
                Exception current = e.InnerException;
                while (current != null)
                {
                    Console.WriteLine( current.ToString());
                    Console.WriteLine(current.Message);
                    Console.WriteLine(current.TargetSite);
                    current = current.InnerException;
                }

                throw new ExceptionSdk("ServerBase3", e);
            }
        }

        protected static void Run(Type engineType, string[] args)
        {
            string lineEngineTypeAssemblyName = engineType.Assembly.FullName;
            Console.WriteLine(string.Format("\r\n===== {0} =====\r\n", lineEngineTypeAssemblyName));

            if (args.Length < 2)
                throw new Exception("Initialised with wrong arguments" + "\r\n\tFirst two args mandatory others optional" +
                    "\r\n\tExpected \"configFilePath LogSeverity ensureSecurity consoleRun assertServer assertEngine\"");
            string remotingConfigPathname = args[0];
            // Missing optional arguments default to false for security and true for consoleRun;
            // for example, {"remoting.config", "Status"} runs on the console without security.
            bool ensureSecurity = (args.Length > 2) ? Boolean.Parse(args[2]) : false;

            bool consoleRun = (args.Length > 3) ? Boolean.Parse(args[3]) : true;

            if (args.Length > 4)
                Boolean.Parse(args[4]);

            // The logger is created here, after the engine exists, and shared with it so the
            // engine's entries come back in each call's log.
            _logger = new LoggerCache();
            _logger.Severity = args[1];
            _logger.ProcessName = "Server";
            _engine.Logger = _logger;

            Log(ELogSeverity.Status, string.Format("Remoting Config Pathname: \"{0}\"", remotingConfigPathname));
            Log(ELogSeverity.Status, string.Format("Remoting Ensure Security: \"{0}\"", ensureSecurity));
            Log(ELogSeverity.Status, string.Format("Console Run: \"{0}\"", consoleRun));
            Log(ELogSeverity.Status, string.Format("logSeverity: \"{0}\"", (_logger == null) ? "" : _logger.Severity));

            Log(ELogSeverity.Progress, "Configuring server");
            RemotingConfiguration.Configure(remotingConfigPathname, ensureSecurity);
            Log(ELogSeverity.Status, "Configured server");

            Log(ELogSeverity.Debug2, UtilitiesRemote.InfoCurrentProcess());
            Log(ELogSeverity.Status, UtilitiesRemote.InfoRemotingConfiguration());
            Log(ELogSeverity.Status, UtilitiesRemote.InfoRegisteredChannels());
            Log(ELogSeverity.Status, UtilitiesRemote.InfoConfiguredChannels());
            Log(ELogSeverity.Status, "Server awaiting requests");

            if (consoleRun)
            {
                Console.WriteLine("\r\nHit return to exit");
                Console.ReadLine();
            }
            else
            {
                // Polls every five seconds until Catch disposes and nulls the engine, then waits
                // five more seconds before Run returns.
                while (_engine != null)
                {
                    System.Threading.Thread.Sleep(5000);
                }
                Console.WriteLine("Engine dead, shutting server down in 5s");
                System.Threading.Thread.Sleep(5000);
                Console.WriteLine("Server shutting down" );
            }
        }

        /// <summary>
        /// Returns false unless args[0] is "TEST_SERVER". In that case args[1] must name an
        /// existing SDK config file, and the engine is driven directly on the console: Ping,
        /// Initialise, two time steps, Finish and Exception. The engine's Logger is not assigned on
        /// this path.
        /// </summary>
        private static bool JustTestingServer(Type engineType, string[] args)
        {
            bool justTest = (args.Length > 1) && (args[0] == "TEST_SERVER");
            if (!justTest)
                return false;
            FileInfo FI = new FileInfo(args[1]);
            if (!FI.Exists)
                throw new ExceptionSdk(string.Format("TestServer: SDK Config file \"{0}\" dosnt exist", FI.FullName));
            Console.WriteLine("Ping() = {0}", _engine.Ping());
            double[] times;
            double[] output;
            // The file path is passed straight to the engine, and the last argument is false.
            double rv = _engine.Initialise(FI.FullName, out times, out output, false);
            Console.WriteLine("Initialise = {0}", rv);
            Console.Write("times[]:");
            foreach (double t in times)
            {
                Console.WriteLine("{0},", t);
            }
            Console.Write("output[]:");
            foreach (double o in output)
            {
                Console.WriteLine("{0},", o);
            }

            // One input per requested time: the input array has the same length as the times array
            // from Initialise.
            double[] input = new double[times.Length];
            // Two steps run, with i at 1 and 2, so every input is 1000 in the first step and 2000
            // in the second.
            for (int i = 1; i < 3; i++)
            {
                // Each step starts at the time returned by the previous call.
                double time = rv;
                Console.WriteLine(" New Timestep");
                for (int j = 0; j < input.Length; j++)
                    input[j] = 1000 * i;
                Console.Write("input[]:");
                foreach (double ip in input)
                {
                    Console.WriteLine("{0},", ip);
                }
                rv = _engine.DoTimeStep(time, input, out times, out output);
                Console.WriteLine(" proxy.DoTimeStep() = {0}", rv);
                Console.Write("times[]:");
                foreach (double t in times)
                {
                    Console.WriteLine("{0},", t);
                }
                Console.Write("output[]:");
                foreach (double o in output)
                {
                    Console.WriteLine("{0},", o);
                }
            }
            Console.WriteLine(" proxy.Finish() = {0}", _engine.Finish());
            Console.WriteLine(" proxy.Exception() = {0}", _engine.Exception());
            Console.WriteLine("\r\nPress return to exit");
            Console.ReadLine();
            return true;
        }

        /// <summary>
        /// The first line must give exactly the string "Properties" and a single count N, and each
        /// of the next N lines must give exactly two strings and no numbers. Any other shape
        /// throws.
        /// </summary>
        private static Dictionary<string, string> GetPropertiesFromSdkConfigFile(FileInfo sdkConfigFilePath)
        {
            Dictionary<string, string> MKP = null;
            using (StreamReader sdkConfigReader = File.OpenText(sdkConfigFilePath.FullName))
            {
                List<string> strings;
                List<int> ints;
                Utilities.ExtractFreeFormatStringsThenInts(sdkConfigReader.ReadLine(), out strings, out ints);
                if (strings.Count != 1 || !strings[0].Equals("Properties") || ints.Count != 1)
                    throw new Exception("Invalid or missing \"Properties\" line");
                int count = ints[0];
                // The count sizes the dictionary, and exactly that many lines are read.
                MKP = new Dictionary<string, string>(count);
                for (int i = 0; i < count; i++)
                {
                    Utilities.ExtractFreeFormatStringsThenInts(sdkConfigReader.ReadLine(), out strings, out ints);
                    if ((strings.Count != 2) || (ints.Count != 0))
                        throw new Exception("Invalid Property \"Key\" \"Value\" line");
                    // Add throws on a repeated key, so duplicate properties fail the parse.
                    MKP.Add(strings[0], strings[1]);
                }
            }
            return MKP;
        }

        /// <summary>
        /// Records a failure. A non-ExceptionSdk error is wrapped before it is stored. With
        /// callFinish set, Finish is tried once and any exception from it is only logged. The
        /// engine is then always disposed and nulled, so every later remote call fails until the
        /// process restarts.
        /// </summary>
        private static void Catch(Exception e, bool callFinish)
        {
            ExceptionSdk.Log(e, _logger);
            _lastExceptionSdk = (e is ExceptionSdk) ? (ExceptionSdk)e : new ExceptionSdk("Non ExceptionSdk exception", e);
            if (callFinish)
            {
                try
                {
                    Log(ELogSeverity.Progress, "engine.Finish();");
                    int rv = _engine.Finish();
                    Log(ELogSeverity.Status, "engine.Finish() = " + rv.ToString());
                }
                catch (Exception e1)
                {
                    Log(ELogSeverity.Error, "engine.Finish() thow: " + e1.Message);
                }
            }
            if (_engine != null)
                _engine.Dispose();
            _engine = null;

            // The cached text is taken out and logged again as one Status entry, so it stays in
            // the cache and comes back in the next UnCacheLog. The failing call itself returns an
            // empty log.
            Log(ELogSeverity.Status, "Uncached log ...");
            Log(ELogSeverity.Status, UnCacheLog());
        }

        #region IEngineProxy Members

        public int Ping()
        {
            Log(ELogSeverity.Status, UtilitiesRemote.Ping());
            return _engine.Ping();
        }

        /// <summary>
        /// Writes the config text to a temp file, reads its properties and sets environment
        /// variables from them, then initialises the engine with the file path. It returns the
        /// engine's time, or -1 with empty arrays and an empty log on failure.
        /// </summary>
        public double Initialise(string sdkConfigFileContents, out double[] dataInNextNeededTimes, out double[] dataOut, out string log)
        {
            double returnValue;
            FileInfo sdkConfigFilePath = null;
            try
            {
                Log(ELogSeverity.Progress, "Engine.Initialise(\"SDK Config Data\", times[]);");

                if (_engine == null)
                    throw new ExceptionSdk("Engine uncallable");

                // A new temp file is used on every call, and the finally block deletes it whether
                // or not initialisation succeeds.
                sdkConfigFilePath = new FileInfo(System.IO.Path.GetTempFileName());
                Log(ELogSeverity.Progress, "Writing \"SDK Config Data\" to tmp file: " + sdkConfigFilePath.FullName);
                using (StreamWriter configFile = File.CreateText(sdkConfigFilePath.FullName))
                {
                    configFile.Write(sdkConfigFileContents);
                }

                Dictionary<string, string> properties = GetPropertiesFromSdkConfigFile(sdkConfigFilePath);
                if ((properties.ContainsKey("OpenWEB_SDK.Arg.LogShortNameServer")) && (_logger != null))
                    _logger.ProcessName = properties["OpenWEB_SDK.Arg.LogShortNameServer"];

                // A key such as "Model.ArgEnv.HOME" sets the variable HOME to the property's
                // value, and this happens before the engine's Initialise runs.
                bool somethingSet = false;
                foreach (KeyValuePair<string, string> item in properties)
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

                // Only "true" or "false" is accepted; any other text throws and fails
                // initialisation.
                bool debugAttachEngineInitialise = (properties.ContainsKey("OpenWEB_SDK.ArgBool.DebugAttachEngineInitialise")) 
                    ? Boolean.Parse(properties["OpenWEB_SDK.ArgBool.DebugAttachEngineInitialise"])
                    : false;
                Log(ELogSeverity.Progress, string.Format("?? = Initialise(\"{0}\", out times[], out dataOut[], {1});",
                    sdkConfigFilePath.ToString(), debugAttachEngineInitialise));
                returnValue = _engine.Initialise(sdkConfigFilePath.FullName, out dataInNextNeededTimes, out dataOut, debugAttachEngineInitialise);
                // A negative engine result counts as failure, even though the engine did not
                // throw.
                if (returnValue < 0)
                    throw new ExceptionSdk("_engine.Initialise(...) return value < 0");
                Log(ELogSeverity.Status, string.Format("{0} = Engine.Initialise(...);", returnValue.ToString()));

                if (_logger != null && _logger.IsActive(ELogSeverity.Debug1))
                {
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("times[]", dataInNextNeededTimes, ",12:g8", 10));
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("out[]", dataOut, ",12:g8", 10));
                }

                Log(ELogSeverity.Status, "Initialised");
            }
            catch (Exception e)
            {
                // Finish is attempted and the engine is discarded, so a failed Initialise cannot
                // be retried without restarting the server.
                Catch(new ExceptionSdk("ServerBase.Initialise(...)", e), true);
                dataInNextNeededTimes = new double[0];
                dataOut = new double[0];
                log = "";
                return -1;
            }
            finally
            {
                // This runs after a catch too, so the deletion message lands in the cache after
                // Catch has re-logged it.
                if ((sdkConfigFilePath != null) && (sdkConfigFilePath.Exists))
                {
                    Log(ELogSeverity.Progress, "Deleting tmp file: " + sdkConfigFilePath.FullName);
                    sdkConfigFilePath.Delete();
                }
            }
            log = UnCacheLog();
            return returnValue;
        }

        public double DoTimeStep(double timeIn, double[] dataIn, out double[] dataInNextNeededTimes, out double[] dataOut, out string log)
        {
            double returnValue = -1;
            try
            {
                Log(ELogSeverity.Progress, string.Format("?? = DoTimeStep({0},in[],times[],out[]);", timeIn.ToString()));
                if (_engine == null)
                    throw new ExceptionSdk("Engine uncallable");

                if (_logger != null && _logger.IsActive(ELogSeverity.Debug1))
                {
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("in[]", dataIn, ",12:g8", 10));
                }
                returnValue = _engine.DoTimeStep(timeIn, dataIn, out dataInNextNeededTimes, out dataOut);
                // A negative time from the engine is turned into an exception, which sends the
                // call down the same path as a thrown error.
                if (returnValue < 0)
                    throw new ExceptionSdk("_engine.DoTimeStep(...) return value < 0");
                Log(ELogSeverity.Status, string.Format("{0} = DoTimeStep({1},in[],times[],out[]);", returnValue.ToString(), timeIn.ToString()));

                if (_logger != null && _logger.IsActive(ELogSeverity.Debug1))
                {
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("times[]", dataInNextNeededTimes, ",12:g8", 10));
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("out[]", dataOut, ",12:g8", 10));
                }
            }
            catch (Exception e)
            {
                // As with Initialise, a failed step calls Finish, discards the engine and returns
                // -1 with empty arrays.
                Catch(new ExceptionSdk("ServerBase.DoTimeStep(...)", e), true);
                dataInNextNeededTimes = new double[0];
                dataOut = new double[0];
                log = "";
                return -1;
            }

            log = UnCacheLog();
            return returnValue;
        }

        public int Finish(out string log)
        {
            try
            {
                Log(ELogSeverity.Progress, "Finish();");
                if (_engine == null)
                    throw new ExceptionSdk("Engine uncallable");

                // Only 0 counts as success; any other result is treated as an error.
                if (_engine.Finish() != 0)
                    throw new ExceptionSdk("_engine.Finish() return value != 0");
                Log(ELogSeverity.Status, "Finished");
            }
            catch (Exception e)
            {
                // callFinish is false so that Finish is not called on the engine a second time;
                // the engine is still disposed.
                Catch(new ExceptionSdk("ServerBase.Finish(...)", e), false);
                log = "";
                return -1;
            }

            log = UnCacheLog();
            return 0;
        }


        /// <summary>
        /// Serialises whichever exception GetExceptionSdk picks, so callers always get a string,
        /// even when nothing has failed.
        /// </summary>
        public string Exception()
        {
            return ExceptionSdk.Serialise(GetExceptionSdk());
        }

        /// <summary>
        /// Picks in order: the server's stored exception, then the engine's Exception() text read
        /// as a serialised ExceptionSdk, then that text wrapped in a new ExceptionSdk, then a fixed
        /// fallback. Catch nulls the engine whenever it stores an exception, so the engine branches
        /// run only when nothing has failed on the server side.
        /// </summary>
        private ExceptionSdk GetExceptionSdk()
        {
            if (_lastExceptionSdk != null)
                return _lastExceptionSdk;
            if (_engine != null)
            {
                try
                {
                    return ExceptionSdk.DeSerialise(_engine.Exception());
                }
                catch (Exception e) { e = null; };
                try
                {
                    return new ExceptionSdk(_engine.Exception());
                }
                catch (Exception e) { e = null; };
            }
            return new ExceptionSdk("No retievable server/engine exception");
        }
        
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes the engine without clearing the static reference, so the unattended Run loop
        /// keeps waiting.
        /// </summary>
        public void Dispose()
        {
            if (_engine != null)
                _engine.Dispose();
        }

        #endregion

        /// <summary>
        /// Returning null leaves the assembly unresolved; the handler only logs the requested name.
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
