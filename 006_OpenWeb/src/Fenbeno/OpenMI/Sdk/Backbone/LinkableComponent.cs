/*
 * Keeps a listener list per event type. Subscribe creates a type's list on first use, SendEvent
 * delivers to the list matching the event's type, and UnSubscribe removes one entry.
 */
using System;
using System.Collections.Generic;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// Publisher part of a linkable component: keeps the listeners of each event type, so a
	/// caller can skip building events nobody listens to.
	/// </summary>
	[Serializable]
	public abstract class LinkableComponent : IPublisher
	{
		/// <summary>
		/// A type's list is never removed, even when unsubscribing empties it, so HasListeners must
		/// check counts, not keys.
		/// </summary>
		private Dictionary<EventType, List<IListener>> _listeners = new Dictionary<EventType, List<IListener>>();

		public bool HasListeners()
		{
			foreach (List<IListener> listeners in _listeners.Values)
			{
				if (listeners.Count > 0)
					return true;
			}
			return false;
		}

		public virtual EventType GetPublishedEventType(int providedEventTypeIndex)
		{
			// The index runs over every EventType value, in the order Enum.GetValues returns them.
			return (EventType)Enum.GetValues(typeof(EventType)).GetValue(providedEventTypeIndex);
		}

		public virtual int GetPublishedEventTypeCount()
		{
			return Enum.GetValues(typeof(EventType)).Length;
		}

		public virtual void SendEvent(IEvent Event)
		{
			List<IListener> listeners;
			if (_listeners.TryGetValue(Event.Type, out listeners))
			{
				// Iterates a copy, so a listener that subscribes or unsubscribes inside OnEvent
				// does not break the loop; the change applies from the next event.
				foreach (IListener listener in listeners.ToArray())
					listener.OnEvent(Event);
			}
		}

		public virtual void Subscribe(IListener listener, EventType eventType)
		{
			if (!_listeners.ContainsKey(eventType))
				_listeners.Add(eventType, new List<IListener>());
			// Duplicates are not checked: subscribing twice delivers each event twice, and one
			// UnSubscribe removes only one entry.
			_listeners[eventType].Add(listener);
		}

		public virtual void UnSubscribe(IListener listener, EventType eventType)
		{
			List<IListener> listeners;
			if (_listeners.TryGetValue(eventType, out listeners))
				listeners.Remove(listener);
		}
	}
}
