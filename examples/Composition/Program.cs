/*
 * Runs a chain of OpenMI components from the command line. Main loads each .omi file in argument
 * order, links the components, prepares them all, pulls values from the last one once per hour,
 * then finishes and disposes them all. Links are added before Prepare, and every component is
 * finished before any is disposed. It returns 1 when no file is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fenbeno.OpenMI.Sdk.Backbone;
using OpenMI.Standard;
using OpenWeb.Sdk;

namespace Composition
{
    /// <summary>
    /// Does a host's part for the components of the .omi files given: loads and links them in a
    /// chain, first output to next first input, and pulls the last one's first output at each
    /// hour of the first one's time horizon.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The host's own step through the time horizon, one hour.
        /// </summary>
        public const double Step = 1.0 / 24;

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Composition.exe component.omi [component.omi ...]");
                return 1;
            }
            List<ILinkableComponent> components = new List<ILinkableComponent>();
            foreach (string omi in args)
            {
                components.Add(Load(omi));
            }
            // The Trigger never supplies data; it only ends the last link, so that GetValues has a
            // link ID to ask by.
            string linkId = Link(components, new Trigger());
            foreach (ILinkableComponent component in components)
            {
                component.Prepare();
            }
            ILinkableComponent last = components[components.Count - 1];
            ITimeSpan horizon = components[0].TimeHorizon;
            // Starts one step after the horizon start; the half-step margin keeps the last hour
            // despite rounding from repeated adding. For a one-day horizon from day 0 to 1, time
            // runs 1/24, 2/24 ... 24/24, which is 24 pulls.
            for (double time = horizon.Start.ModifiedJulianDay + Step; time <= horizon.End.ModifiedJulianDay + Step / 2; time += Step)
            {
                Console.WriteLine("{0:F4}: {1}", time, Utilities.ToString(last.GetValues(new TimeStamp(time), linkId)));
            }
            foreach (ILinkableComponent component in components)
            {
                component.Finish();
            }
            foreach (ILinkableComponent component in components)
            {
                component.Dispose();
            }
            return 0;
        }

        public static ILinkableComponent Load(string omi)
        {
            FileInfo assembly;
            string type;
            // Utilities.Arguments reads the .omi file and returns the assembly and type through
            // out parameters.
            List<IArgument> arguments = Utilities.Arguments(new FileInfo(omi), out assembly, out type);
            ILinkableComponent component = Utilities.Instantiate(assembly, type);
            component.Initialize(arguments.ToArray());
            return component;
        }

        /// <summary>
        /// Links the chain and the last component to the trigger; returns the trigger link's id.
        /// </summary>
        public static string Link(List<ILinkableComponent> components, ILinkableComponent trigger)
        {
            for (int i = 0; i < components.Count; i++)
            {
                ILinkableComponent source = components[i];
                // The last component's link goes to the trigger, so n components give n links: A
                // and B give Link0 from A to B and Link1 from B to Trigger, and Link1 is returned.
                ILinkableComponent target = i + 1 < components.Count ? components[i + 1] : trigger;
                // Only exchange item 0 is used, so every component needs an output and each one
                // after the first needs an input.
                IOutputExchangeItem output = source.GetOutputExchangeItem(0);
                // The trigger has no input item, so the last link uses the source's own output
                // element set and quantity at both ends.
                IExchangeItem input = i + 1 < components.Count ? target.GetInputExchangeItem(0) : (IExchangeItem)output;
                ILink link = new Link(source, output.ElementSet, output.Quantity, target, input.ElementSet, input.Quantity, "Link" + i);
                // Both ends get the link, so each middle component holds one incoming and one
                // outgoing link.
                source.AddLink(link);
                target.AddLink(link);
            }
            return "Link" + (components.Count - 1);
        }

        /// <summary>
        /// The program's end of the last link; it only asks.
        /// </summary>
        public class Trigger : ILinkableComponent
        {
            public void Initialize(IArgument[] properties) { }
            public string ComponentID { get { return "Trigger"; } }
            public string ComponentDescription { get { return "Composition trigger"; } }
            public string ModelID { get { return "Trigger"; } }
            public string ModelDescription { get { return "Composition trigger"; } }
            public int InputExchangeItemCount { get { return 0; } }
            public int OutputExchangeItemCount { get { return 0; } }
            public IInputExchangeItem GetInputExchangeItem(int index) { return null; }
            public IOutputExchangeItem GetOutputExchangeItem(int index) { return null; }
            public ITimeSpan TimeHorizon { get { return null; } }
            public void AddLink(ILink link) { }
            public void RemoveLink(string linkID) { }
            public string Validate() { return ""; }
            public void Prepare() { }
            public IValueSet GetValues(ITime time, string linkID) { return null; }
            public ITimeStamp EarliestInputTime { get { return null; } }
            public void Finish() { }
            public void Dispose() { }
            public EventType GetPublishedEventType(int index) { return EventType.Informative; }
            public int GetPublishedEventTypeCount() { return 0; }
            public void SendEvent(IEvent Event) { }
            public void Subscribe(IListener listener, EventType eventType) { }
            public void UnSubscribe(IListener listener, EventType eventType) { }
        }
    }
}
