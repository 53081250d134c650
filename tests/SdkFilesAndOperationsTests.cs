/*
 * Exercises SDK helpers and data operations. It covers writing an OMI argument file and reading it
 * back, checking times against a horizon, and the Dalrinex and Fenbeno operation factories with
 * worked transforms. It also covers the value counts of ExchangeIndex and LoggerProcess copying a
 * child process's output into its file. Points, Operation and Transform build the inputs: a row of
 * point elements, an operation found by ID and initialised between two such rows, and a ScalarSet
 * pushed through it.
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
using ValueType = OpenMI.Standard.ValueType;

namespace OpenWeb.Tests
{
    public class SdkFilesAndOperationsTests
    {
        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "openweb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void OmiWrittenIsReadBackWithPathsResolved()
        {
            string dir = TempDir();
            var written = new IArgument[]
            {
                new Argument("OpenWEB_SDK.ArgFile.Model", "model.xml", true, "the model"),
                new Argument("OpenWEB_SDK.ArgPath.Data", "data", false, null),
                new Argument("OpenWEB_SDK.ArgDouble.InvalidDataValue", "-999", false, "missing"),
            };
            string omi = Utilities.OmiXml("Client.dll", "Client.LinkableComponent", written);

            FileInfo assembly;
            string type;
            // Reading resolves the assembly and the file and path arguments against the given
            // directory, while the double argument keeps its text. Read-only flags and
            // descriptions survive the round trip.
            List<IArgument> read = Utilities.Arguments(omi, new DirectoryInfo(dir), out assembly, out type);

            Assert.Equal(Path.Combine(dir, "Client.dll"), assembly.FullName);
            Assert.Equal("Client.LinkableComponent", type);
            Assert.Equal(3, read.Count);
            Assert.Equal(Path.Combine(dir, "model.xml"), read[0].Value);
            Assert.True(read[0].ReadOnly);
            Assert.Equal("the model", read[0].Description);
            Assert.Equal(Path.Combine(dir, "data"), read[1].Value);
            Assert.False(read[1].ReadOnly);
            Assert.Equal("-999", read[2].Value);

            Assert.Empty(Utilities.Arguments(Utilities.OmiXml("Client.dll", "Client.Component", new IArgument[0]), new DirectoryInfo(dir), out assembly, out type));
            Assert.Equal("Client.Component", type);

            // A component element with no Assembly attribute makes reading throw, with a message
            // that names the attribute.
            string broken = "<LinkableComponent Type=\"T\"><Arguments /></LinkableComponent>";
            var e = Assert.ThrowsAny<Exception>(() => Utilities.Arguments(broken, new DirectoryInfo(dir), out assembly, out type));
            Assert.Contains("Assembly", e.Message);
        }

        [Fact]
        public void CheckTimesValidChecksEveryTime()
        {
            var horizon = new Fenbeno.OpenMI.Sdk.Backbone.TimeSpan(new TimeStamp(51544), new TimeStamp(51545));
            // Both times lie inside the 51544 to 51545 horizon within the 1e-6 tolerance. 51546 is
            // a day past the end, so the second call throws.
            Utilities.CheckTimesValid(horizon, new[] { 51544.5, 51545.0 }, 1e-6, null);
            Assert.ThrowsAny<Exception>(() => Utilities.CheckTimesValid(horizon, new[] { 51546.0, 51544.5 }, 1e-6, null));
        }

        /// <summary>
        /// Element i is a single vertex at (i, 0, 0) with ID "p" + i, so neighbouring points sit
        /// one unit apart along x.
        /// </summary>
        static ElementSet Points(int count)
        {
            var set = new ElementSet("", "P" + count, ElementType.XYPoint, null);
            for (int i = 0; i < count; i++)
            {
                var e = new Element("p" + i);
                e.AddVertex(new Vertex(i, 0, 0));
                set.AddElement(e);
            }
            return set;
        }

        /// <summary>
        /// keyValues alternates key and value, so it must hold an even number of strings. Source
        /// and target are separate point rows of the same size.
        /// </summary>
        static IDataOperationRuntime Operation(string id, int count, params string[] keyValues)
        {
            var args = new List<IArgument>();
            for (int i = 0; i < keyValues.Length; i += 2)
                args.Add(new Argument(keyValues[i], keyValues[i + 1], false, ""));
            IDataOperationRuntime op = new OpenWeb.Sdk.DataOperations.Dalrinex.Factory(new LoggerCache()).GetIfIdReconised(id);
            op.InitialiseRun(Points(count), Points(count), args.ToArray());
            return op;
        }

        /// <summary>
        /// Casts the result to ScalarSet, so only operations that return scalars can go through
        /// this helper.
        /// </summary>
        static double[] Transform(IDataOperationRuntime op, double time, params double[] values)
        {
            return ((ScalarSet)op.Transform(new ScalarSet(values), time)).data;
        }

        [Fact]
        public void DalrinexOperationsThroughTheirFactory()
        {
            var linear = Operation("OpenWeb.Sdk.DataOperation.IntervalLinearConversion", 3,
                "OpenWEB_SDK.ArgDouble.A", "2", "OpenWEB_SDK.ArgDouble.B", "1", "OpenWEB_SDK.ArgDouble.Max", "10",
                "OpenWEB_SDK.ArgJulian.IntervalStart", "100", "OpenWEB_SDK.ArgJulian.IntervalEnd", "200");
            // Inside the 100 to 200 interval a value becomes 2 × value + 1, so 1 gives 3 and 5
            // gives 11, while 50 is above Max and is expected unchanged. At time 250, outside the
            // interval, every value passes unchanged.
            Assert.Equal(new[] { 3.0, 11, 50 }, Transform(linear, 150, 1, 5, 50));
            Assert.Equal(new[] { 1.0, 5, 50 }, Transform(linear, 250, 1, 5, 50));

            var minMax = Operation("OpenWeb.Sdk.DataOperation.IntervalLimitedMinMax", 3,
                "OpenWEB_SDK.ArgDouble.Min", "0", "OpenWEB_SDK.ArgDouble.Max", "10");
            // Values are clamped to the Min to Max range: -3 becomes 0 and 12 becomes 10.
            Assert.Equal(new[] { 0.0, 5, 10 }, Transform(minMax, 150, -3, 5, 12));

            var gradient = Operation("OpenWeb.Sdk.DataOperation.IntervalLimitedGradient", 2,
                "OpenWEB_SDK.ArgDouble.Gradient", "2");
            Assert.Equal(new[] { 10.0, 10 }, Transform(gradient, 100, 10, 10));
            // Two seconds later, written as 2/86400 of a day, a gradient of 2 per second allows a
            // change of 4. So 30 is held to 14, while 11, only 1 away from 10, passes. Six
            // decimals of tolerance cover rounding in the time difference.
            double[] limited = Transform(gradient, 100 + 2.0 / 86400, 30, 11);
            Assert.Equal(14.0, limited[0], 6);
            Assert.Equal(11.0, limited[1]);

            IDataOperationRuntime oneToMany = new OpenWeb.Sdk.DataOperations.Dalrinex.Factory(null)
                .GetIfIdReconised("OpenWeb.Sdk.DataOperation.OneToMany.Vector");
            // One source element fans out to three targets, and each target gets the source
            // vector's components.
            oneToMany.InitialiseRun(Points(1), Points(3), new IArgument[0]);
            var vectors = (IVectorSet)oneToMany.Transform(new VectorSet(new[] { new Vector(1, 2, 3) }), 0);
            Assert.Equal(3, vectors.Count);
            Assert.Equal(3, vectors.GetVector(2).ZComponent);

            // An unknown ID gives null rather than an exception.
            Assert.Null(new OpenWeb.Sdk.DataOperations.Dalrinex.Factory(null).GetIfIdReconised("No.Such.Operation"));

            // arguments given as a model file gives them replace the defaults a link hands on
            IDataOperationRuntime fromModel = new OpenWeb.Sdk.DataOperations.Dalrinex.Factory(null)
                .GetIfIdReconised("OpenWeb.Sdk.DataOperation.IntervalLinearConversion");
            fromModel.Initialize(new IArgument[] { new Argument("OpenWEB_SDK.ArgDouble.A", "3", false, "") });
            // Reads back the operation's arguments, now carrying A = 3, as a link would hand them
            // on. The results 3 × 1 and 3 × 2 show that A = 3 took effect.
            var linkArguments = Enumerable.Range(0, fromModel.ArgumentCount).Select(fromModel.GetArgument).ToArray();
            fromModel.InitialiseRun(Points(2), Points(2), linkArguments);
            Assert.Equal(new[] { 3.0, 6 }, Transform(fromModel, 150, 1, 2));

            IDataOperationRuntime nearest = new OpenWeb.Sdk.DataOperations.Fenbeno.Factory(null)
                .GetIfIdReconised("Fenbeno.Sdk.DataOperation.PointToPoint.Nearest");
            nearest.InitialiseRun(Points(2), Points(3), new IArgument[0]);
            // Sources sit at x 0 and 1, and targets at x 0, 1 and 2. The third target's nearest
            // source is the second, so it takes 6.
            Assert.Equal(new[] { 5.0, 6, 6 }, ((ScalarSet)nearest.Transform(new ScalarSet(new[] { 5.0, 6 }), 0)).data);
        }

        [Fact]
        public void FenbenoOperationsAreValidBetweenTheElementTypesTheyMap()
        {
            var cell = new Element("c0");
            foreach (var corner in new[] { new Vertex(0, 0, 0), new Vertex(2, 0, 0), new Vertex(2, 2, 0), new Vertex(0, 2, 0) }) cell.AddVertex(corner);
            var cells = new ElementSet("", "Cells", ElementType.XYPolygon, null);
            cells.AddElement(cell);
            var flow = new Quantity { ID = "Flow" };
            var fromPoints = new OutputExchangeItem { Quantity = flow, ElementSet = Points(2) };
            var toCells = new InputExchangeItem { Quantity = flow, ElementSet = cells };
            var factory = new OpenWeb.Sdk.DataOperations.Fenbeno.Factory(null);

            // IsValid takes the input item first. Mapping points to polygons suits the
            // point-to-polygon mean, while the polygon-to-point operation rejects a point source.
            Assert.True(factory.GetIfIdReconised("Fenbeno.Sdk.DataOperation.PointToPolygon.Mean").IsValid(toCells, fromPoints, new IDataOperation[0]));
            Assert.False(factory.GetIfIdReconised("Fenbeno.Sdk.DataOperation.PolygonToPoint.Value").IsValid(toCells, fromPoints, new IDataOperation[0]));
        }

        [Fact]
        public void ExchangeIndexCountsValuesByElementType()
        {
            var solid = new ElementSet("", "Cells", ElementType.XYZPolyhedron, null);
            var cell = new Element("c0");
            for (int v = 0; v < 4; v++) cell.AddVertex(new Vertex(v, v % 2, v / 2));
            // Four triangular faces over four vertices, where face f uses vertices f, f + 1 and f
            // + 2 modulo 4. The same element is added twice, giving two elements.
            for (int f = 0; f < 4; f++) cell.AddFace(new[] { f, (f + 1) % 4, (f + 2) % 4 });
            solid.AddElement(cell);
            solid.AddElement(cell);
            var scalar = new Quantity { ID = "H", ValueType = ValueType.Scalar };
            var vector = new Quantity { ID = "V", ValueType = ValueType.Vector };

            var faces = new ExchangeIndex("k", scalar, solid, 0, 0);
            Assert.Equal(2, faces.ElementCount);
            // A scalar on polyhedra counts one value per face: 2 elements × 4 faces = 8.
            Assert.Equal(8, faces.ValueCount);

            var points = new ExchangeIndex("k", vector, Points(5), 7, 1);
            Assert.Equal(5, points.ValueCount);
            // Five points give five values, and a vector carries three components each, so the
            // length is 15. Rebuilding from the free-format text keeps that length.
            Assert.Equal(15, points.Length);
            Assert.Equal(15, new ExchangeIndex(points.ToFreeFormat).Length);
        }

        [Fact]
        public void ChildProcessLinesLandInLoggerFile()
        {
            string path = Path.Combine(TempDir(), "child.log");
            var logger = new LoggerProcess(path, "Status", "child", 7, ELogSeverity.Status);
            // Runs through /bin/sh, so the test needs a Unix-like shell. The command prints first,
            // an empty line, then second.
            var process = new Process
            {
                StartInfo = new ProcessStartInfo("/bin/sh", "-c \"echo first; echo; echo second\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                },
            };
            process.OutputDataReceived += logger.ProcessOutputHandler;
            process.Start();
            process.BeginOutputReadLine();
            // WaitForExit with no timeout also waits until redirected output has been read to the
            // end, so the handler has seen every line before the file is opened.
            process.WaitForExit();

            string[] lines = File.ReadAllLines(path);
            // Only two lines reach the file, so the empty output line writes nothing. The second
            // line carries the name given to the logger.
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("first", lines[0]);
            Assert.Contains("child", lines[1]);
            Assert.EndsWith("second", lines[1]);
        }
    }
}
