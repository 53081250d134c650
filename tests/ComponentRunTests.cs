/*
 * Runs each client component end to end as a host would. Load reads an .omi file's assembly, type
 * and arguments and initialises the component. Run links a recording Source in and out, validates,
 * prepares and asks for values, and always finishes and disposes. Source's values grow by 10 per
 * hour from MJD 51544, so each expected output can be traced by hand. ServersRunning scans the
 * process table to check that no server is left after a run, and the last test shows that a
 * missing server program is only found at Prepare.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenbeno.OpenMI.Sdk.Backbone;
using OpenMI.Standard;
using OpenWeb.Sdk;
using Xunit;

namespace OpenWeb.Tests
{
    /// <summary>
    /// The client components driven as a host drives them, each with its real server.
    /// </summary>
    public class ComponentRunTests
    {
        /// <summary>
        /// A host's small source: gives 10 per hour since 2000-01-01, plus 100 for each element
        /// before, and records the times it was asked for.
        /// </summary>
        internal class Source : Composition.Program.Trigger, ILinkableComponent
        {
            public List<double> Asked = new List<double>();
            public int Count = 2;
            /// <summary>
            /// Listing ILinkableComponent again on this class makes interface calls to GetValues
            /// reach this method rather than the Trigger's, although the method only hides that one
            /// with new.
            /// </summary>
            public new IValueSet GetValues(ITime time, string linkID)
            {
                double t = ((ITimeStamp)time).ModifiedJulianDay;
                Asked.Add(t);
                // Element i gets (t − 51544) × 240 + 100 i; one hour past, (1/24) × 240 = 10, so
                // two elements give 10 and 110.
                return new ScalarSet(Enumerable.Range(0, Count).Select(i => (t - 51544) * 240 + 100 * i).ToArray());
            }
        }

        internal static string Omi(string folder, string name)
        {
            return ServerTests.Output(folder, name + ".omi");
        }

        internal static ILinkableComponent Load(string omi)
        {
            FileInfo assembly;
            string type;
            List<IArgument> arguments = Utilities.Arguments(new FileInfo(omi), out assembly, out type);
            ILinkableComponent component = Utilities.Instantiate(assembly, type);
            component.Initialize(arguments.ToArray());
            return component;
        }

        internal static int ServersRunning()
        {
            // Counts /proc entries whose command line names a server program; an entry without a
            // readable cmdline, or a process that ends mid-scan, counts as none.
            return Directory.GetDirectories("/proc").Count(dir =>
            {
                try { return File.ReadAllText(Path.Combine(dir, "cmdline")).Contains("ElneRa.OpenMI.Server"); }
                catch (Exception) { return false; }
            });
        }

        /// <summary>
        /// Links the source into the first input and the first output to the host, with the
        /// output's first offered operation when its arguments are given, prepares, and returns
        /// the output at the given times.
        /// </summary>
        static double[][] Run(string folder, string name, Source source, IArgument[] operationArguments, params double[] times)
        {
            ILinkableComponent component = Load(Omi(folder, name));
            IInputExchangeItem input = component.GetInputExchangeItem(0);
            IOutputExchangeItem output = component.GetOutputExchangeItem(0);
            component.AddLink(new Link(source, input.ElementSet, input.Quantity, component, input.ElementSet, input.Quantity, "in"));
            var link = new Link(component, output.ElementSet, output.Quantity, source, output.ElementSet, output.Quantity, "out");
            // The operation is initialised and attached before AddLink, so the link carries it
            // when the component registers it.
            if (operationArguments != null)
            {
                IDataOperation operation = output.GetDataOperation(0);
                operation.Initialize(operationArguments);
                link.AddDataOperation(operation);
            }
            component.AddLink(link);
            // An empty string from Validate means there is no complaint.
            Assert.Equal("", component.Validate());
            component.Prepare();
            try
            {
                return times.Select(t => ((ScalarSet)component.GetValues(new TimeStamp(t), "out")).data).ToArray();
            }
            finally
            {
                // Finish and Dispose run even when GetValues throws, so a failing call still ends
                // the component.
                component.Finish();
                component.Dispose();
            }
        }

        [Fact]
        public void ClientRSReturnsWhatItsEngineComputedFromItsInputs()
        {
            var source = new Source();
            double[][] values = Run("004_ElneRaOpenMIClientRS", "ClientRS", source, null, 51544 + 1.0 / 24, 51544 + 3.0 / 24);

            // Asking at hours 1 and 3 makes the component pull its input for hour 2 as well, one
            // step at a time.
            Assert.Equal(new[] { 51544 + 1.0 / 24, 51544 + 2.0 / 24, 51544 + 3.0 / 24 }, source.Asked, new RoundedComparer());
            // after step k the engine gives 2 * input + k, the input being 10 per hour
            Assert.Equal(new[] { 21.0, 221 }, values[0].Select(v => Math.Round(v, 6)));
            // At hour 3 the input is 30 and 130, so 2 × 30 + 3 = 63 and 2 × 130 + 3 = 263; at hour
            // 1, 2 × 10 + 1 = 21 and 2 × 110 + 1 = 221.
            Assert.Equal(new[] { 63.0, 263 }, values[1].Select(v => Math.Round(v, 6)));
            // No server process may outlive Finish and Dispose; the scan counts every matching
            // process on the machine.
            Assert.Equal(0, ServersRunning());
        }

        [Fact]
        public void OfferedOperationOnTheOutputLinkTransformsValues()
        {
            var arguments = new IArgument[] { new Argument("OpenWEB_SDK.ArgDouble.A", "10", false, ""), new Argument("OpenWEB_SDK.ArgDouble.B", "1", false, "") };
            double[][] values = Run("004_ElneRaOpenMIClientRS", "ClientRS", new Source(), arguments, 51544 + 1.0 / 24);

            // With A 10 and B 1 the operation gives A × v + B: 10 × 21 + 1 = 211 and 10 × 221 + 1
            // = 2211.
            Assert.Equal(new[] { 211.0, 2211 }, values[0].Select(v => Math.Round(v, 6)));
        }

        class RoundedComparer : IEqualityComparer<double>
        {
            /// <summary>
            /// GetHashCode gives 0 for every value, so values equal within the tolerance never
            /// differ by hash and Equals alone decides.
            /// </summary>
            public bool Equals(double a, double b) { return Math.Abs(a - b) < 1e-6; }
            public int GetHashCode(double a) { return 0; }
        }

        [Fact]
        public void ClientRSWQAndClientCSStartAndAnswer()
        {
            // Both read one value after the first step, 2 × input + 1: element 1 of RSWQ is 2 ×
            // 110 + 1 = 221 and element 0 of CS is 2 × 10 + 1 = 21, to six decimals.
            Assert.Equal(221, Run("003_ElneRaOpenMIClientRSWQ", "ClientRSWQ", new Source(), null, 51544 + 1.0 / 24)[0][1], 6);
            Assert.Equal(21, Run("008_ElneRaOpenMIClientCS", "ClientCS", new Source(), null, 51544 + 1.0 / 24)[0][0], 6);
        }

        [Fact]
        public void MissingServerProgramFailsInPrepare()
        {
            string omi = Omi("004_ElneRaOpenMIClientRS", "ClientRS");
            string broken = Path.Combine(Path.GetDirectoryName(omi), "NoServer.omi");
            // A copy of the .omi names a server program that does not exist; Load still succeeds,
            // and the failure comes from Prepare with the program's name.
            File.WriteAllText(broken, File.ReadAllText(omi).Replace("ElneRa.OpenMI.ServerRS.exe", "NoSuchServer.exe"));
            ILinkableComponent component = Load(broken);

            var e = Assert.Throws<ExceptionSdk>(() => component.Prepare());
            Assert.Contains("NoSuchServer.exe", e.Message);
            File.Delete(broken);
        }
    }
}
