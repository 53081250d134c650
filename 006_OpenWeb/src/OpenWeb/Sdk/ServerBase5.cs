/*
 * Hosts one engine behind .NET remoting and passes Initialise, DoTimeStep and Finish calls on to
 * it, turning failures into return codes and a stored exception. All state is static, so every
 * instance that remoting serves shares one engine, one logger cache, one output array and one last
 * exception. MakeAndRunLocalIEngine creates the engine, then either runs a console test sequence
 * (when the first argument is TEST_SERVER) or configures remoting and blocks in Run. A client
 * calls Initialise, then DoTimeStep repeatedly, then Finish. Any failure goes through Catch, which
 * records the exception, disposes the engine and sets it to null, so every later call fails with
 * "Engine uncallable" and Exception() reports the cause.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;

namespace OpenWeb.Sdk
{
    public class ServerBase5 : MarshalByRefObject, IEngineProxy5
    {
        #region Non Remote

        /// <summary>
        /// With no logger, every message goes to the console; with a logger, every message is
        /// cached and errors are also echoed to the console.
        /// </summary>
        protected static void Log(ELogSeverity severity, string message)
        {
            if (_logger == null)
            {
                Console.WriteLine(Logger.LogLine(severity, -1, "", message));
                return;
            }
            if (severity == ELogSeverity.Error)
            {
                Console.WriteLine(Logger.LogLine(severity, -1, "", message));
            }

            _logger.Log(severity, message);
        }

        private static string UnCacheLog()
        {
            if (_logger == null)
            {
                return "";
            }

            // Returns the cached text and clears the cache, so each reply's log carries only new
            // entries; the last two characters are dropped, and text of two characters or fewer is
            // returned unchanged.
            string result = _logger.ToString();
            _logger.Clear();
            if (result.Length > 2)
            {
                result = result.Substring(0, result.Length - 2);
            }

            return result;
        }

        public static void MakeAndRunLocalIEngine(Type engineType, string[] args)
        {
            try
            {
                // The handler only logs the requested name and returns null, which leaves
                // resolution to the runtime.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(FindAssemblies);

                object engine = Activator.CreateInstance(engineType);
                if (engine == null)
                {
                    throw new ExceptionSdk("Cannot create instance of engineType, EngineType: " + engineType);
                }
                // The as-cast leaves _engine null if the created type does not implement IEngine5.
                _engine = engine as IEngine5;

                // Test mode returns after its own sequence and never configures remoting.
                if (JustTestingServer(engineType, args))
                {
                    return;
                }

                Run(engineType, args);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                Console.WriteLine(e.Message);
                Console.WriteLine(e.TargetSite);
                for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
                {
                    Console.WriteLine(inner.ToString());
                    Console.WriteLine(inner.Message);
                    Console.WriteLine(inner.TargetSite);
                }
                // After the whole inner chain is printed to the console, the failure is thrown
                // again, wrapped in an ExceptionSdk.
                throw new ExceptionSdk("ServerBase3", e);
            }
        }

        protected static void Run(Type engineType, string[] args)
        {
            string engineTypeName = engineType.Assembly.FullName;

            Console.WriteLine(string.Format("\r\n===== {0} =====\r\n", engineTypeName));

            // args[0] is the remoting config path and args[1] the log severity; the rest are
            // optional, and bool.Parse throws on any text other than true or false.
            if (args.Length < 2)
            {
                throw new Exception("Initialised with wrong arguments\r\n\tFirst two args mandatory others optional\r\n\tExpected \"configFile LogSeverity ensureSecurity consoleRun assertServer assertEngine\"");
            }

            string remotingConfigPathname = args[0];

            // Defaults are ensureSecurity false, consoleRun true and assertEngine false.
            bool ensureSecurity = (args.Length <= 2 ? false : bool.Parse(args[2]));
            bool consoleRun = (args.Length <= 3 ? true : bool.Parse(args[3]));
            bool assertEngine = (args.Length <= 4 ? false : bool.Parse(args[4]));

            // The logger exists only from this point on, so in test mode Log writes straight to
            // the console.
            _logger = new LoggerCache();
            _logger.Severity = args[1];
            _logger.ProcessName = "Server";
            // The engine and the server share this cache, so engine messages appear in the log
            // strings returned to clients.
            _engine.Logger = _logger;

            Log(ELogSeverity.Status, string.Format("Remoting Config Pathname: \"{0}\"", remotingConfigPathname));
            Log(ELogSeverity.Status, string.Format("Remoting Ensure Security: \"{0}\"", ensureSecurity));
            Log(ELogSeverity.Status, string.Format("Console Run: \"{0}\"", consoleRun));
            Log(ELogSeverity.Status, string.Format("logSeverity: \"{0}\"", _logger == null ? "" : _logger.Severity));

            Log(ELogSeverity.Progress, "Configuring server");
            // Channels and registrations come from the config file; requests can be served only
            // after this call.
            RemotingConfiguration.Configure(remotingConfigPathname, ensureSecurity);
            Log(ELogSeverity.Status, "Configured server");

            Log(ELogSeverity.Debug2, UtilitiesRemote.InfoCurrentProcess());
            Log(ELogSeverity.Debug2, UtilitiesRemote.InfoRemotingConfiguration());
            Log(ELogSeverity.Debug2, UtilitiesRemote.InfoRegisteredChannels());
            Log(ELogSeverity.Debug2, UtilitiesRemote.InfoConfiguredChannels());

            Log(ELogSeverity.Status, "Server awaiting requests");
            // Console mode stops at the first Enter; otherwise the process checks every 5 s until
            // _engine is null, which happens after a successful Finish or after any Catch.
            if (consoleRun)
            {
                Console.WriteLine("\r\nHit return to exit");
                Console.ReadLine();
            }
            else
            {
                while (_engine != null)
                {
                    Thread.Sleep(5000);
                }
                Console.WriteLine("Engine dead, shutting server down in 5s");
                Thread.Sleep(5000);
                Console.WriteLine("Server shutting down");
            }
        }

        private static bool JustTestingServer(Type engineType, string[] args)
        {
            // Needs at least two args, and args[1] must name an SDK config file that exists.
            bool isTestServer = args.Length > 1 && args[0] == "TEST_SERVER";

            if (!isTestServer)
            {
                return false;
            }
            FileInfo sdkConfigFilePath = new FileInfo(args[1]);
            if (!sdkConfigFilePath.Exists)
            {
                throw new ExceptionSdk(string.Format("TestServer: SDK Config file \"{0}\" dosnt exist", sdkConfigFilePath.FullName));
            }

            Console.WriteLine("Ping() = {0}", _engine.Ping());

            _arrayOut = Utilities.InitialiseLargeArray("DataOut", 1, _logger);
            double[] input = new double[1];

            // Uses one input value and one output value; the time Initialise returns becomes the
            // time of the first step.
            double timeHorizon = _engine.Initialise(sdkConfigFilePath.FullName, 1, 1, ref _arrayOut, false);
            Console.WriteLine("Initialise = {0}", timeHorizon);
            Console.Write("output[]:");
            foreach (double val in _arrayOut)
            {
                Console.WriteLine("{0},", val);
            }

            int stop = 3;
            // With stop = 3 there are two steps, n = 1 and n = 2, with input 1000 and then 2000;
            // each step passes the horizon returned by the call before it.
            for (int n = 1; n < stop; n++)
            {
                double thisTimeStep = timeHorizon;
                Console.WriteLine(" New Timestep");
                for (int i = 0; i < input.Length; i++)
                {
                    input[i] = 1000 * n;
                }
                Console.Write("input[]:");
                foreach (double val in input)
                {
                    Console.WriteLine("{0},", val);
                }
                timeHorizon = _engine.DoTimeStep(thisTimeStep, ref input, ref _arrayOut);
                Console.WriteLine(" proxy.DoTimeStep() = {0}", timeHorizon);
                Console.Write("output[]:");
                foreach (double val in _arrayOut)
                {
                    Console.WriteLine("{0},", val);
                }
            }
            // Calls the engine's Finish directly, so the server's Finish wrapper and its disposal
            // are not used here.
            Console.WriteLine(" proxy.Finish() = {0}", _engine.Finish());
            Console.WriteLine(" proxy.Exception() = {0}", _engine.Exception());

            Console.WriteLine("\r\nPress return to exit");
            Console.ReadLine();
            return true;

        }

        private static Dictionary<string, string> GetPropertiesFromSdkConfigFile(FileInfo sdkConfigFilePath)
        {
            Dictionary<string, string> properties = null;
            using (StreamReader sr = File.OpenText(sdkConfigFilePath.FullName))
            {
                List<string> stringList = null;
                List<int> intList = null;
                // The first line must give exactly the string Properties and one count, such as
                // Properties 2; after it, exactly that many lines must each give two strings and
                // no ints, and any later lines are not read.
                Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out stringList, out intList);
                if (stringList.Count != 1 || !stringList[0].Equals("Properties") || intList.Count != 1)
                {
                    throw new Exception("Invalid or missing \"Properties\" line");
                }

                int iCount = intList[0];
                properties = new Dictionary<string, string>(iCount);
                for (int i = 0; i < iCount; i++)
                {
                    Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out stringList, out intList);
                    if (stringList.Count != 2 || intList.Count > 0)
                    {
                        throw new Exception("Invalid Property \"Key\" \"Value\" line");
                    }
                    // A repeated key makes Dictionary.Add throw, and the caller's catch handles
                    // it.
                    properties.Add(stringList[0], stringList[1]);
                }
            }
            return properties;
        }

        #endregion Non Remote

        #region Remote

        /// <summary>
        /// Initialise and DoTimeStep pass callFinish true so the engine gets a chance to finish;
        /// Finish passes false because the engine's Finish has already been tried.
        /// </summary>
        private static void Catch(Exception e, bool callFinish)
        {
            ExceptionSdk.Log(e, _logger);

            // Wraps any non-SDK exception so GetExceptionSdk always has an ExceptionSdk to
            // serialise; the callers in this class always pass one, which is stored as it is.
            _lastExceptionSdk = ((e is ExceptionSdk) ? ((ExceptionSdk)e) : new ExceptionSdk("Non ExceptionSdk exception", e));

            if (callFinish)
            {
                try
                {
                    Log(ELogSeverity.Progress, "engine.Finish();");
                    int finishValue = _engine.Finish();
                    Log(ELogSeverity.Status, "engine.Finish() = " + finishValue);
                }
                catch (Exception eFinish)
                {
                    Log(ELogSeverity.Error, "engine.Finish() thow: " + eFinish.Message);
                }
            }

            // The engine is disposed and set to null whether or not Finish worked, so after any
            // failure it is gone.
            if (_engine != null)
            {
                _engine.Dispose();
            }
            _engine = null;

            Log(ELogSeverity.Status, "Uncached log ...");
            // UnCacheLog empties the cache and its text is logged straight back as one entry, so
            // the failing call's log stays cached, since that call returns an empty log string.
            Log(ELogSeverity.Status, UnCacheLog());
        }

        public int Ping()
        {
            Log(ELogSeverity.Status, UtilitiesRemote.Ping());
            return _engine.Ping();
        }

        public double Initialise(string sdkConfigFileContents, int arraySizeIn, int arraySizeOut, ref double[] dataOut, out string log)
        {
            double retVal;
            FileInfo sdkConfigFilePath = null;
            try
            {
                Log(ELogSeverity.Progress, @"Engine.Initialise(""SDK Config Data"", times[]);");

                if (_engine == null)
                {
                    throw new ExceptionSdk("Engine uncallable");
                }

                // The engine takes a file path, so the contents received remotely are written to a
                // new temp file, which the finally block deletes.
                sdkConfigFilePath = new FileInfo(Path.GetTempFileName());
                Log(ELogSeverity.Progress, "Writing \"SDK Config Data\" to tmp file: " + sdkConfigFilePath.FullName);
                using (StreamWriter sw = File.CreateText(sdkConfigFilePath.FullName))
                {
                    sw.Write(sdkConfigFileContents);
                }

                Dictionary<string, string> properties = GetPropertiesFromSdkConfigFile(sdkConfigFilePath);

                // This optional property changes the process name used in log lines.
                if (properties.ContainsKey("OpenWEB_SDK.Arg.LogShortNameServer") && _logger != null)
                {
                    _logger.ProcessName = properties["OpenWEB_SDK.Arg.LogShortNameServer"];
                }

                // Output buffer of arraySizeOut values, kept in the static field so DoTimeStep
                // reuses it.
                _arrayOut = Utilities.InitialiseLargeArray("DataOut", arraySizeOut, _logger);

                bool envSet = false;
                foreach (KeyValuePair<string, string> nvp in properties)
                {
                    if (nvp.Key.Contains(".ArgEnv."))
                    {
                        // 8 is the length of ".ArgEnv.", so a key OpenWEB_SDK.ArgEnv.PATH sets
                        // PATH; variables are set before the engine's Initialise so the engine
                        // sees them.
                        string varName  = nvp.Key.Substring(nvp.Key.IndexOf(".ArgEnv.") + 8);
                        Log(ELogSeverity.Progress, string.Format("Setting enviromental variable \"{0}\" = \"{1}\"", varName, nvp.Value));
                        Environment.SetEnvironmentVariable(varName, nvp.Value);
                        envSet = true;
                    }
                }
                if (envSet)
                {
                    Log(ELogSeverity.Status, UtilitiesRemote.InfoCurrentProcess());
                }

                // A missing key means false; a value other than true or false throws and makes
                // Initialise fail.
                bool debugAttach = properties.ContainsKey("OpenWEB_SDK.ArgBool.DebugAttachEngineInitialise") ? bool.Parse(properties["OpenWEB_SDK.ArgBool.DebugAttachEngineInitialise"]) : false;
                Log(ELogSeverity.Progress, string.Format("?? = Initialise(\"{0}\", ref dataOut[], {1});", sdkConfigFilePath, debugAttach));
                retVal = _engine.Initialise(sdkConfigFilePath.FullName, arraySizeIn, arraySizeOut, ref _arrayOut, debugAttach);
                // A negative time horizon is treated as a failure.
                if (retVal < 0.0)
                {
                    throw new ExceptionSdk("_engine.Initialise(...) return value < 0");
                }
                Log(ELogSeverity.Status, string.Format("{0} = Engine.Initialise(...);", retVal.ToString()));

                if (_logger != null && _logger.IsActive(ELogSeverity.Debug1))
                {
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("out[]", _arrayOut, ",12:g8", 10));
                }
                Log(ELogSeverity.Status, "Initialised");
            }
            catch (Exception e)
            {
                Catch(new ExceptionSdk("ServerBase.Initialise(...)", e), true);
                log = "";
				return -1.0;
            }
            finally
            {
                if (sdkConfigFilePath != null && sdkConfigFilePath.Exists)
                {
                    Log(ELogSeverity.Progress, "Deleting tmp file: " + sdkConfigFilePath.FullName);
                    sdkConfigFilePath.Delete();
                }
                // Runs on success and on failure alike, so the caller always gets _arrayOut back;
                // after an early failure that is the buffer from an earlier call, or null.
                dataOut = _arrayOut;
            }
            // Reached only on success; failures return -1.0 with an empty log.
            log = UnCacheLog();
            return retVal;
        }

        public double DoTimeStep(double timeIn, ref double[] dataIn, ref double[] dataOut, out string log)
        {
            double retVal = -1.0;
            try
            {
                Log(ELogSeverity.Progress, string.Format("?? = DoTimeStep({0}, ref in[], ref out[]);", timeIn.ToString()));

                if (_engine == null)
                {
                    throw new ExceptionSdk("Engine uncallable");
                }

                // The input is logged only when it is not empty and Debug1 is active.
                if (dataIn.Length > 0 && _logger != null && _logger.IsActive(ELogSeverity.Debug1))
                {
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("in[]", dataIn, ",12:g8", 10));
                }

                // The engine fills the shared _arrayOut in place or replaces it through ref; the
                // finally block hands it back as dataOut.
                retVal = _engine.DoTimeStep(timeIn, ref dataIn, ref _arrayOut);
                if (retVal < 0.0)
                {
                    throw new ExceptionSdk("_engine.DoTimeStep(...) return value < 0");
                }

                Log(ELogSeverity.Status, string.Format("{0} = DoTimeStep(...);", retVal.ToString()));
                if (_logger != null && _logger.IsActive(ELogSeverity.Debug1))
                {
                    Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("out[]", _arrayOut, ",12:g8", 10));
                }
            }
            catch (Exception e)
            {
                Catch(new ExceptionSdk("ServerBase.DoTimeStep(...)", e), true);
                log = "";
                return -1.0;
            }
            finally
            {
                dataOut = _arrayOut;
            }
            log = UnCacheLog();
            return retVal;
        }

        public int Finish(out string log)
        {
            try
            {
                Log(ELogSeverity.Progress, "Finish();");
                if (_engine == null)
                {
                    throw new ExceptionSdk("Engine uncallable");
                }
                // Any non-zero result from the engine's Finish counts as a failure.
                if (_engine.Finish() != 0)
                {
                    throw new ExceptionSdk("_engine.Finish() return value != 0");
                }

                _engine.Dispose();
                // Setting the engine to null also ends Run's checking loop, so the server stops
                // about 5 to 10 s later.
                _engine = null;

                Log(ELogSeverity.Status, "Finished");
            }
            catch (Exception e)
            {
                // callFinish is false because the engine's Finish has already been called.
                Catch(new ExceptionSdk("ServerBase.Finish(...)", e), false);
                log = "";
                return -1;
            }
            log = UnCacheLog();
            return 0;
        }

        /// <summary>
        /// Serialises last exception
        /// </summary>
        /// <returns>ExceptionSdk.Serialise(ExceptionSdk)</returns>
        public string Exception()
        {
            return ExceptionSdk.Serialise(GetExceptionSdk());
        }

        private ExceptionSdk GetExceptionSdk()
        {
            // Once a failure is recorded, every later call returns it; nothing shown clears it.
            if (_lastExceptionSdk != null)
            {
                return _lastExceptionSdk;
            }

            if (_engine != null)
            {
                try //the string is a serialised ExceptionSdk
                {
                    // With no server-side failure, the engine's own report is tried first as a
                    // serialised ExceptionSdk and then as a plain message; each try calls the
                    // engine's Exception again.
                    return ExceptionSdk.DeSerialise(_engine.Exception());
                }
                catch (Exception) { }

                try //the string is a plain old string
                {
                    return new ExceptionSdk(_engine.Exception());
                }
                catch (Exception) { }
            }

            // Reached when no failure is stored and the engine is gone, or when both tries threw.
            return new ExceptionSdk("No retievable server/engine exception");
        }

        /// <summary>
        /// Does nothing; Finish and Catch dispose the engine instead.
        /// </summary>
        public void Dispose()
        { }

        #endregion Remote

        private static Assembly FindAssemblies(object sender, ResolveEventArgs args)
        {
            string an = new AssemblyName(args.Name).FullName;
            Log(ELogSeverity.Debug1, string.Format("ServerBase.FindAssemblies({0})", an));
            return null;
        }

        /// <summary>
        /// Static, so all instances and the test sequence share it.
        /// </summary>
        protected static IEngine5 _engine = null;

        protected static LoggerCache _logger = null;

        protected static ExceptionSdk _lastExceptionSdk = null;

        /// <summary>
        /// Output buffer passed by ref to the engine and returned to callers as dataOut.
        /// </summary>
        private static double[] _arrayOut;
    }
}
