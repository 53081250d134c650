using System;
using OpenMI;
using OpenMI.Standard;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk.DataOperations
{
    /// <summary>
    /// A data operation that can be cloned, with one copy per link, and that holds state for a run.
    /// </summary>
    public interface IDataOperationRuntime : IDataOperation, ICloneable
    {
        /// <summary>
        /// Initialise the run of the DataOperation.
        /// Called by the engine wrapper, after initialising the engine
        /// </summary>
        /// <param name="source">The ElementSet of the source, to do the mapping from</param>
        /// <param name="target">The ElementSet of the target, to do the mapping to </param>
        /// <param name="args">An array of other arguments</param>
        void InitialiseRun(IElementSet source, IElementSet target, IArgument[] args);

        /// <summary>
        /// Apply the transformation.
        /// </summary>
        /// <param name="values">The values to be transformed</param>
        /// <param name="timeCurrent">The time associated with the DataOperation (for transforms that are time-dependent) </param>
        /// <returns>The transformed values</returns>
        IValueSet Transform(IValueSet values, double timeCurrent);
    }
}
