/*
 * Keeps a list of listeners for each event type and passes each event to the listeners registered
 * for its type, in the order they subscribed. The constructor fills a fixed list of seven
 * advertised event types, which callers read by index and count; Subscribe and SendEvent do not
 * check against that list. The static Send builds a backbone Event for a linkable component, adds
 * an optional string or value set as a text attribute, and hands the event to that component's own
 * SendEvent rather than to an Events instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Fenbeno.OpenMI.Sdk.Backbone;
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    class Events : IPublisher
    {
        public Events()
        {
            // The order of these seven adds decides which type GetPublishedEventType returns for
            // each index from 0 to 6.
            _types.Add(OpenMI.Standard.EventType.GlobalProgress);
            _types.Add(OpenMI.Standard.EventType.DataChanged);
            _types.Add(OpenMI.Standard.EventType.Informative);
            _types.Add(OpenMI.Standard.EventType.SourceAfterGetValuesCall);
            _types.Add(OpenMI.Standard.EventType.SourceBeforeGetValuesReturn);
            _types.Add(OpenMI.Standard.EventType.TargetAfterGetValuesReturn);
            _types.Add(OpenMI.Standard.EventType.TargetBeforeGetValuesCall);
        }

        public OpenMI.Standard.EventType GetPublishedEventType(int index)
        {
            // Any index outside 0 to 6 makes the list throw ArgumentOutOfRangeException.
            return _types[index];
        }

        public int GetPublishedEventTypeCount()
        {
            return _types.Count;
        }

        public void SendEvent(OpenMI.Standard.IEvent Event)
        {
            // An event whose type has never had a subscriber is dropped without any error.
            if (_events.ContainsKey(Event.Type))
            {
                foreach(OpenMI.Standard.IListener iListener in _events[Event.Type])
                {
                    iListener.OnEvent(Event);
                }
            }
        }

        public void Subscribe(OpenMI.Standard.IListener listener, OpenMI.Standard.EventType eventType)
        {
            if (!_events.ContainsKey(eventType))
            {
                // A type's list is created on its first subscription and is kept even after every
                // listener has unsubscribed.
                _events.Add(eventType, new List<OpenMI.Standard.IListener>());
            }
            // There is no duplicate check, so a listener subscribed twice is called twice for each
            // event.
            _events[eventType].Add(listener);
        }

        public void UnSubscribe(OpenMI.Standard.IListener listener, OpenMI.Standard.EventType eventType)
        {
            if (_events.ContainsKey(eventType))
            {
                // RemoveAll with listener.Equals removes every entry equal to the listener, so
                // repeated subscriptions all go in one call; an unknown type does nothing.
                _events[eventType].RemoveAll(listener.Equals);
            }
        }

        public static void Send(EventType eventType, ITimeStamp iTimeStamp, ILinkableComponent iLC, object obj)
        {
            Fenbeno.OpenMI.Sdk.Backbone.Event iEvent = new Fenbeno.OpenMI.Sdk.Backbone.Event(eventType);
            iEvent.Description = "OpenWeb.Sdk." + eventType.ToString();
            iEvent.Sender = iLC;
            iEvent.SimulationTime = iTimeStamp;

            if (obj == null)
            {
                // With no payload, the event goes out with only its description, sender and time
                // set.
                iLC.SendEvent(iEvent);
                return;
            }
            string comment = obj as string;
            if (comment != null)
            {
                iEvent.SetAttribute("Comment", comment);
                iLC.SendEvent(iEvent);
                return;
            }

            IScalarSet sSet = obj as IScalarSet;
            if (sSet != null)
            {
                // A scalar set becomes "S,", then the count, then each value with a trailing
                // comma; two scalars 1.5 and 2 give "S,2,1.5,2,".
                System.Text.StringBuilder sBuilder = new System.Text.StringBuilder("S,");
                sBuilder.AppendFormat("{0},", sSet.Count);
                for (int i=0; i < sSet.Count; i++)
                {
                    sBuilder.AppendFormat("{0},", sSet.GetScalar(i));
                }
                iEvent.SetAttribute("IValueSet", sBuilder.ToString());
                iLC.SendEvent(iEvent);
                return;
            }

            IVectorSet vSet = obj as IVectorSet;
            if (vSet != null)
            {
                // A vector set becomes "V,", then the count, then one bracketed x,y,z triple per
                // vector; one vector (1,2,3) gives "V,1,[1,2,3],".
                System.Text.StringBuilder sBuilder = new System.Text.StringBuilder("V,");
                sBuilder.AppendFormat("{0},", vSet.Count);
                IVector iv;
                for (int i = 0; i < vSet.Count; i++)
                {
                    iv = vSet.GetVector(i);
                    sBuilder.AppendFormat("[{0},{1},{2}],", iv.XComponent, iv.YComponent, iv.ZComponent);
                }
                iEvent.SetAttribute("IValueSet", sBuilder.ToString());
            }

            // The vector branch reaches this line, and so does any obj that is not a string, a
            // scalar set or a vector set; in that last case the event goes out with no attribute.
            iLC.SendEvent(iEvent);
        }

        private List<OpenMI.Standard.EventType> _types = new List<OpenMI.Standard.EventType>();
        /// <summary>
        /// Maps each event type to its listeners, kept in subscription order.
        /// </summary>
        private Dictionary<OpenMI.Standard.EventType, List<OpenMI.Standard.IListener>> _events = new Dictionary<OpenMI.Standard.EventType, List<OpenMI.Standard.IListener>>();
    }
}
