/*
 * Runs the example host's compositions and the SDK's wrapper components. Components are loaded
 * from .omi files through Composition.Program.Load and linked either by Composition.Program.Link
 * with a Trigger or by hand to ComponentRunTests.Source. They are then prepared, read through
 * Values and closed by End. Expected outputs are traced from the engine rule 2 × input + step
 * number. The tests also check how AddGroups joins matching element sets into one group item, and
 * that Indirect keeps each output link's own operation.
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
    /// Compositions as the example host runs them, and the SDK's wrapper components.
    /// </summary>
    public class CompositionTests
    {
        static string ExampleOmi(string name)
        {
            return ServerTests.Output(Path.Combine("examples", "Composition"), name + ".omi");
        }

        static double[] Values(ILinkableComponent component, double time, string linkId)
        {
            // Values are rounded to six decimals so that the exact comparisons in the asserts
            // tolerate rounding in the engine.
            return ((ScalarSet)component.GetValues(new TimeStamp(time), linkId)).data.Select(v => Math.Round(v, 6)).ToArray();
        }

        static void End(params ILinkableComponent[] components)
        {
            // Every component is finished before the first one is disposed; merging the two loops
            // would dispose some components while others still had Finish to run.
            foreach (ILinkableComponent component in components) component.Finish();
            foreach (ILinkableComponent component in components) component.Dispose();
        }

        [Fact]
        public void ClientRSFeedsClientCS()
        {
            var components = new List<ILinkableComponent>
            {
                Composition.Program.Load(ComponentRunTests.Omi("004_ElneRaOpenMIClientRS", "ClientRS")),
                Composition.Program.Load(ComponentRunTests.Omi("008_ElneRaOpenMIClientCS", "ClientCS")),
            };
            // Returns the id of the trigger's link, which components[1] is then asked with.
            string trigger = Composition.Program.Link(components, new Composition.Program.Trigger());
            components.ForEach(c => c.Prepare());

            // RS gives k after step k, with nothing linked into it; CS gives 2 * that + k.
            Assert.Equal(new[] { 3.0, 3 }, Values(components[1], 51544 + 1.0 / 24, trigger));
            // Step 1 gives 2 × 1 + 1 = 3 and step 2 gives 2 × 2 + 2 = 6, the same for both
            // elements since nothing feeds RS.
            Assert.Equal(new[] { 6.0, 6 }, Values(components[1], 51544 + 2.0 / 24, trigger));
            End(components.ToArray());
        }

        [Fact]
        public void AddGroupsJoinsReachesBothWays()
        {
            ILinkableComponent groups = Composition.Program.Load(ExampleOmi("AddGroups"));
            // The group item sits at index 2, after the other two inputs, and its element set
            // joins 3 elements.
            Assert.Equal(3, groups.InputExchangeItemCount);
            IInputExchangeItem groupIn = groups.GetInputExchangeItem(2);
            IOutputExchangeItem groupOut = groups.GetOutputExchangeItem(2);
            Assert.Equal("Group: Flow (XYPoint)", groupIn.ElementSet.ID);
            Assert.Equal(3, groupIn.ElementSet.ElementCount);
            Assert.Equal(3, groupOut.ElementSet.ElementCount);

            // With Count 3 the source gives 10, 110 and 210 at hour 1, so the engine returns 21,
            // 221 and 421, one value per member.
            var source = new ComponentRunTests.Source { Count = 3 };
            groups.AddLink(new Link(source, groupIn.ElementSet, groupIn.Quantity, groups, groupIn.ElementSet, groupIn.Quantity, "in"));
            groups.AddLink(new Link(groups, groupOut.ElementSet, groupOut.Quantity, source, groupOut.ElementSet, groupOut.Quantity, "out"));
            groups.Prepare();

            // each member's values reach the engine: 2 * input + 1 after the first step
            Assert.Equal(new[] { 21.0, 221, 421 }, Values(groups, 51544 + 1.0 / 24, "out"));
            End(groups);
        }

        [Fact]
        public void AddGroupsJoinsMatchingSetsAroundOthers()
        {
            var properties = ModelTests.Properties(@"<norreto_sdk_model component_id='Sets'>
  <coord index='1' x='0' y='0'/><element index='1' id='Node' indices='1'/>
  <element_set index='1' id='A1' element_type='XYPoint' indices='1'/><element_set index='2' id='A2' element_type='XYPoint' indices='1'/>
  <element_set index='3' id='B' element_type='XYPoint' indices='1'/>
  <element_set index='4' id='C1' element_type='XYPoint' indices='1'/><element_set index='5' id='C2' element_type='XYPoint' indices='1'/>
  <quantity index='1' id='Flow'/>
  <input_exchange_item index='1' quantity_index='1' element_set_index='1'/><input_exchange_item index='2' quantity_index='1' element_set_index='2'/>
  <input_exchange_item index='3' quantity_index='1' element_set_index='3'/>
  <input_exchange_item index='4' quantity_index='1' element_set_index='4'/><input_exchange_item index='5' quantity_index='1' element_set_index='5'/>
</norreto_sdk_model>");
            // The wrapper is set up directly with the wrapped assembly and type, the pattern of
            // target sets to group, and the model file by full path. ^[AC][0-9]$ picks A1, A2, C1
            // and C2 but not B, so the group skips a set that lies between its members.
            var groups = new LinkableComponentAddGroups();
            groups.Initialize(new IArgument[]
            {
                new Argument(LinkableComponentIndirect._argKeyAssembly, ServerTests.Output("004_ElneRaOpenMIClientRS", "ElneRa.OpenMI.ClientRS.dll"), false, ""),
                new Argument(LinkableComponentIndirect._argKeyType, "ElneRa.OpenMI.ClientRS.LinkableComponent", false, ""),
                new Argument(LinkableComponentAddGroups._argKeyRegexElementSetTargets, "^[AC][0-9]$", false, ""),
                new Argument("OpenWEB_SDK.ArgFile.Model", Path.Combine(properties["OpenWEB_SDK.ArgPath.LinkableComponent"], "model.xml"), false, ""),
            });

            // Five model items plus one group item give 6; the group comes last and holds the 4
            // matched one-element sets.
            Assert.Equal(6, groups.InputExchangeItemCount);
            IInputExchangeItem group = groups.GetInputExchangeItem(5);
            Assert.Equal(4, group.ElementSet.ElementCount);

            // a grouped link taken away can be given again
            var link = new Link(new ComponentRunTests.Source(), group.ElementSet, group.Quantity, groups, group.ElementSet, group.Quantity, "in");
            // Re-adding under the same id after RemoveLink must succeed; this test checks only
            // that bookkeeping and never prepares.
            groups.AddLink(link);
            groups.RemoveLink("in");
            groups.AddLink(link);
        }

        [Fact]
        public void IndirectAppliesEachOutputLinksOwnOperations()
        {
            ILinkableComponent indirect = Composition.Program.Load(ExampleOmi("Indirect"));
            IInputExchangeItem input = indirect.GetInputExchangeItem(0);
            IOutputExchangeItem output = indirect.GetOutputExchangeItem(0);
            var source = new ComponentRunTests.Source();
            indirect.AddLink(new Link(source, input.ElementSet, input.Quantity, indirect, input.ElementSet, input.Quantity, "in"));
            // Each pass takes the output's first offered operation and initialises only A, so the
            // two links carry different factors.
            foreach (int factor in new[] { 10, 100 })
            {
                var link = new Link(indirect, output.ElementSet, output.Quantity, source, output.ElementSet, output.Quantity, "out" + factor);
                IDataOperation operation = indirect.GetOutputExchangeItem(0).GetDataOperation(0);
                operation.Initialize(new IArgument[] { new Argument("OpenWEB_SDK.ArgDouble.A", factor.ToString(), false, "") });
                link.AddDataOperation(operation);
                indirect.AddLink(link);
            }
            indirect.Prepare();

            // The result is A × v with no offset: 10 × 21 = 210 and 10 × 221 = 2210, 100 × 21 =
            // 2100, so the links do not share one operation's arguments.
            Assert.Equal(new[] { 210.0, 2210 }, Values(indirect, 51544 + 1.0 / 24, "out10"));
            Assert.Equal(new[] { 2100.0, 22100 }, Values(indirect, 51544 + 1.0 / 24, "out100"));
            End(indirect);
        }
    }
}
