/*
 * Tests the SDK's client linkable component built from a model file, and the runtime data file
 * laid out from a set of links. Component takes its folder from ModelTests.Properties and loads
 * Client.dll from it, and Connect turns a pair of exchange items into a link. The first test
 * checks what the model yields and how added links are sorted into the incoming and outgoing sides
 * of the private linkage. The second fills a linkage by hand, writes RuntimeData to a temporary
 * file and reads it back, checking exchange keys, array positions, operations, user data,
 * properties, a regular grid and a file with a renamed section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fenbeno.OpenMI.Sdk.Backbone;
using OpenMI.Standard;
using OpenWeb.Sdk;
using OpenWeb.Sdk.DataOperations;
using Xunit;

namespace OpenWeb.Tests
{
    public class ClientTests
    {
        /// <summary>
        /// Only each exchange item's element set and quantity go into the link; the id is what the
        /// linkage keys the link by and what GetValues is later asked with.
        /// </summary>
        static Link Connect(ILinkableComponent source, IExchangeItem from, ILinkableComponent target, IExchangeItem to, string id)
        {
            return new Link(source, from.ElementSet, from.Quantity, target, to.ElementSet, to.Quantity, id);
        }

        /// <summary>
        /// The model is passed as the bare file name model.xml, and any extra arguments follow it
        /// in order.
        /// </summary>
        internal static OpenWeb.Sdk.LinkableComponent Component(string modelXml, params IArgument[] more)
        {
            var properties = ModelTests.Properties(modelXml);
            var component = new OpenWeb.Sdk.LinkableComponent(Path.Combine(properties["OpenWEB_SDK.ArgPath.LinkableComponent"], "Client.dll"));
            var args = new List<IArgument> { new Argument("OpenWEB_SDK.ArgFile.Model", "model.xml", false, "") };
            args.AddRange(more);
            component.Initialize(args.ToArray());
            return component;
        }

        [Fact]
        public void ComponentFromModelFileSortsLinksAndRefusesUnknownLink()
        {
            var component = Component(ModelTests.Model);
            var other = Component(ModelTests.Model);

            Assert.Equal("RS", component.ComponentID);
            Assert.Equal(1, component.InputExchangeItemCount);
            Assert.Equal(2, component.OutputExchangeItemCount);
            Assert.Equal("Area", component.GetOutputExchangeItem(0).ElementSet.ID);
            Assert.Equal(51545, component.TimeHorizon.End.ModifiedJulianDay);

            // This incoming link has a null source element set, yet it is still filed under
            // LinksIn, carrying the target input's user data.
            component.AddLink(new Link(other, null, component.GetInputExchangeItem(0).Quantity, component,
                component.GetInputExchangeItem(0).ElementSet, component.GetInputExchangeItem(0).Quantity, "in"));
            component.AddLink(Connect(component, component.GetOutputExchangeItem(0), other, other.GetInputExchangeItem(0), "out"));
            // _linkage is private and read through reflection, so renaming that field breaks this
            // test.
            var linkage = (Linkage)typeof(OpenWeb.Sdk.LinkableComponent)
                .GetField("_linkage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(component);
            // The component is the target of "in" and the source of "out", so each link lands on
            // one side only; qin and qout are the user data of the linked exchange items.
            Assert.Equal(new[] { "in" }, linkage.LinksIn.Keys);
            Assert.Equal("qin", linkage.LinksIn["in"].TargetUserData[0].Value);
            Assert.Equal(new[] { "out" }, linkage.LinksOut.Keys);
            Assert.Equal("qout", linkage.LinksOut["out"].SourceUserData[0].Value);

            var e = Assert.Throws<ExceptionSdk>(() => component.GetValues(new TimeStamp(51544.5), "nowhere"));
            Assert.Contains("nowhere", e.Message);
        }

        /// <summary>
        /// Replaces the model's closing tag, so the model gains a regular 3 × 2 grid element set
        /// with origin (100, 50) and spacing 10 by 5, a second input item on element set 2, and a
        /// third output item on the grid whose variable keeps its braces.
        /// </summary>
        const string GridOutput = @"
  <element_set index='3' id='Grid' element_type='XYPoint'>
    <factory type='OpenWeb.Sdk.ElementSetFactoryGrid'>
      <argument key='type' value='OpenWeb.Sdk.ElementSetGridRegular'/><argument key='N' value='3'/><argument key='M' value='2'/>
      <argument key='OriginX' value='100'/><argument key='OriginY' value='50'/><argument key='dX' value='10'/><argument key='dY' value='5'/>
    </factory>
  </element_set>
  <input_exchange_item index='2' quantity_index='1' element_set_index='2'><user key='variable' value='rain'/></input_exchange_item>
  <output_exchange_item index='3' quantity_index='1' element_set_index='3'><user key='variable' value='{reach}_level'/></output_exchange_item>
</norreto_sdk_model>";

        [Fact]
        public void RuntimeDataFileRoundTripAndGrids()
        {
            var component = Component(ModelTests.Model.Replace("</norreto_sdk_model>", GridOutput));
            var other = Component(ModelTests.Model);
            // The links go into a fresh Linkage rather than into the component, so RuntimeData
            // sees exactly these four; AddLink is told the owning component, which decides each
            // link's in or out side.
            var linkage = new Linkage();
            var inNodes = Connect(other, other.GetOutputExchangeItem(1), component, component.GetInputExchangeItem(0), "in1");
            var inArea = Connect(other, other.GetOutputExchangeItem(0), component, component.GetInputExchangeItem(1), "in2");
            var outArea = Connect(component, component.GetOutputExchangeItem(0), other, other.GetOutputExchangeItem(0), "out");
            // The output's first offered operation is attached without being initialised, so the
            // arguments written are the ones it already holds.
            IDataOperation operation = component.GetOutputExchangeItem(0).GetDataOperation(0);
            outArea.AddDataOperation(operation);
            var outGrid = Connect(component, component.GetOutputExchangeItem(2), other, other.GetInputExchangeItem(0), "grid");
            foreach (var link in new[] { inNodes, inArea, outArea, outGrid })
                linkage.AddLink(link, component);
            var factories = new List<IDataOperationRuntimeFactory> { new OpenWeb.Sdk.DataOperations.Dalrinex.Factory(null) };
            var properties = new Dictionary<string, string> { { "OpenWEB_SDK.ArgDouble.InvalidDataValue", "-1" } };

            // Initialise(properties, linkage, factories) lays out the arrays and FileContents
            // serialises them; Initialise(path) rebuilds the same data from that file.
            var written = new RuntimeData(null);
            written.Initialise(properties, linkage, factories);
            string path = Path.GetTempFileName();
            File.WriteAllText(path, written.FileContents());
            var read = new RuntimeData(null);
            read.Initialise(path);

            // In: a size of 3 with in2 starting at 2 means in1 takes slots 0 and 1 and the one
            // Area element takes slot 2. Out: the grid's 6 elements fill slots 1 to 6 after the
            // Area output at 0, giving 7.
            Assert.Equal(3, read.ArraySizeIn);
            Assert.Equal(7, read.ArraySizeOut);
            // Exchange keys join the link id, quantity id and element set id, as in in2.Flow.Area.
            Assert.Equal("in2.Flow.Area", read.ExchangeIdsIn["in2.Flow.Area"].UniqueKey);
            Assert.Equal(2, read.ExchangeIndexsIn["in2.Flow.Area"].ArrayIndexStart);
            Assert.Equal(1, read.ExchangeIndexsIn["in2.Flow.Area"].ArrayIndexTime);
            Assert.Equal(new[] { "OpenWeb.Sdk.DataOperation.IntervalLinearConversion" }, read.ExchangeDataOperations["out.Flow.Area"]);
            // The operation's arguments round-trip unchanged, including an empty value such as
            // Max.
            Assert.Equal(written.GetDataOperationArguments("out.Flow.Area", operation.ID),
                read.GetDataOperationArguments("out.Flow.Area", operation.ID));
            Assert.Equal("", read.GetDataOperationArguments("out.Flow.Area", operation.ID)["OpenWEB_SDK.ArgDouble.Max"]);
            Assert.Equal("2", read.GetDataOperationArguments("out.Flow.Area", operation.ID)["OpenWEB_SDK.ArgDouble.A"]);
            Assert.Equal("rain", read.UserDataIn["in2.Flow.Area"][0].Value);
            Assert.Equal("qout", read.UserDataOut["out.Flow.Area"][0].Value);
            // User data passes through as text, so the braces in {reach}_level are not expanded.
            Assert.Equal("{reach}_level", read.UserDataOut["grid.Flow.Grid"][0].Value);
            Assert.Equal("-1", read.Properties["OpenWEB_SDK.ArgDouble.InvalidDataValue"]);

            // Only the grid output yields a source grid, with 6 = N 3 × M 2 elements; the last
            // one, index 5, lies at x = 100 + 2 × 10 = 120.
            IGrid grid = Assert.Single(read.GetRuntimeInitialisedSourceIGrids());
            Assert.Equal(6, grid.ElementCount);
            Assert.Equal(120, grid.GetX(5));
            Assert.Equal(1, grid.ExchangeIndex.ArrayIndexStart);
            double[] values = new double[7];
            // Calls that pass 3 or 2 as a grid index, which lie past the ranges of a 3 × 2 grid,
            // throw IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => grid.ArraySetValue(3, 0, 1, ref values));
            Assert.Throws<IndexOutOfRangeException>(() => grid.ArrayGetValue(0, 2, ref values));

            // Renaming the quoted UserDataIn key makes reading fail with a plain Exception whose
            // inner exception names the missing key.
            File.WriteAllText(path, written.FileContents().Replace("\"UserDataIn\"", "\"UserDataInn\""));
            var e = Assert.Throws<Exception>(() => new RuntimeData(null).Initialise(path));
            Assert.Contains("UserDataIn", e.InnerException.Message);
        }
    }
}
