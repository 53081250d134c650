/*
 * Drives EngineProxy against the server base for each engine interface version, with VersionEngine
 * as the hosted engine. Proxy builds a server in process and hands it over through
 * DirectConnection, while one test starts this assembly as a separate server program over
 * ConnectionIpc. Run plays the common call sequence, and Initialise links the reused model's first
 * input and output items under the IDs "in" and "out". VersionEngine.Fail is static state that
 * each test sets before building a proxy; some tests switch it on after Initialise so that only
 * later calls fail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Fenbeno.OpenMI.Sdk.Backbone;
using OpenMI.Standard;
using OpenWeb.Sdk;
using OpenWeb.Sdk.DataOperations;
using Xunit;

namespace OpenWeb.Tests
{
    /// <summary>
    /// The server bases for engine versions 1, 2, 3 and 5, each hosting an engine, with
    /// EngineProxy of that version connected to it.
    /// </summary>
    public class ServerBaseVersionsTests
    {
        /// <summary>
        /// The engine author's part, for every version: starts at 51544, steps one hour, and
        /// after each step sets output j to 2 * input[j modulo inputs].
        /// </summary>
        public class VersionEngine : IEngine2, IEngine3, IEngine5
        {
            /// <summary>
            /// Static so it reaches the engines the server classes create. True makes Initialise, a
            /// time step or Finish report failure, depending on the version.
            /// </summary>
            public static bool Fail;
            /// <summary>
            /// Set by Start from the runtime data: how many next-input times to return and how many
            /// outputs to produce.
            /// </summary>
            int _times, _outputs;
            public ILogger Logger { get; set; }
            public int Ping() { return 42; }
            public string Exception() { return "engine failed"; }

            double Start(string path)
            {
                var runtimeData = new RuntimeData(null);
                // Reads the runtime data found at path. Fail turns the start time into -1, which
                // versions 3 and 5 report as a negative return value.
                runtimeData.Initialise(path);
                _times = runtimeData.ExchangeIndexsIn.Count;
                _outputs = runtimeData.ArraySizeOut;
                return Fail ? -1 : 51544;
            }
            /// <summary>
            /// Every input is next wanted one hour, 1/24 of a day, after the given time.
            /// </summary>
            double[] Times(double time) { var times = new double[_times]; for (int i = 0; i < _times; i++) times[i] = time + 1.0 / 24; return times; }
            double[] Outputs(double[] input) { var output = new double[_outputs]; Fill(input, output); return output; }
            /// <summary>
            /// Output j is twice input j modulo the input count. With inputs 3 and 4 and one
            /// output, the result is 2 × 3 = 6, as Run expects.
            /// </summary>
            static void Fill(double[] input, double[] output) { for (int j = 0; j < output.Length; j++) output[j] = 2 * input[j % input.Length]; }

            // IEngine, IEngine2
            public double Initialise(string path, out double[] times, bool assert)
            {
                // Versions 1 and 2 fail by throwing, so the server's error carries this message.
                if (Fail) throw new ExceptionSdk("engine failed");
                double time = Start(path);
                times = Times(time);
                return time;
            }
            public double PerformTimeStep(double timeIn, double[] dataIn, out double[] times, out double[] dataOut)
            {
                times = Times(timeIn + 1.0 / 24);
                dataOut = Outputs(dataIn);
                // With Fail, the returned time is a day before timeIn, which the proxy rejects as
                // a step back in time.
                return Fail ? timeIn - 1 : timeIn + 1.0 / 24;
            }
            /// <summary>
            /// Explicit, so the void Finish of IEngine can sit beside the public int Finish.
            /// </summary>
            void IEngine.Finish() { }
            public void InitialOutValues(out double[] dataOut) { dataOut = new double[_outputs]; }
            // IEngine3
            public double Initialise(string path, out double[] times, out double[] dataOut, bool assert)
            {
                double time = Start(path);
                times = Times(time);
                dataOut = new double[_outputs];
                return time;
            }
            public double DoTimeStep(double timeIn, double[] dataIn, out double[] times, out double[] dataOut)
            {
                return PerformTimeStep(timeIn, dataIn, out times, out dataOut);
            }
            // IEngine5
            public double Initialise(string path, int arrayLengthIn, int arrayLengthOut, ref double[] dataOut, bool assert)
            {
                return Start(path);
            }
            /// <summary>
            /// Fills the caller's arrays in place and ignores Fail, so this version never steps
            /// back in time.
            /// </summary>
            public double DoTimeStep(double timeIn, ref double[] dataIn, ref double[] dataOut)
            {
                Fill(dataIn, dataOut);
                return timeIn + 1.0 / 24;
            }
            /// <summary>
            /// A non-zero return reaches the client as "_engine.Finish() return value != 0".
            /// </summary>
            public int Finish() { return Fail ? 1 : 0; }
            public void Dispose() { }
        }

        class Server2 : ServerBase2
        {
            /// <summary>
            /// Sets the server base's protected fields directly, so the engine is hosted without
            /// the server program's start-up.
            /// </summary>
            public Server2() { _engine = new VersionEngine(); _logger = new LoggerCache(); _inErrorState = false; _exceptionLast = null; }
        }

        class Server3 : ServerBase3
        {
            public Server3() { _engine = new VersionEngine(); _logger = new LoggerCache(); _lastExceptionSdk = null; }
        }

        class Server5 : ServerBase5
        {
            public Server5() { _engine = new VersionEngine(); _logger = new LoggerCache(); _lastExceptionSdk = null; }
        }

        /// <summary>
        /// Hands the server object to EngineProxy within this process.
        /// </summary>
        class DirectConnection : IConnection
        {
            IEngineProxyBase _server;
            public DirectConnection(IEngineProxyBase server) { _server = server; }
            public void Initialise(ILogger logger) { }
            public void Start(Type typeEngineInterface, string urlClient, bool ensureSecurity) { }
            public IEngineProxyBase IEngineProxyBase { get { return _server; } }
            public void Dispose() { }
        }

        static EngineProxy Proxy(string version, LoggerCache logger)
        {
            // Any version other than IEngine3 or IEngine5, so IEngine and IEngine2, gets the
            // version 2 server. EngineInterface maps the version name to the proxy interface type.
            IEngineProxyBase server = version == "IEngine3" ? new Server3() : version == "IEngine5" ? (IEngineProxyBase)new Server5() : new Server2();
            return new EngineProxy(EngineProxy.EngineInterface(version), new DirectConnection(server), logger);
        }

        static double Initialise(EngineProxy proxy)
        {
            var component = ClientTests.Component(ModelTests.Model);
            IInputExchangeItem input = component.GetInputExchangeItem(0);
            IOutputExchangeItem output = component.GetOutputExchangeItem(0);
            var linkage = new Linkage();
            // The input link has no source and the output link has no target, since only the
            // component's side is used. The IDs "in" and "out" are the ones Run passes to
            // SetValues and GetValues.
            linkage.AddLink(new Link(null, null, null, component, input.ElementSet, input.Quantity, "in"), component);
            linkage.AddLink(new Link(component, output.ElementSet, output.Quantity, null, null, null, "out"), component);
            var properties = new Dictionary<string, string>
            {
                { "OpenWEB_SDK.ArgDouble.HorizonStartModJulian", "51544" },
                { "OpenWEB_SDK.ArgDouble.HorizonEndModJulian", "51545" },
            };
            return proxy.Initialise(properties, linkage, new List<IDataOperationRuntimeFactory>());
        }

        /// <summary>
        /// The engine author's server program for versions 1 and 2, as a client starts it.
        /// </summary>
        public static void Main(string[] args)
        {
            // The child-process test starts this assembly, so this entry point passes the engine
            // type's name and the command-line arguments to the version 2 server start-up.
            ServerBase2.MakeAndRunLocalIEngine(typeof(VersionEngine).FullName, args);
        }

        [Theory]
        [InlineData("IEngine")]
        [InlineData("IEngine2")]
        [InlineData("IEngine3")]
        [InlineData("IEngine5")]
        public void EngineProxyRunsTheServedEngine(string version)
        {
            VersionEngine.Fail = false;
            var logger = new LoggerCache();
            Run(Proxy(version, logger));
            // The proxy is expected to log that no authentication is used and not to log
            // environment values.
            Assert.Contains("No authentication", logger.ToString());
            Assert.DoesNotContain("Enviromental Values", logger.ToString());
        }

        [Fact]
        public void Version2ServerProgramRunsAsAClientStartsIt()
        {
            string log = Path.GetTempFileName();
            using (var connection = new ConnectionIpc(typeof(VersionEngine).Assembly.Location, log, "Status"))
            {
                connection.Start(typeof(IEngineProxy2), ConnectionIpc.NewUrl(), false);
                Run(new EngineProxy(typeof(IEngineProxy2), connection, new LoggerCache()));
            }
            string started = File.ReadAllLines(log).First(line => line.Contains("====="));
            // The third comma-separated field of the log's ===== line holds a process ID. It must
            // differ from this process's ID, showing the engine ran in a child process.
            Assert.NotEqual(Process.GetCurrentProcess().Id, int.Parse(started.Split(',')[2]));
        }

        static void Run(EngineProxy proxy)
        {
            Assert.Equal(42, proxy.Ping());
            Assert.Equal(51544, Initialise(proxy));
            proxy.SetValues("in", "Flow", "Nodes", new ScalarSet(new[] { 3.0, 4.0 }));
            // One hour's step reaches 51544 + 1/24, and nine decimals absorb the rounding of 1/24.
            // Area holds one polygon, so GetValues returns one value, 2 × 3 = 6.
            Assert.Equal(51544 + 1.0 / 24, proxy.DoTimeStep(), 9);
            Assert.Equal(new[] { 6.0 }, ((ScalarSet)proxy.GetValues("out", "Flow", "Area", 51544 + 1.0 / 24)).data);
            proxy.Finish();
        }

        [Theory]
        [InlineData("IEngine", "engine failed")]
        [InlineData("IEngine3", "_engine.Initialise(...) return value < 0")]
        [InlineData("IEngine5", "_engine.Initialise(...) return value < 0")]
        public void EngineErrorReachesClient(string version, string serverMessage)
        {
            VersionEngine.Fail = true;
            EngineProxy proxy = Proxy(version, new LoggerCache());

            // Fail breaks Initialise: version 1 throws, while versions 3 and 5 return -1. Either
            // way the client's error says the time is negative, and the combined info carries the
            // server's message.
            var e = Assert.Throws<ExceptionSdk>(() => Initialise(proxy));
            Assert.Contains("time < 0", e.Message);
            Assert.Contains(serverMessage, ExceptionSdk.InfoCombined(e));
        }

        [Theory]
        [InlineData("IEngine")]
        [InlineData("IEngine3")]
        public void StepBackInTimeReachesClient(string version)
        {
            VersionEngine.Fail = false;
            EngineProxy proxy = Proxy(version, new LoggerCache());
            Initialise(proxy);
            // Fail is switched on only after Initialise, so the first time step is the call that
            // returns an earlier time.
            VersionEngine.Fail = true;

            var e = Assert.Throws<ExceptionSdk>(() => proxy.DoTimeStep());
            Assert.Contains("newTime < _currentTime", e.Message);
        }

        [Fact]
        public void NonZeroFinishReachesClient()
        {
            VersionEngine.Fail = false;
            EngineProxy proxy = Proxy("IEngine5", new LoggerCache());
            Initialise(proxy);
            VersionEngine.Fail = true;

            var e = Assert.Throws<ExceptionSdk>(() => proxy.Finish());
            Assert.Contains("_engine.Finish() return value != 0", ExceptionSdk.InfoCombined(e));
        }

        static string Console(Action run)
        {
            TextWriter output = System.Console.Out;
            var captured = new StringWriter();
            System.Console.SetOut(captured);
            // Standard output is captured and restored afterwards. Standard input supplies one
            // empty line for any prompt the run waits on.
            System.Console.SetIn(new StringReader("\n"));
            try { run(); }
            finally { System.Console.SetOut(output); }
            return captured.ToString();
        }

        [Fact]
        public void UnknownEngineTypeLeavesServerInErrorState()
        {
            string config = Path.GetTempFileName();
            // A remoting configuration with a unique IPC port name, so separate runs do not clash
            // over the channel.
            File.WriteAllText(config, "<configuration><system.runtime.remoting><application><channels><channel ref=\"ipc\" portName=\"OpenWebTest_" +
                Guid.NewGuid().ToString("N") + "\"/></channels></application></system.runtime.remoting></configuration>");
            Console(() => ServerBase.MakeAndRunLocalIEngine("No.Such.Engine", new[] { config, "Status", "false", "true" }));

            var logger = new LoggerCache();
            // A freshly made ServerBase still reports the failed engine type: Ping gives -1 and
            // Initialise fails with an error-state message. So the failure outlives the start-up
            // call.
            var proxy = new EngineProxy(typeof(IEngineProxy), new DirectConnection(new ServerBase()), logger);
            Assert.Equal(-1, proxy.Ping());
            Assert.Contains("No.Such.Engine", logger.ToString());
            Assert.DoesNotContain("Enviromental Values", logger.ToString());
            var e = Assert.Throws<ExceptionSdk>(() => Initialise(proxy));
            Assert.Contains("ERROR STATE", e.InnerException.Message);
        }

        [Fact]
        public void TestServerModePrintsTheRun()
        {
            VersionEngine.Fail = false;
            string sdk = ServerTests.Output("007_ElneRaOpenMIServerRS", "TestServer.sdk");

            // TEST_SERVER mode runs the engine against the given SDK file and prints each call,
            // here for versions 3 and 5.
            string run3 = Console(() => ServerBase3.MakeAndRunLocalIEngine(typeof(VersionEngine), new[] { "TEST_SERVER", sdk }));
            string run5 = Console(() => ServerBase5.MakeAndRunLocalIEngine(typeof(VersionEngine), new[] { "TEST_SERVER", sdk }));

            foreach (string run in new[] { run3, run5 })
            {
                Assert.Contains("Ping() = 42", run);
                Assert.Contains("Initialise = 51544", run);
                Assert.Contains("4000,", run);
                Assert.Contains("proxy.Finish() = 0", run);
            }
        }
    }
}
