/*
 * Serves one IEngine4 engine per process over .NET remoting. MakeAndRunLocalIEngine creates the
 * engine into the static _engine, then either runs the TEST_SERVER self-test or configures
 * remoting from a file and waits. The remote methods Initialise, DoTimeStep and Finish are meant
 * to be called in that order; they forward to that engine through the static arrays _arrayTimes
 * and _arrayOut and hand back the log cached since the last call. All state is static, so every
 * server object remoting creates shares it. When one of those three methods fails, it returns -1
 * with an empty log after Catch has recorded the exception for Exception() and disposed the
 * engine, so later calls fail too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Remote server of an IEngine4 engine, one engine per process. The engine fills arrays
    /// sized here from the SDK config file: one next-needed time per input exchange item and
    /// ArraySizeOut outputs.
    /// </summary>
    public class ServerBase4 : MarshalByRefObject, IEngineProxy4
    {
        #region Non Remote

        protected static void Log(ELogSeverity severity, string message)
        {
            // Errors reach the console even when a logger exists; other severities reach it only
            // while no logger has been made, as before Run or in the TEST_SERVER run.
            if (_logger == null || severity == ELogSeverity.Error)
            {
                Console.WriteLine(Logger.LogLine(severity, -1, "", message));
            }
            if (_logger != null)
            {
                _logger.Log(severity, message);
            }
        }

        private static string UnCacheLog()
        {
            if (_logger == null)
            {
                return "";
            }
            // Taking the text and clearing the cache together makes each successful call return
            // only the lines logged since the previous one.
            string result = _logger.ToString();
            _logger.Clear();
            // Drops the last two characters when there are more than two, e.g. a 10-character text
            // comes back as its first 8; a text of two characters or fewer is returned whole.
            return result.Length > 2 ? result.Substring(0, result.Length - 2) : result;
        }

        public static void MakeAndRunLocalIEngine(Type engineType, string[] args)
        {
            try
            {
                // FindAssemblies only logs and returns null, so an assembly the runtime cannot
                // find still fails to load.
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(FindAssemblies);

                // The as cast gives null for a type that does not implement IEngine4, which is
                // turned into an ExceptionSdk here rather than failing at first use.
                _engine = Activator.CreateInstance(engineType) as IEngine4;
                if (_engine == null)
                {
                    throw new ExceptionSdk("Cannot create an IEngine4 of engineType, EngineType: " + engineType);
                }

                if (JustTestingServer(engineType, args))
                {
                    return;
                }

                Run(engineType, args);
            }
            catch (Exception e)
            {
                // Writes the whole inner-exception chain to the console, outermost first, before
                // wrapping and rethrowing.
                for (Exception current = e; current != null; current = current.InnerException)
                {
                    Console.WriteLine(current.ToString());
                }
                throw new ExceptionSdk("ServerBase4", e);
            }
        }

        protected static void Run(Type engineType, string[] args)
        {
            Console.WriteLine(string.Format("\r\n===== {0} =====\r\n", engineType.Assembly.FullName));

            // The args are 0 remoting config path, 1 log severity, 2 ensureSecurity (default
            // false) and 3 consoleRun (default true), e.g. "server.config Debug" runs from the
            // console with ensureSecurity false. bool.Parse throws on text other than true or
            // false.
            if (args.Length < 2)
            {
                throw new Exception("Initialised with wrong arguments\r\n\tFirst two args mandatory others optional\r\n\tExpected \"configFile LogSeverity ensureSecurity consoleRun assertServer assertEngine\"");
            }

            string remotingConfigPathname = args[0];
            bool ensureSecurity = args.Length > 2 && bool.Parse(args[2]);
            // Three arguments still give true, because the test is Length <= 3.
            bool consoleRun = args.Length <= 3 || bool.Parse(args[3]);

            _logger = new LoggerCache();
            _logger.Severity = args[1];
            _logger.ProcessName = "Server";
            // The logger is created here, so the engine and every later Log call write into the
            // cache that UnCacheLog empties.
            _engine.Logger = _logger;

            Log(ELogSeverity.Status, string.Format("Remoting Config Pathname: \"{0}\"", remotingConfigPathname));
            Log(ELogSeverity.Status, string.Format("Console Run: \"{0}\"", consoleRun));

            Log(ELogSeverity.Progress, "Configuring server");
            // Registers the remoting setup from the file; from here on, remote calls arrive on
            // other threads while this one waits below.
            RemotingConfiguration.Configure(remotingConfigPathname, ensureSecurity);
            Log(ELogSeverity.Debug2, UtilitiesRemote.InfoRemotingConfiguration());
            Log(ELogSeverity.Debug2, UtilitiesRemote.InfoConfiguredChannels());

            Log(ELogSeverity.Status, "Server awaiting requests");
            if (consoleRun)
            {
                Console.WriteLine("\r\nHit return to exit");
                Console.ReadLine();
            }
            else
            {
                // Catch and a successful Finish set _engine to null, which ends this five-second
                // polling; the server then waits 5 s more before Run returns.
                while (_engine != null)
                {
                    Thread.Sleep(5000);
                }
                Console.WriteLine("Engine dead, shutting server down in 5s");
                Thread.Sleep(5000);
                Console.WriteLine("Server shutting down");
            }
        }

        private static void WriteArray(string name, double[] values)
        {
            Console.WriteLine("{0}[]: {1}", name, string.Join(", ", Array.ConvertAll(values, v => v.ToString())));
        }

        /// <summary>
        /// TEST_SERVER sdkConfigFile: runs the engine here, with no remoting, for two steps whose
        /// inputs are 1000 and 2000.
        /// </summary>
        private static bool JustTestingServer(Type engineType, string[] args)
        {
            // Runs before Run creates a logger, so Log writes to the console, the engine gets no
            // Logger and RuntimeData gets null.
            if (args.Length < 2 || args[0] != "TEST_SERVER")
            {
                return false;
            }
            FileInfo sdkConfigFilePath = new FileInfo(args[1]);
            if (!sdkConfigFilePath.Exists)
            {
                throw new ExceptionSdk(string.Format("TestServer: SDK Config file \"{0}\" dosnt exist", sdkConfigFilePath.FullName));
            }

            Console.WriteLine("Ping() = {0}", _engine.Ping());

            RuntimeData runtimeData = new RuntimeData(null);
            runtimeData.Initialise(sdkConfigFilePath.FullName);
            // Array sizes come from the SDK config; they are passed by ref, so the engine may
            // replace them and the fields then hold the arrays it returns.
            _arrayTimes = runtimeData.ArrayInTimes;
            _arrayOut = runtimeData.ArrayOut;
            double[] input = new double[runtimeData.ArraySizeIn];

            double time = _engine.Initialise(sdkConfigFilePath.FullName, ref _arrayTimes, ref _arrayOut, false);
            Console.WriteLine("Initialise = {0}", time);
            // A negative time from the engine means failure; its Exception() text explains it, and
            // the test stops without calling Finish.
            if (time < 0)
            {
                Console.WriteLine("Exception() = {0}", _engine.Exception());
                return true;
            }
            WriteArray("times", _arrayTimes);
            WriteArray("output", _arrayOut);

            // The time each step returns is fed in as the next step's timeIn, starting from
            // Initialise's result.
            for (int n = 1; n < 3; n++)
            {
                for (int i = 0; i < input.Length; i++)
                {
                    input[i] = 1000 * n;
                }
                WriteArray("input", input);
                time = _engine.DoTimeStep(time, ref input, ref _arrayTimes, ref _arrayOut);
                Console.WriteLine("DoTimeStep() = {0}", time);
                WriteArray("times", _arrayTimes);
                WriteArray("output", _arrayOut);
            }
            Console.WriteLine("Finish() = {0}", _engine.Finish());
            return true;
        }

        #endregion Non Remote

        #region Remote

        private static void Catch(Exception e, bool callFinish)
        {
            // Order matters: record, optionally Finish, then dispose and null the engine. After
            // that, every remote call reports "Engine uncallable" and the non-console Run loop
            // ends.
            ExceptionSdk.Log(e, _logger);

            // Kept for Exception(); any other exception type is wrapped, so the serialiser always
            // gets an ExceptionSdk.
            _lastExceptionSdk = (e is ExceptionSdk) ? (ExceptionSdk)e : new ExceptionSdk("Non ExceptionSdk exception", e);

            if (callFinish && _engine != null)
            {
                // A throwing Finish is only logged, so the engine is still disposed below.
                try
                {
                    Log(ELogSeverity.Status, "engine.Finish() = " + _engine.Finish());
                }
                catch (Exception eFinish)
                {
                    Log(ELogSeverity.Error, "engine.Finish() thow: " + eFinish.Message);
                }
            }

            if (_engine != null)
            {
                _engine.Dispose();
            }
            _engine = null;
        }

        /// <summary>
        /// The engine's own message, fetched before the engine is disposed.
        /// </summary>
        private static ExceptionSdk EngineFailed(string call)
        {
            return new ExceptionSdk(string.Format("_engine.{0}(...) return value < 0", call), new ExceptionSdk(_engine.Exception()));
        }

        public int Ping()
        {
            Log(ELogSeverity.Status, UtilitiesRemote.Ping());
            return _engine.Ping();
        }

        public double Initialise(string configFileContents, ref double[] dataInNextNeededTimes, ref double[] dataOut, out string log)
        {
            double retVal;
            FileInfo sdkConfigFilePath = null;
            try
            {
                if (_engine == null)
                {
                    throw new ExceptionSdk("Engine uncallable");
                }

                // The config arrives as text and goes to a temp file because RuntimeData and the
                // engine take a file path; the finally block deletes it whether or not Initialise
                // succeeds.
                sdkConfigFilePath = new FileInfo(Path.GetTempFileName());
                Log(ELogSeverity.Progress, "Writing \"SDK Config Data\" to tmp file: " + sdkConfigFilePath.FullName);
                File.WriteAllText(sdkConfigFilePath.FullName, configFileContents);

                RuntimeData runtimeData = new RuntimeData(_logger);
                runtimeData.Initialise(sdkConfigFilePath.FullName);
                Dictionary<string, string> properties = runtimeData.Properties;

                // This property renames the process in later log lines.
                if (properties.ContainsKey("OpenWEB_SDK.Arg.LogShortNameServer") && _logger != null)
                {
                    _logger.ProcessName = properties["OpenWEB_SDK.Arg.LogShortNameServer"];
                }

                foreach (KeyValuePair<string, string> nvp in properties)
                {
                    if (nvp.Key.Contains(".ArgEnv."))
                    {
                        // The name is the text after the first ".ArgEnv.", whose 8 characters are
                        // skipped: key "X.ArgEnv.PATH" sets PATH. The variables are set before the
                        // engine's Initialise, so the engine sees them.
                        string varName = nvp.Key.Substring(nvp.Key.IndexOf(".ArgEnv.") + 8);
                        Log(ELogSeverity.Progress, string.Format("Setting enviromental variable \"{0}\" = \"{1}\"", varName, nvp.Value));
                        Environment.SetEnvironmentVariable(varName, nvp.Value);
                    }
                }

                _arrayTimes = runtimeData.ArrayInTimes;
                _arrayOut = runtimeData.ArrayOut;

                // A value other than true or false makes bool.Parse throw, which fails Initialise
                // with -1.
                bool debugAttach = properties.ContainsKey("OpenWEB_SDK.ArgBool.DebugAttachEngineInitialise") && bool.Parse(properties["OpenWEB_SDK.ArgBool.DebugAttachEngineInitialise"]);
                retVal = _engine.Initialise(sdkConfigFilePath.FullName, ref _arrayTimes, ref _arrayOut, debugAttach);
                if (retVal < 0.0)
                {
                    throw EngineFailed("Initialise");
                }
                Log(ELogSeverity.Status, string.Format("{0} = Engine.Initialise(...);", retVal));
            }
            catch (Exception e)
            {
                // Finish is called even though Initialise failed. The cache is not cleared on
                // failure, so this call's lines come back in the next successful call's log.
                Catch(new ExceptionSdk("ServerBase4.Initialise(...)", e), true);
                log = "";
                return -1.0;
            }
            finally
            {
                if (sdkConfigFilePath != null && sdkConfigFilePath.Exists)
                {
                    sdkConfigFilePath.Delete();
                }
                // Runs on success and on failure, so the caller always gets the current arrays; if
                // failure came before they were set, these are whatever the last call left.
                dataInNextNeededTimes = _arrayTimes;
                dataOut = _arrayOut;
            }
            log = UnCacheLog();
            return retVal;
        }

        public double DoTimeStep(double timeIn, ref double[] dataIn, ref double[] dataInNextNeededTimes, ref double[] dataOut, out string log)
        {
            double retVal;
            try
            {
                if (_engine == null)
                {
                    throw new ExceptionSdk("Engine uncallable");
                }
                // The engine writes next-needed times and outputs into the shared arrays; dataIn
                // is passed by ref, so any array the engine swaps in goes back to the caller.
                retVal = _engine.DoTimeStep(timeIn, ref dataIn, ref _arrayTimes, ref _arrayOut);
                if (retVal < 0.0)
                {
                    throw EngineFailed("DoTimeStep");
                }
                Log(ELogSeverity.Status, string.Format("{0} = DoTimeStep({1});", retVal, timeIn));
            }
            catch (Exception e)
            {
                Catch(new ExceptionSdk("ServerBase4.DoTimeStep(...)", e), true);
                log = "";
                return -1.0;
            }
            finally
            {
                dataInNextNeededTimes = _arrayTimes;
                dataOut = _arrayOut;
            }
            log = UnCacheLog();
            return retVal;
        }

        /// <summary>
        /// A finished engine is disposed, which ends a server not run from the console.
        /// </summary>
        public int Finish(out string log)
        {
            try
            {
                if (_engine == null)
                {
                    throw new ExceptionSdk("Engine uncallable");
                }
                // Any non-zero result is failure; Catch is then told not to call Finish a second
                // time, but it still disposes the engine.
                if (_engine.Finish() != 0)
                {
                    throw new ExceptionSdk("_engine.Finish() return value != 0", new ExceptionSdk(_engine.Exception()));
                }
                _engine.Dispose();
                _engine = null;
                Log(ELogSeverity.Status, "Finished");
            }
            catch (Exception e)
            {
                Catch(new ExceptionSdk("ServerBase4.Finish(...)", e), false);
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
            // The order of preference is the server's last recorded exception, then the engine's
            // current message, then a fixed text. Only Catch sets _lastExceptionSdk and this class
            // never clears it, so an old failure is reported for the rest of the process.
            if (_lastExceptionSdk != null)
            {
                return _lastExceptionSdk;
            }
            if (_engine != null)
            {
                return new ExceptionSdk(_engine.Exception());
            }
            return new ExceptionSdk("No retievable server/engine exception");
        }

        /// <summary>
        /// Empty: the engine's lifetime is ended by Finish or Catch, not by disposing this proxy.
        /// </summary>
        public void Dispose()
        { }

        #endregion Remote

        private static Assembly FindAssemblies(object sender, ResolveEventArgs args)
        {
            Log(ELogSeverity.Debug1, string.Format("ServerBase4.FindAssemblies({0})", new AssemblyName(args.Name).FullName));
            return null;
        }

        /// <summary>
        /// These static fields are shared by every server object and every remoting thread;
        /// MakeAndRunLocalIEngine sets _engine, and Finish and Catch set it to null.
        /// </summary>
        protected static IEngine4 _engine = null;

        protected static LoggerCache _logger = null;

        protected static ExceptionSdk _lastExceptionSdk = null;

        /// <summary>
        /// Handed to the engine by ref on each call and assigned back to the caller's ref arrays.
        /// </summary>
        private static double[] _arrayTimes;

        private static double[] _arrayOut;
    }
}
