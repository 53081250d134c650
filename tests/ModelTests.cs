/*
 * Loads a model description through ModelXML and checks what it yields: component identity, time
 * horizon, exchange items with their element geometry and user data, and grid element sets built
 * by a factory. It also checks how ModelXML handles a missing quantity, a shared-read lock and a
 * deleted file. Properties writes the XML into a fresh temporary directory and returns the file
 * and directory arguments that point at it. Load passes them to ModelXML together with the
 * Dalrinex data-operation factory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using OpenMI.Standard;
using OpenWeb.Sdk;
using OpenWeb.Sdk.DataOperations;
using Xunit;
using ValueType = OpenMI.Standard.ValueType;

namespace OpenWeb.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// Written with single quotes to fit the verbatim string; Properties turns them into double
        /// quotes before saving. File indices count from 1 and the API counts from 0. So element 2
        /// (Node2) is API element 1, whose vertex is coord 2 at x 10, and coord 4 of the Cell
        /// polygon carries z 2.
        /// </summary>
        internal const string Model = @"<norreto_sdk_model component_id='RS' component_description='River' model_id='RS model' model_description='Reach'
    time_horizon_start_julian='51544' time_horizon_end_julian='51545'>
  <coord index='1' x='0' y='0'/><coord index='2' x='10' y='0'/><coord index='3' x='10' y='10'/><coord index='4' x='0' y='10' z='2'/>
  <element index='1' id='Node1' indices='1'/><element index='2' id='Node2' indices='2'/>
  <element index='3' id='Cell' indices='1,2,3,4'/>
  <element_set index='1' id='Nodes' element_type='XYPoint' indices='1,2'/>
  <element_set index='2' id='Area' element_type='XYPolygon' indices='3'/>
  <data_operation index='1' id='OpenWeb.Sdk.DataOperation.IntervalLinearConversion'>
    <argument key='OpenWEB_SDK.ArgDouble.A' value='2' read_only='false' description='factor'/>
  </data_operation>
  <quantity index='1' id='Flow' value_type='1'><dimension powers='3,0,-1,0,0,0,0,0'/><unit id='m3/s'><conversion_si offset='0' factor='1'/></unit></quantity>
  <quantity index='2' id='Wind' value_type='2'/>
  <input_exchange_item index='1' quantity_index='1' element_set_index='1'><user key='variable' value='qin'/></input_exchange_item>
  <output_exchange_item index='1' quantity_index='1' element_set_index='2' data_operation_indices='1'><user key='variable' value='qout'/></output_exchange_item>
  <output_exchange_item index='2' quantity_index='2' element_set_index='1'/>
</norreto_sdk_model>";

        /// <summary>
        /// Each call makes its own GUID-named directory, so tests do not share a model file. The
        /// model argument is a bare file name, and the path argument is the directory it lies in.
        /// Every single quote becomes a double quote, so the XML must not rely on apostrophes.
        /// </summary>
        internal static Dictionary<string, string> Properties(string modelXml)
        {
            string dir = Path.Combine(Path.GetTempPath(), "openweb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "model.xml"), modelXml.Replace('\'', '"'));
            return new Dictionary<string, string>
            {
                { "OpenWEB_SDK.ArgFile.Model", "model.xml" },
                { "OpenWEB_SDK.ArgPath.LinkableComponent", dir },
            };
        }

        static ModelXML Load(string modelXml, LoggerCache logger = null)
        {
            return new ModelXML(Properties(modelXml), new List<IDataOperationRuntimeFactory> { new OpenWeb.Sdk.DataOperations.Dalrinex.Factory(null) }, logger);
        }

        [Fact]
        public void ModelFileGivesIdentityHorizonAndExchangeItems()
        {
            ModelXML model = Load(Model);

            Assert.Equal("RS", model.ComponentId);
            Assert.Equal("Reach", model.ModelDescription);
            Assert.Equal(51544, model.TimeHorizon.Start.ModifiedJulianDay);
            Assert.Equal(51545, model.TimeHorizon.End.ModifiedJulianDay);
            Assert.Equal(1, model.GetInputExchangeItemCount());
            Assert.Equal(2, model.GetOutputExchangeItemCount());

            IInputExchangeItem input = model.GetInputExchangeItem(0);
            Assert.Equal("Flow", input.Quantity.ID);
            Assert.Equal("Nodes", input.ElementSet.ID);
            Assert.Equal(2, input.ElementSet.ElementCount);
            Assert.Equal(10, input.ElementSet.GetXCoordinate(1, 0));

            IOutputExchangeItem area = model.GetOutputExchangeItem(0);
            Assert.Equal(ElementType.XYPolygon, area.ElementSet.ElementType);
            // The Cell polygon uses all four coords. Vertex 3 is coord 4, whose z is 2, and its
            // single face lists vertices 0 to 3 in order.
            Assert.Equal(4, area.ElementSet.GetVertexCount(0));
            Assert.Equal(2, area.ElementSet.GetZCoordinate(0, 3));
            Assert.Equal(new[] { 0, 1, 2, 3 }, area.ElementSet.GetFaceVertexIndices(0, 0));
            // Output item 2 uses quantity 2, and the test expects its value_type 2 to read as
            // Vector.
            Assert.Equal(ValueType.Vector, model.GetOutputExchangeItem(1).Quantity.ValueType);

            // User data is looked up by quantity and element set ID: the source side serves output
            // items and the target side serves input items.
            Assert.Equal(new[] { new KeyValuePair<string, string>("variable", "qout") }, model.GetUserDataSource("Flow", "Area"));
            Assert.Equal("qin", model.GetUserDataTarget("Flow", "Nodes")[0].Value);
        }

        [Fact]
        public void ItemOfUnknownQuantityIsNullAndTheRestLoads()
        {
            // Adds a second input item that points at quantity 9, which the model does not define.
            // The item is still counted but comes back null, and the first item loads as before.
            ModelXML model = Load(Model.Replace("<output_exchange_item index='2'", "<input_exchange_item index='2' quantity_index='9' element_set_index='1'/><output_exchange_item index='2'"));

            Assert.Equal(2, model.GetInputExchangeItemCount());
            Assert.Equal("Nodes", model.GetInputExchangeItem(0).ElementSet.ID);
            Assert.Null(model.GetInputExchangeItem(1));
        }

        [Fact]
        public void ModelFileThatOthersMayOnlyReadLoads()
        {
            var properties = Properties(Model);
            string path = Path.Combine(properties["OpenWEB_SDK.ArgPath.LinkableComponent"], "model.xml");
            // Holds the file open while letting others only read it, so ModelXML must open it for
            // reading alone. With no data-operation factories, the identity still loads.
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Equal("RS", new ModelXML(properties, new List<IDataOperationRuntimeFactory>(), null).ComponentId);
            }
        }

        [Fact]
        public void ModelFileGoneLeavesModelEmpty()
        {
            var logger = new LoggerCache();
            var properties = Properties(Model);
            // The constructor succeeds and the file is deleted afterwards, yet every query comes
            // back empty and an error is logged. So the file is read on first use rather than in
            // the constructor, and a failed read leaves defaults instead of throwing.
            var model = new ModelXML(properties, new List<IDataOperationRuntimeFactory>(), logger);
            File.Delete(Path.Combine(properties["OpenWEB_SDK.ArgPath.LinkableComponent"], "model.xml"));

            Assert.Equal(0, model.GetInputExchangeItemCount());
            Assert.Null(model.ComponentId);
            Assert.True(logger.HasErrors);
        }

        /// <summary>
        /// {0} picks the grid element set type by its suffix, and {1} adds that type's arguments;
        /// the factory builds the elements instead of an indices list.
        /// </summary>
        const string GridModel = @"<norreto_sdk_model component_id='G'>
  <element_set index='1' id='Grid' element_type='XYPoint'>
    <factory type='OpenWeb.Sdk.ElementSetFactoryGrid'>
      <argument key='type' value='OpenWeb.Sdk.ElementSetGrid{0}'/>{1}
    </factory>
  </element_set>
  <quantity index='1' id='Level'/>
  <input_exchange_item index='1' quantity_index='1' element_set_index='1'/>
</norreto_sdk_model>";

        [Fact]
        public void GridFactoryMakesRegularAndCurvilinearGrids()
        {
            IElementSet regular = Load(string.Format(GridModel, "Regular",
                "<argument key='N' value='3'/><argument key='M' value='2'/><argument key='OriginX' value='100'/>" +
                "<argument key='OriginY' value='50'/><argument key='dX' value='10'/><argument key='dY' value='5'/>"))
                .GetInputExchangeItem(0).ElementSet;
            // A 3 by 2 grid gives 6 elements. Element 5 is column 2, row 1, so x = 100 + 2 × 10 =
            // 120 and y = 50 + 1 × 5 = 55, and its ID gives the column and row counted from 1.
            Assert.Equal(6, regular.ElementCount);
            Assert.Equal(120, regular.GetXCoordinate(5, 0));
            Assert.Equal(55, regular.GetYCoordinate(5, 0));
            Assert.Equal("3,2", regular.GetElementID(5));

            string vertices = Path.GetTempFileName();
            using (var writer = new BinaryWriter(File.Create(vertices)))
            {
                writer.Write(2);
                writer.Write(1);
                writer.Write(1.5); writer.Write(2.5);
                writer.Write(3.5); writer.Write(4.5);
            }
            IElementSet curvilinear = Load(string.Format(GridModel, "Curvilinear",
                "<argument key='N' value='2'/><argument key='M' value='1'/><argument key='VertexFile' value='" + vertices + "'/>"))
                .GetInputExchangeItem(0).ElementSet;
            Assert.Equal(2, curvilinear.ElementCount);
            Assert.Equal(3.5, curvilinear.GetXCoordinate(1, 0));
            Assert.Equal(4.5, curvilinear.GetYCoordinate(1, 0));
        }
    }
}
