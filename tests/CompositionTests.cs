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
            return ((ScalarSet)component.GetValues(new TimeStamp(time), linkId)).data.Select(v => Math.Round(v, 6)).ToArray();
        }

        static void End(params ILinkableComponent[] components)
        {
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
            string trigger = Composition.Program.Link(components, new Composition.Program.Trigger());
            components.ForEach(c => c.Prepare());

            // RS gives k after step k, with nothing linked into it; CS gives 2 * that + k.
            Assert.Equal(new[] { 3.0, 3 }, Values(components[1], 51544 + 1.0 / 24, trigger));
            Assert.Equal(new[] { 6.0, 6 }, Values(components[1], 51544 + 2.0 / 24, trigger));
            End(components.ToArray());
        }

        [Fact]
        public void AddGroupsJoinsReachesBothWays()
        {
            ILinkableComponent groups = Composition.Program.Load(ExampleOmi("AddGroups"));
            Assert.Equal(3, groups.InputExchangeItemCount);
            IInputExchangeItem groupIn = groups.GetInputExchangeItem(2);
            IOutputExchangeItem groupOut = groups.GetOutputExchangeItem(2);
            Assert.Equal("Group: Flow (XYPoint)", groupIn.ElementSet.ID);
            Assert.Equal(3, groupIn.ElementSet.ElementCount);
            Assert.Equal(3, groupOut.ElementSet.ElementCount);

            var source = new ComponentRunTests.Source { Count = 3 };
            groups.AddLink(new Link(source, groupIn.ElementSet, groupIn.Quantity, groups, groupIn.ElementSet, groupIn.Quantity, "in"));
            groups.AddLink(new Link(groups, groupOut.ElementSet, groupOut.Quantity, source, groupOut.ElementSet, groupOut.Quantity, "out"));
            groups.Prepare();

            // each member's values reach the engine: 2 * input + 1 after the first step
            Assert.Equal(new[] { 21.0, 221, 421 }, Values(groups, 51544 + 1.0 / 24, "out"));
            End(groups);
        }

        [Fact]
        public void IndirectAppliesEachOutputLinksOwnOperations()
        {
            ILinkableComponent indirect = Composition.Program.Load(ExampleOmi("Indirect"));
            IInputExchangeItem input = indirect.GetInputExchangeItem(0);
            IOutputExchangeItem output = indirect.GetOutputExchangeItem(0);
            var source = new ComponentRunTests.Source();
            indirect.AddLink(new Link(source, input.ElementSet, input.Quantity, indirect, input.ElementSet, input.Quantity, "in"));
            foreach (int factor in new[] { 10, 100 })
            {
                var link = new Link(indirect, output.ElementSet, output.Quantity, source, output.ElementSet, output.Quantity, "out" + factor);
                IDataOperation operation = indirect.GetOutputExchangeItem(0).GetDataOperation(0);
                operation.Initialize(new IArgument[] { new Argument("OpenWEB_SDK.ArgDouble.A", factor.ToString(), false, "") });
                link.AddDataOperation(operation);
                indirect.AddLink(link);
            }
            indirect.Prepare();

            Assert.Equal(new[] { 210.0, 2210 }, Values(indirect, 51544 + 1.0 / 24, "out10"));
            Assert.Equal(new[] { 2100.0, 22100 }, Values(indirect, 51544 + 1.0 / 24, "out100"));
            End(indirect);
        }
    }
}
