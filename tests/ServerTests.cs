/*
 * Starts the built server programs over IPC and drives each through IEngineProxy4 in the order the
 * engine needs: Ping, Initialise with a configuration text, repeated DoTimeStep, then Finish.
 * ServerPath and Output find each exe starting from the test assembly's folder. After a failed
 * Initialise, the error is fetched with Exception and read through ExceptionSdk.
 */
using System;
using System.IO;
using OpenWeb.Sdk;
using Xunit;

namespace OpenWeb.Tests
{
    public class ServerTests
    {
        /// <summary>
        /// A server program as the build leaves it, with the stand-in engine beside it.
        /// </summary>
        internal static string ServerPath(string name)
        {
            // Any name other than RS selects the CS server's project folder.
            string folder = name == "RS" ? "007_ElneRaOpenMIServerRS" : "009_ElneRaOpenMIServerCS";
            return Output(folder, "ElneRa.OpenMI.Server" + name + ".exe");
        }

        /// <summary>
        /// A file in a project's build output.
        /// </summary>
        internal static string Output(string folder, string file)
        {
            // Four levels up from the assembly folder, such as tests/bin/Debug/net48, is the
            // parent of the tests project folder.
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ServerTests).Assembly.Location), "..", "..", "..", ".."));
            return Path.Combine(root, folder, "bin", "Debug", "net48", file);
        }

        static string Config(string properties)
        {
            // The caller's text must be a whole Properties block, a count line followed by that
            // many lines, because the exchange item sections follow directly after it.
            return properties +
                "\"InputExchangeItems\" 1\r\n\"in.Flow.Nodes\" \"in\" \"Flow\" \"Nodes\"\r\n" +
                "\"OutputExchangeItems\" 1\r\n\"out.Level.Nodes\" \"out\" \"Level\" \"Nodes\"\r\n" +
                "\"InputExchangeItemIndices\" 1\r\n\"in.Flow.Nodes\" 2 1 0 2 0\r\n" +
                "\"OutputExchangeItemIndices\" 1\r\n\"out.Level.Nodes\" 3 1 0 3 0\r\n" +
                "\"DataOperations\" 0\r\n\"DataOperationArguments\" 0\r\n\"UserDataIn\" 0\r\n\"UserDataOut\" 0\r\n";
        }

        [Fact]
        public void ServerBase4RunsEngine4WithTheStandInEngine()
        {
            using (var connection = new ConnectionIpc(ServerPath("RS"), null, "Status"))
            {
                connection.Start(typeof(IEngineProxy4), ConnectionIpc.NewUrl(), false);
                var server = (IEngineProxy4)connection.IEngineProxyBase;
                Assert.Equal(42, server.Ping());

                double[] times = null, output = null;
                string log;
                // Initialise returns the start time taken from the HorizonStartModJulian property
                // and fills times and output through the ref arguments.
                double start = server.Initialise(Config("\"Properties\" 1\r\n\"OpenWEB_SDK.ArgDouble.HorizonStartModJulian\" \"51544\"\r\n"),
                    ref times, ref output, out log);
                Assert.Equal(51544, start);
                Assert.Single(times);
                Assert.Equal(new double[3], output);

                double[] input = { 5, 7 };
                // Each step advances by 1/24 of a day, which is one hour in Modified Julian days.
                // Input {5, 7} gives output {11, 15, 11}.
                double time = server.DoTimeStep(start, ref input, ref times, ref output, out log);
                Assert.Equal(51544 + 1.0 / 24, time, 9);
                Assert.Equal(new double[] { 11, 15, 11 }, output);
                input = new double[] { 1, 2 };
                double later = server.DoTimeStep(time, ref input, ref times, ref output, out log);
                Assert.True(later > time);
                // After a step, times[0] already holds the time the following step will reach.
                Assert.Equal(later + 1.0 / 24, times[0], 9);
                Assert.Equal(new double[] { 4, 6, 4 }, output);

                Assert.Equal(0, server.Finish(out log));
            }
        }

        [Fact]
        public void UnreadableConfigGivesEngineMessage()
        {
            using (var connection = new ConnectionIpc(ServerPath("CS"), null, "Status"))
            {
                connection.Start(typeof(IEngineProxy4), ConnectionIpc.NewUrl(), false);
                var server = (IEngineProxy4)connection.IEngineProxyBase;
                double[] times = null, output = null;
                string log;

                // With Properties 0 the start time property is missing, so Initialise returns -1
                // instead of a start time.
                Assert.Equal(-1, server.Initialise(Config("\"Properties\" 0\r\n"), ref times, ref output, out log));

                // The error arrives through a separate Exception call after the failed Initialise,
                // in serialised form.
                string message = ExceptionSdk.InfoCombined(ExceptionSdk.DeSerialise(server.Exception()));
                Assert.Contains("No OpenWEB_SDK.ArgDouble.HorizonStartModJulian property", message);
            }
        }
    }
}
