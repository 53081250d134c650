/*
 * Carries an event's type, fixed at construction, plus a settable description, sender, simulation
 * time and string attributes.
 */
using System;
using System.Collections.Generic;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Backbone
{
	/// <summary>
	/// An event a component sends to its listeners, with optional named attributes.
	/// </summary>
	[Serializable]
	public class Event : IEvent
	{
		private EventType _type;
		private Dictionary<string, string> _attributes = new Dictionary<string, string>();

		public Event(EventType type)
		{
			_type = type;
		}

		public EventType Type { get { return _type; } }

		public string Description { get; set; }

		public ILinkableComponent Sender { get; set; }

		public ITimeStamp SimulationTime { get; set; }

		public void SetAttribute(string key, string value)
		{
			// Setting a key that already exists overwrites its value rather than throwing.
			_attributes[key] = value;
		}

		public string GetAttribute(string key)
		{
			string value;
			// A missing key gives null instead of throwing.
			return _attributes.TryGetValue(key, out value) ? value : null;
		}
	}
}
