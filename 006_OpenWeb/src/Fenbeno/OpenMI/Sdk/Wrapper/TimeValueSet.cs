using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Wrapper
{
    /// <summary>
    /// Combination class to simplify the return of multiple time values
    /// </summary>
    public class TimeValueSet
    {
        private ITime   _time;
        private IValueSet _valueSet;

        /// <summary>
        /// Time value constructor
        /// </summary>
        /// <param name="time"> OpenMI time info</param>
        /// <param name="valueSet">OpenMI value set</param>
        public TimeValueSet(ITime time, IValueSet valueSet)
        {
            // Both references are stored as given, with no copy and no null check, so later
            // changes to the time or value set show through these properties.
            _time = time;
            _valueSet = valueSet;
        }

        /// <summary>
        /// Time as a OpenMI Time
        /// </summary>
        public ITime Time
        {
            get { return _time; }
        }

        /// <summary>
        /// Value Set
        /// </summary>
        public IValueSet ValueSet
        {
            get { return _valueSet; }
        }
    }
}
