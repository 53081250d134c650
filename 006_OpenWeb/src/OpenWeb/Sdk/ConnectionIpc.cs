/*
 * Start checks that the server program exists and writes a remoting config file into the temp
 * folder, named from the ipc URL. It then launches the server with that file and pipes the
 * server's standard output to a file logger or to nothing. Finally it registers a client IPC
 * channel and retries Ping on a proxy until the server answers or fails. Only then is
 * IEngineProxyBase set. Call Initialise before Start to get its log messages. Dispose unregisters
 * the channel, waits for or kills the server and deletes the config file; fields left null by a
 * missing or failed Start are skipped.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using System.Xml.Serialization;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Starts a server program and connects to its engine over an IPC remoting channel. The
    /// server is configured by a remoting file written here, naming the server base of the engine
    /// interface as a well-known singleton at the URL given to Start.
    /// </summary>
    public class ConnectionIpc : IConnection
    {
        /// <summary>
        /// Limit for WaitForPing's retries, which come about every 100 ms.
        /// </summary>
        private const int _startTimeoutMs = 60000;

        private string _serverPath;
        private string _loggerFile;
        private string _loggerSeverity;
        private ILogger _logger;
        private string _configPath;
        private Process _server;
        private IpcClientChannel _channel;
        private IEngineProxyBase _engineProxyBase;

        public ConnectionIpc(string serverPath, string loggerFile, string loggerSeverity)
        {
            _serverPath = serverPath;
            _loggerFile = loggerFile;
            _loggerSeverity = loggerSeverity;
        }

        /// <summary>
        /// A URL of its own for each connection, as each server process holds one engine.
        /// </summary>
        public static string NewUrl()
        {
            // Format "N" gives 32 hex digits with no hyphens. Start splits the URL into the port
            // name OpenWeb_<guid> and the object URI Engine.
            return string.Format("ipc://OpenWeb_{0}/Engine", Guid.NewGuid().ToString("N"));
        }

        public IEngineProxyBase IEngineProxyBase { get { return _engineProxyBase; } }

        public void Initialise(ILogger logger)
        {
            _logger = logger;
        }

        public void Start(Type typeEngineInterface, string urlClient, bool ensureSecurity)
        {
            if (!File.Exists(_serverPath))
                throw new ExceptionSdk("Server program not found: " + _serverPath);

            // ipc://portName/objectUri
            string[] parts = urlClient.Substring("ipc://".Length).Split('/');
            // The config file is named after the port, so each connection writes its own file, and
            // Dispose deletes it by the same path.
            _configPath = Path.Combine(Path.GetTempPath(), parts[0] + ".config");
            WriteServerConfig(_configPath, typeEngineInterface, parts[0], parts[1]);

            // The server gets the quoted config path (so spaces stay one argument), the log
            // severity, the security flag and a final false.
            string arguments = string.Format("\"{0}\" {1} {2} false", _configPath, _loggerSeverity, ensureSecurity);
            ProcessStartInfo startInfo = new ProcessStartInfo(_serverPath, arguments);
            // Under Mono the server runs through the mono launcher, with the quoted server path as
            // its first argument.
            if (Type.GetType("Mono.Runtime") != null)
                startInfo = new ProcessStartInfo("mono", string.Format("\"{0}\" {1}", _serverPath, arguments));
            // Redirecting standard output requires UseShellExecute to be false; CreateNoWindow
            // keeps a console from opening.
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.WorkingDirectory = Path.GetDirectoryName(Path.GetFullPath(_serverPath));
            _server = new Process();
            _server.StartInfo = startInfo;
            LoggerProcess loggerProcess = null;
            if (_loggerFile != null)
            {
                // The process id is -1 here because it is only known once the process has started;
                // it is set below.
                loggerProcess = new LoggerProcess(_loggerFile, _loggerSeverity, Path.GetFileNameWithoutExtension(_serverPath), -1, ELogSeverity.Status);
                _server.OutputDataReceived += loggerProcess.ProcessOutputHandler;
            }
            else
            {
                // Without a logger file, output lines are discarded; BeginOutputReadLine still
                // reads the redirected output.
                _server.OutputDataReceived += delegate { };
            }
            try
            {
                _server.Start();
            }
            catch (Exception e)
            {
                // Start failures, such as a file that cannot be executed, are wrapped with the
                // server path.
                throw new ExceptionSdk("Cannot start server program " + _serverPath, e);
            }
            if (loggerProcess != null)
                loggerProcess.ProcessId = _server.Id;
            _server.BeginOutputReadLine();
            Log(ELogSeverity.Progress, string.Format("Started {0} {1}", _serverPath, arguments));

            Hashtable channelProperties = new Hashtable();
            // The name includes the port so that several connections can register client channels
            // in one process; ChannelServices rejects two channels with the same name.
            channelProperties["name"] = "OpenWeb client " + parts[0];
            _channel = new IpcClientChannel(channelProperties, null);
            ChannelServices.RegisterChannel(_channel, ensureSecurity);
            // Only builds a proxy; no call reaches the server yet, and the server may still be
            // starting.
            object proxy = Activator.GetObject(typeEngineInterface, urlClient);
            WaitForPing(typeEngineInterface, proxy);
            _engineProxyBase = (IEngineProxyBase)proxy;
        }

        /// <summary>
        /// The server prints no ready line, so Ping is tried until it answers.
        /// </summary>
        private void WaitForPing(Type typeEngineInterface, object proxy)
        {
            // IEngineProxy2 has Ping from IEngineProxy.
            MethodInfo ping = typeEngineInterface.GetMethod("Ping") ?? typeEngineInterface.GetInterfaces().Select(i => i.GetMethod("Ping")).First(m => m != null);
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    // Passes an array of nulls, one per declared parameter. Any failure, including
                    // the server not listening yet, lands in the catch and leads to a retry.
                    ping.Invoke(proxy, new object[ping.GetParameters().Length]);
                    return;
                }
                catch (Exception e)
                {
                    // A server that has exited will never answer, so the wait stops at once and
                    // reports the exit code instead of running out the timeout.
                    if (_server.HasExited)
                        throw new ExceptionSdk(string.Format("Server program {0} ended with code {1}", _serverPath, _server.ExitCode), e);
                    if (watch.ElapsedMilliseconds > _startTimeoutMs)
                        throw new ExceptionSdk("Server program does not answer: " + _serverPath, e);
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Serialises the remoting section through the classes that mirror the config XML. The
        /// served type comes from the interface name's suffix: IEngineProxy2 gives
        /// "OpenWeb.Sdk.ServerBase2, OpenWeb.Sdk".
        /// </summary>
        private static void WriteServerConfig(string path, Type typeEngineInterface, string portName, string objectUri)
        {
            // IEngineProxy is served by ServerBase, IEngineProxyN by ServerBaseN.
            string serverType = "OpenWeb.Sdk.ServerBase" + typeEngineInterface.Name.Substring("IEngineProxy".Length) + ", OpenWeb.Sdk";
            configuration config = new configuration();
            config.systemruntimeremoting = new configurationSystemruntimeremoting();
            config.systemruntimeremoting.application = new configurationSystemruntimeremotingApplication();
            config.systemruntimeremoting.application.name = portName;
            config.systemruntimeremoting.application.service = new configurationSystemruntimeremotingApplicationService();
            config.systemruntimeremoting.application.service.wellknown = new configurationSystemruntimeremotingApplicationServiceWellknown();
            config.systemruntimeremoting.application.service.wellknown.type = serverType;
            config.systemruntimeremoting.application.service.wellknown.objectUri = objectUri;
            // Singleton mode sends every client call to one server object, which keeps the
            // engine's state between calls.
            config.systemruntimeremoting.application.service.wellknown.mode = "Singleton";
            config.systemruntimeremoting.application.channels = new configurationSystemruntimeremotingApplicationChannels();
            config.systemruntimeremoting.application.channels.channel = new configurationSystemruntimeremotingApplicationChannelsChannel();
            config.systemruntimeremoting.application.channels.channel.@ref = "ipc";
            config.systemruntimeremoting.application.channels.channel.portName = portName;
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix keeps the xsi and xsd namespace declarations off the root
            // element.
            namespaces.Add("", "");
            using (StreamWriter writer = new StreamWriter(path))
            {
                new XmlSerializer(typeof(configuration)).Serialize(writer, config, namespaces);
            }
        }

        private void Log(ELogSeverity severity, string message)
        {
            // Messages are dropped when Initialise was not called.
            if (_logger != null)
                _logger.Log(severity, message);
        }

        /// <summary>
        /// Ends the channel; a server that has not ended a few seconds after its engine finished
        /// is killed.
        /// </summary>
        public void Dispose()
        {
            // Unregistering frees the channel name, so a later connection on the same port can
            // register its own channel.
            if (_channel != null)
                ChannelServices.UnregisterChannel(_channel);
            _channel = null;
            // The server has 6 seconds to end on its own. After Kill, the unbounded wait lets the
            // process finish before the config file is deleted.
            if (_server != null && !_server.WaitForExit(6000))
            {
                Log(ELogSeverity.Warning, "Killing server program " + _serverPath);
                _server.Kill();
                _server.WaitForExit();
            }
            _server = null;
            // The existence check covers a Start that failed before the file was written.
            if (_configPath != null && File.Exists(_configPath))
                File.Delete(_configPath);
        }
    }
}
