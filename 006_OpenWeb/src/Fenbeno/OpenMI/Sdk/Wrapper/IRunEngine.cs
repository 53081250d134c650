using System.Collections;
using OpenMI.Standard;

namespace Fenbeno.OpenMI.Sdk.Wrapper
{
    /// <summary>
    /// Defines the interface that any run engine must implement to host a model to be used in a composition.
    /// </summary>
    public interface IRunEngine
    {
        /// <summary>
        /// Makes the engine initialize (using the contents of the passed file path), ready for use in a composition.
        /// </summary>
        /// <param name="properties">Properties needed by the engine to initialize</param>
        void Initialize(Hashtable properties);

        /// <summary>
        /// Allows the engine to perform cleanup actions after a computation has finished successfully.
        /// </summary>
        void Finish();

        /// <summary>
        /// Called when the engine is no longer needed. This is when any files should be closed etc.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Makes the model perform a single time step
        /// </summary>
        bool PerformTimeStep();

        /// <summary>
        /// Retrieves the current time, this is the time of the most recently
        /// completed time step.
        /// </summary>
        ITime GetCurrentTime();

        /// <summary>
        /// Defines the interface for providing values in a point based manner. The method assumes that the
        /// caller is able to provide time, place and value information for the critical control volume.
        /// </summary>
        /// <returns> Value pair with time, place and value information or null if the model isn't able to
        /// retrieve the request or if the method isn't implemented.</returns>
        ITime GetInputTime(string QuantityID, string ElementSetID);

        /// <summary>
        /// Defines the interface for providing the needed backward time stamp from the linked provider to the
        /// caller. The time stamp describes how much ammunition the receiver needs to guarantee a convergent
        /// and non-unstable solution of the current time step.
        /// </summary>
        /// <returns>The earliest noteded time for the next time step
        /// or null if the method isn't implemented.</returns>
        ITimeStamp GetEarliestNeededTime();

        /// <summary>
        /// Send time-series of values to the composition
        /// </summary>
        /// <param name="QuantityID">What the data is (e.g. "Precipitation")</param>
        /// <param name="ElementSetID">where the data is (e.g. "GridElements")</param>
        /// <param name="values">The data itself</param>
        void SetValues(string QuantityID, string ElementSetID, IValueSet values);

        /// <summary>
        /// Returns the values for one quantity on one element set, the counterpart of SetValues.
        /// </summary>
        IValueSet GetValues(string QuantityID, string ElementSetID);

        /// <summary>
        /// Define the value for missing values
        ///</summary> 
        double GetMissingValueDefinition();

        /// <summary>
        /// Gets the global ID for the run-engine of this model
        /// </summary>
        /// <returns>ID for the run-engine of this model</returns>
        string GetComponentID();

        /// <summary>
        /// Define the description for the component in the rich text syntax.
        /// </summary>
        /// <returns> Description with rich text</returns>
        string GetComponentDescription();
    }
}
