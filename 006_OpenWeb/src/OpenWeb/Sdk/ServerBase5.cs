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

        protected static void Log(ELogSeverity severity, string message)
        {
            if (ServerBase5._logger == null)
            {
                Console.WriteLine(Logger.LogLine(severity, -1, "", message));
                return;
            }
            if (severity == ELogSeverity.Error)
            {
                Console.WriteLine(Logger.LogLine(severity, -1, "", message));
            }

            ServerBase5._logger.Log(severity, message);
        }

        private static string UnCacheLog()
        {
            if (ServerBase5._logger == null)
            {
                return "";
            }

            string result = ServerBase5._logger.ToString();
            ServerBase5._logger.Clear();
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
                AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(FindAssemblies);

                object engine = Activator.CreateInstance(engineType);
                if (engine == null)
                {
                    throw new ExceptionSdk("Cannot create instance of engineType, EngineType: " + engineType);
                }
                ServerBase5._engine = engine as IEngine5;

                if (ServerBase5.JustTestingServer(engineType, args))
                {
                    return;
                }

                ServerBase5.Run(engineType, args);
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
                throw new ExceptionSdk("ServerBase3", e);
            }
        }

        protected static void Run(Type engineType, string[] args)
        {
            string engineTypeName = engineType.Assembly.FullName;

            Console.WriteLine(string.Format("\r\n===== {0} =====\r\n", engineTypeName));

            if (args.Length < 2)
            {
                throw new Exception("Initialised with wrong arguments\r\n\tFirst two args mandatory others optional\r\n\tExpected \"configFile LogSeverity ensureSecurity consoleRun assertServer assertEngine\"");
            }

            string remotingConfigPathname = args[0];

            bool ensureSecurity = (args.Length <= 2 ? false : bool.Parse(args[2]));
            bool consoleRun = (args.Length <= 3 ? true : bool.Parse(args[3]));
            bool assertEngine = (args.Length <= 4 ? false : bool.Parse(args[4]));

            ServerBase5._logger = new LoggerCache();
            ServerBase5._logger.Severity = args[1];
            ServerBase5._logger.ProcessName = "Server";
            ServerBase5._engine.Logger = ServerBase5._logger;

            ServerBase5.Log(ELogSeverity.Status, string.Format("Remoting Config Pathname: \"{0}\"", remotingConfigPathname));
            ServerBase5.Log(ELogSeverity.Status, string.Format("Remoting Ensure Security: \"{0}\"", ensureSecurity));
            ServerBase5.Log(ELogSeverity.Status, string.Format("Console Run: \"{0}\"", consoleRun));
            ServerBase5.Log(ELogSeverity.Status, string.Format("logSeverity: \"{0}\"", ServerBase5._logger == null ? "" : ServerBase5._logger.Severity));

            ServerBase5.Log(ELogSeverity.Progress, "Configuring server");
            RemotingConfiguration.Configure(remotingConfigPathname, ensureSecurity);
            ServerBase5.Log(ELogSeverity.Status, "Configured server");

            ServerBase5.Log(ELogSeverity.Debug2, UtilitiesRemote.InfoCurrentProcess());
            ServerBase5.Log(ELogSeverity.Debug2, UtilitiesRemote.InfoRemotingConfiguration());
            ServerBase5.Log(ELogSeverity.Debug2, UtilitiesRemote.InfoRegisteredChannels());
            ServerBase5.Log(ELogSeverity.Debug2, UtilitiesRemote.InfoConfiguredChannels());

            ServerBase5.Log(ELogSeverity.Status, "Server awaiting requests");
            if (consoleRun)
            {
                Console.WriteLine("\r\nHit return to exit");
                Console.ReadLine();
            }
            else
            {
                while (ServerBase5._engine != null)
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

            _arrayOut = Utilities.InitialiseLargeArray("DataOut", 1, ServerBase5._logger);
            double[] input = (double[])Array.CreateInstance(typeof(double), 1);

            double timeHorizon = _engine.Initialise(sdkConfigFilePath.FullName, 1, 1, ref _arrayOut, false);
            Console.WriteLine("Initialise = {0}", timeHorizon);
            Console.Write("output[]:");
            foreach (double val in _arrayOut)
            {
                double x = (double)val;
                Console.WriteLine("{0},", x);
            }

            int stop = 3;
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
                    double x = (double)val;
                    Console.WriteLine("{0},", x);
                }
                timeHorizon = _engine.DoTimeStep(thisTimeStep, ref input, ref _arrayOut);
                Console.WriteLine(" proxy.DoTimeStep() = {0}", timeHorizon);
                Console.Write("output[]:");
                foreach (double val in _arrayOut)
                {
                    double x = (double)val;
                    Console.WriteLine("{0},", x);
                }
            }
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
                    properties.Add(stringList[0], stringList[1]);
                }
            }
            return properties;
        }

        #endregion Non Remote

        #region Remote

        private static void Catch(Exception e, bool callFinish)
        {
            ExceptionSdk.Log(e, ServerBase5._logger);

            ServerBase5._lastExceptionSdk = ((e is ExceptionSdk) ? ((ExceptionSdk)e) : new ExceptionSdk("Non ExceptionSdk exception", e));

            if (callFinish)
            {
                try
                {
                    ServerBase5.Log(ELogSeverity.Progress, "engine.Finish();");
                    int finishValue = ServerBase5._engine.Finish();
                    ServerBase5.Log(ELogSeverity.Status, "engine.Finish() = " + finishValue);
                }
                catch (Exception eFinish)
                {
                    ServerBase5.Log(ELogSeverity.Error, "engine.Finish() thow: " + eFinish.Message);
                }
            }

            if (ServerBase5._engine != null)
            {
                ServerBase5._engine.Dispose();
            }
            ServerBase5._engine = null;

            ServerBase5.Log(ELogSeverity.Status, "Uncached log ...");
            ServerBase5.Log(ELogSeverity.Status, ServerBase5.UnCacheLog());
        }

        public int Ping()
        {
            ServerBase5.Log(ELogSeverity.Status, UtilitiesRemote.Ping());
            return ServerBase5._engine.Ping();
        }

        public double Initialise(string sdkConfigFileContents, int arraySizeIn, int arraySizeOut, ref double[] dataOut, out string log)
        {
            double retVal;
            FileInfo sdkConfigFilePath = null;
            try
            {
                ServerBase5.Log(ELogSeverity.Progress, @"Engine.Initialise(""SDK Config Data"", times[]);");

                if (ServerBase5._engine == null)
                {
                    throw new ExceptionSdk("Engine uncallable");
                }

                sdkConfigFilePath = new FileInfo(Path.GetTempFileName());
                ServerBase5.Log(ELogSeverity.Progress, "Writing \"SDK Config Data\" to tmp file: " + sdkConfigFilePath.FullName);
                using (StreamWriter sw = File.CreateText(sdkConfigFilePath.FullName))
                {
                    sw.Write(sdkConfigFileContents);
                }

                Dictionary<string, string> properties = ServerBase5.GetPropertiesFromSdkConfigFile(sdkConfigFilePath);

                if (properties.ContainsKey("OpenWEB_SDK.Arg.LogShortNameServer") && ServerBase5._logger != null)
                {
                    ServerBase5._logger.ProcessName = properties["OpenWEB_SDK.Arg.LogShortNameServer"];
                }

                ServerBase5._arrayOut = Utilities.InitialiseLargeArray("DataOut", arraySizeOut, ServerBase5._logger);

                bool envSet = false;
                foreach (KeyValuePair<string, string> nvp in properties)
                {
                    if (nvp.Key.Contains(".ArgEnv."))
                    {
                        string varName  = nvp.Key.Substring(nvp.Key.IndexOf(".ArgEnv.") + 8);
                        ServerBase5.Log(ELogSeverity.Progress, string.Format("Setting enviromental variable \"{0}\" = \"{1}\"", varName, nvp.Value));
                        Environment.SetEnvironmentVariable(varName, nvp.Value);
                        envSet = true;
                    }
                }
                if (envSet)
                {
                    ServerBase5.Log(ELogSeverity.Status, UtilitiesRemote.InfoCurrentProcess());
                }

                bool debugAttach = properties.ContainsKey("OpenWEB_SDK.ArgBool.DebugAttachEngineInitialise") ? bool.Parse(properties["OpenWEB_SDK.ArgBool.DebugAttachEngineInitialise"]) : false;
                ServerBase5.Log(ELogSeverity.Progress, string.Format("?? = Initialise(\"{0}\", ref dataOut[], {1});", sdkConfigFilePath, debugAttach));
                retVal = ServerBase5._engine.Initialise(sdkConfigFilePath.FullName, arraySizeIn, arraySizeOut, ref _arrayOut, debugAttach);
                if (retVal < 0.0)
                {
                    throw new ExceptionSdk("_engine.Initialise(...) return value < 0");
                }
                ServerBase5.Log(ELogSeverity.Status, string.Format("{0} = Engine.Initialise(...);", retVal.ToString()));

                if (ServerBase5._logger != null && ServerBase5._logger.IsActive(ELogSeverity.Debug1))
                {
                    ServerBase5.Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("out[]", ServerBase5._arrayOut, ",12:g8", 10));
                }
                ServerBase5.Log(ELogSeverity.Status, "Initialised");
            }
            catch (Exception e)
            {
                ServerBase5.Catch(new ExceptionSdk("ServerBase.Initialise(...)", e), true);
                log = "";
				return -1.0;
            }
            finally
            {
                if (sdkConfigFilePath != null && sdkConfigFilePath.Exists)
                {
                    ServerBase5.Log(ELogSeverity.Progress, "Deleting tmp file: " + sdkConfigFilePath.FullName);
                    sdkConfigFilePath.Delete();
                }
                dataOut = ServerBase5._arrayOut;
            }
            log = ServerBase5.UnCacheLog();
            return retVal;
        }

        public double DoTimeStep(double timeIn, ref double[] dataIn, ref double[] dataOut, out string log)
        {
            double retVal = -1.0;
            try
            {
                ServerBase5.Log(ELogSeverity.Progress, string.Format("?? = DoTimeStep({0}, ref in[], ref out[]);", timeIn.ToString()));

                if (ServerBase5._engine == null)
                {
                    throw new ExceptionSdk("Engine uncallable");
                }

                if (dataIn.Length > 0 && ServerBase5._logger != null && ServerBase5._logger.IsActive(ELogSeverity.Debug1))
                {
                    ServerBase5.Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("in[]", dataIn, ",12:g8", 10));
                }

                retVal = ServerBase5._engine.DoTimeStep(timeIn, ref dataIn, ref ServerBase5._arrayOut);
                if (retVal < 0.0)
                {
                    throw new ExceptionSdk("_engine.DoTimeStep(...) return value < 0");
                }

                ServerBase5.Log(ELogSeverity.Status, string.Format("{0} = DoTimeStep(...);", retVal.ToString()));
                if (ServerBase5._logger != null && ServerBase5._logger.IsActive(ELogSeverity.Debug1))
                {
                    ServerBase5.Log(ELogSeverity.Debug1, Utilities.FormatAsMatrix("out[]", ServerBase5._arrayOut, ",12:g8", 10));
                }
            }
            catch (Exception e)
            {
                ServerBase5.Catch(new ExceptionSdk("ServerBase.DoTimeStep(...)", e), true);
                log = "";
                return -1.0;
            }
            finally
            {
                dataOut = ServerBase5._arrayOut;
            }
            log = ServerBase5.UnCacheLog();
            return retVal;
        }

        public int Finish(out string log)
        {
            try
            {
                ServerBase5.Log(ELogSeverity.Progress, "Finish();");
                if (ServerBase5._engine == null)
                {
                    throw new ExceptionSdk("Engine uncallable");
                }
                if (ServerBase5._engine.Finish() != 0)
                {
                    throw new ExceptionSdk("_engine.Finish() return value != 0");
                }

                ServerBase5._engine.Dispose();
                ServerBase5._engine = null;

                ServerBase5.Log(ELogSeverity.Status, "Finished");
            }
            catch (Exception e)
            {
                ServerBase5.Catch(new ExceptionSdk("ServerBase.Finish(...)", e), false);
                log = "";
                return -1;
            }
            log = ServerBase5.UnCacheLog();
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
            if (ServerBase5._lastExceptionSdk != null)
            {
                return ServerBase5._lastExceptionSdk;
            }

            if (ServerBase5._engine != null)
            {
                try //the string is a serialised ExceptionSdk
                {
                    return ExceptionSdk.DeSerialise(ServerBase5._engine.Exception());
                }
                catch (Exception) { }

                try //the string is a plain old string
                {
                    return new ExceptionSdk(ServerBase5._engine.Exception());
                }
                catch (Exception) { }
            }

            return new ExceptionSdk("No retievable server/engine exception");
        }

        public void Dispose()
        { }

        #endregion Remote

        private static Assembly FindAssemblies(object sender, ResolveEventArgs args)
        {
            string an = new AssemblyName(args.Name).FullName;
            ServerBase5.Log(ELogSeverity.Debug1, string.Format("ServerBase.FindAssemblies({0})", an));
            return null;
        }

        protected static IEngine5 _engine = null;

        protected static LoggerCache _logger = null;

        protected static ExceptionSdk _lastExceptionSdk = null;

        private static double[] _arrayOut;
    }
}
