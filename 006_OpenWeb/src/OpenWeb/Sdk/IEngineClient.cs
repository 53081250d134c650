/*
 * Declares the engine client a linkable component uses: Initialize takes properties, the
 * component, its linkage, data operation factories and a logger, and the other members cover time
 * stepping, current and needed times, and setting or getting values by link, quantity and element
 * set.
 */
using System.Collections.Generic;
using OpenMI.Standard;
using OpenWeb.Sdk.DataOperations;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Client side of an engine, as used by a linkable component
    /// </summary>
    public interface IEngineClient
    {
        void Initialize(Dictionary<string, string> properties,
                        ILinkableComponent linkableComponent,
                        ILinkage linkage,
                        List<IDataOperationRuntimeFactory> dataOperationFactories,
                        ILogger logger);

        ITimeStamp GetEarliestNeededTime();

        ITimeStamp GetCurrentTime();

        void DoTimeStep();

        ITimeStamp GetInputTime(string linkID, string QuantityID, string ElementSetID);

        void SetValues(string linkID, string QuantityID, string ElementSetID, IValueSet values);

        IValueSet GetValues(string linkID, string QuantityID, string ElementSetID);

        /// <summary>
        /// Overload that fetches the values for a link at a given time stamp.
        /// </summary>
        IValueSet GetValues(ITimeStamp time, string linkID);

        double MissingValueDefinition
        {
            get;
        }

        void Finish();

        void Dispose();

        ILogger Logger
        {
            get;
        }
    }
}
