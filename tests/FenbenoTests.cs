/*
 * Checks three pieces of the wrapper backbone: conversion between calendar dates and Modified
 * Julian Days, value equality of data operations, and SmartInputLink moving a source component's
 * values into an engine. The nested Engine and Component fakes record what they are handed, so
 * each assertion reads the recorded state after the call under test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenbeno.OpenMI.Sdk.Backbone;
using Fenbeno.OpenMI.Sdk.DevelopmentSupport;
using Fenbeno.OpenMI.Sdk.Wrapper;
using OpenMI.Standard;
using Xunit;

namespace OpenWeb.Tests
{
    public class FenbenoTests
    {
        [Fact]
        public void CalendarConverterKnownDateAndRoundTrip()
        {
            // A date at midnight has no day fraction, so its Modified Julian Day comes out as a
            // whole number.
            Assert.Equal(51544.0, CalendarConverter.Gregorian2ModifiedJulian(new DateTime(2000, 1, 1)));

            var date = new DateTime(2021, 3, 4, 18, 0, 0);
            double mjd = CalendarConverter.Gregorian2ModifiedJulian(date);
            // Eighteen hours is 0.75 of a day, a fraction a double holds exactly, so both the
            // forward value and the round trip back to the same DateTime can be compared with
            // plain equality.
            Assert.Equal(59277.75, mjd);
            Assert.Equal(date, CalendarConverter.ModifiedJulian2Gregorian(mjd));
        }

        [Fact]
        public void EqualDataOperationsAreOneKey()
        {
            var first = new DataOperation("Op");
            first.AddArgument(new Argument("A", "2", false, ""));
            var second = new DataOperation("Op");
            second.AddArgument(new Argument("A", "2", false, ""));

            Assert.Equal(first, second);
            // The set keeps a single entry only if equal operations also give equal hash codes, so
            // this checks GetHashCode as well as Equals.
            Assert.Single(new HashSet<DataOperation> { first, second });
        }

        /// <summary>
        /// The caller's engine: answers an input time and keeps what it is given.
        /// </summary>
        class Engine : IRunEngine
        {
            public IValueSet Received;
            /// <summary>
            /// Joins the quantity and element set IDs with a slash, so one string shows which
            /// target the values arrived for.
            /// </summary>
            public string ReceivedFor;
            public void Initialize(Hashtable properties) { }
            public void Finish() { }
            public void Dispose() { }
            public bool PerformTimeStep() { return true; }
            public ITime GetCurrentTime() { return new TimeStamp(51544); }
            public ITime GetInputTime(string QuantityID, string ElementSetID) { return new TimeStamp(51545); }
            public ITimeStamp GetEarliestNeededTime() { return null; }
            public void SetValues(string QuantityID, string ElementSetID, IValueSet values) { Received = values; ReceivedFor = QuantityID + "/" + ElementSetID; }
            public IValueSet GetValues(string QuantityID, string ElementSetID) { return null; }
            /// <summary>
            /// The test expects the source's -999 to reach SetValues as this -1 and to be flagged
            /// invalid there.
            /// </summary>
            public double GetMissingValueDefinition() { return -1; }
            public string GetComponentID() { return "engine"; }
            public string GetComponentDescription() { return ""; }
        }

        /// <summary>
        /// Stands in for both source and target. GetValues hands back whatever Values holds for any
        /// time or link, and the other interface members are empty stubs.
        /// </summary>
        class Component : LinkableComponent, ILinkableComponent
        {
            public IValueSet Values;
            public List<IEvent> Events = new List<IEvent>();
            public IValueSet GetValues(ITime time, string linkID) { return Values; }
            /// <summary>
            /// Records each event instead of passing it on, so the test can check which events the
            /// link raised and in what order.
            /// </summary>
            public override void SendEvent(IEvent Event) { Events.Add(Event); }
            public void Initialize(IArgument[] properties) { }
            public string ComponentID { get { return ""; } }
            public string ComponentDescription { get { return ""; } }
            public string ModelID { get { return ""; } }
            public string ModelDescription { get { return ""; } }
            public int InputExchangeItemCount { get { return 0; } }
            public int OutputExchangeItemCount { get { return 0; } }
            public IInputExchangeItem GetInputExchangeItem(int index) { return null; }
            public IOutputExchangeItem GetOutputExchangeItem(int index) { return null; }
            public ITimeSpan TimeHorizon { get { return null; } }
            public void AddLink(ILink link) { }
            public void RemoveLink(string linkID) { }
            public string Validate() { return ""; }
            public void Prepare() { }
            public ITimeStamp EarliestInputTime { get { return null; } }
            public void Finish() { }
            public void Dispose() { }
        }

        class Listener : IListener { public void OnEvent(IEvent Event) { } }

        [Fact]
        public void SmartInputLinkPassesSourceValuesToEngineMarkingMissing()
        {
            var source = new Component { Values = new ScalarSet(new[] { 1.5, -999, 3.0 }) };
            var target = new Component();
            target.Subscribe(new Listener(), EventType.TargetBeforeGetValuesCall);
            var quantity = new Quantity { ID = "Flow" };
            // One element set and one quantity serve both ends of the link.
            var elements = new ElementSet("", "Nodes", ElementType.XYPoint, null);
            var link = new Link(source, elements, quantity, target, elements, quantity, "L1");
            var engine = new Engine();

            // UpdateInput pulls the source's values through the link and passes them to the
            // engine's SetValues. The target raises events around the pull.
            new SmartInputLink(engine, link).UpdateInput();

            var got = (ScalarSet)engine.Received;
            Assert.Equal("Flow/Nodes", engine.ReceivedFor);
            Assert.Equal(new[] { 1.5, -1, 3.0 }, got.data);
            Assert.True(got.IsValid(0));
            Assert.False(got.IsValid(1));
            Assert.Equal(new[] { EventType.TargetBeforeGetValuesCall, EventType.TargetAfterGetValuesReturn },
                target.Events.ConvertAll(e => e.Type).ToArray());
        }
    }
}
