using System;
using OpenMI.Standard;
using Fenbeno.OpenMI.Sdk.Wrapper;
using Fenbeno.OpenMI.Sdk.Backbone;

namespace Fenbeno.OpenMI.Sdk.Wrapper
{
	/// <summary>
	/// Input link that gets the values from its source component, replaces
	/// invalid values by the engine's missing value definition and passes
	/// the result on to the engine.
	/// </summary>
	[Serializable]
	public class SmartInputLink:SmartLink
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SmartInputLink(IRunEngine engine, ILink link)
		{
			_link = link;
			_engine = engine;
		}

		/// <summary>
		/// This method gets the values from its source, if it
		/// is being requested. Sends an event before and after
		/// the GetValues call.
		/// </summary>
		public virtual void UpdateInput()
		{
			// A null time means the engine wants no input now. In that case nothing is fetched and
			// no events are sent.
			ITime time = _engine.GetInputTime(link.TargetQuantity.ID, link.TargetElementSet.ID);
			if (time != null)
			{
				SendEvent(EventType.TargetBeforeGetValuesCall, link.TargetComponent);
				// The source result must be an IScalarSet, otherwise the cast throws.
				IScalarSet temp = (IScalarSet)link.SourceComponent.GetValues(
						time, link.ID);
				double mv = _engine.GetMissingValueDefinition();
				// newValue is built from temp, and then each invalid entry is overwritten with the
				// engine's missing value.
				ScalarSet newValue = new ScalarSet(temp);
				for (int j = 0; j < temp.Count; j++)
				{
					if (!temp.IsValid(j))
						newValue.data[j] = mv;
				}
				newValue.MissingValueDefinition = mv;
				// The epsilon scales with the missing value. For example, mv = -999 gives
				// -9.99e-8, and mv = 0 gives 0.
				newValue.CompareDoublesEpsilon = mv / 1e+10;
				// The after-return event is sent before SetValues, so listeners are notified
				// before the engine receives the values.
				SendEvent(EventType.TargetAfterGetValuesReturn, link.TargetComponent);
				Engine.SetValues(link.TargetQuantity.ID, link.TargetElementSet.ID, newValue);
			}
		}

		public void SendEvent(EventType eventType, ILinkableComponent sender)
		{
			// avoid possible performance penalty
			if (((LinkableComponent) link.TargetComponent).HasListeners())
			{
				Event e = new Event(eventType);
				e.Description = eventType.ToString();
				e.Sender = sender;
				ITime t = _engine.GetCurrentTime();
				if (t is ITimeStamp)
				{
					e.SimulationTime = t as ITimeStamp;
				}
				else
				{
					// Any time that is not a time stamp is treated as an ITimeSpan, and its end is
					// used as the event time.
					e.SimulationTime = (_engine.GetCurrentTime() as ITimeSpan).End;
				}
				link.TargetComponent.SendEvent(e);
			}
		}
	}
}
