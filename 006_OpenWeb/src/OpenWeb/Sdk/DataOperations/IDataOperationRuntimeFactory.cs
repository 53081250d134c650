using OpenMI.Standard;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk.DataOperations
{
    /// <summary>
    /// Makes the runtime data operations by ID or by the type of the source element.
    /// </summary>
    public interface IDataOperationRuntimeFactory
    {
        /// <summary>
        /// A unique identification string
        /// </summary>
        string Id { get; }

        /// <summary>
        /// A short description, to present to the user
        /// </summary>
        string Description { get; }
        
        /// <summary>
        /// Check whether an identification string is recognised, and return an instance of the DataOperation if so
        /// </summary>
        /// <param name="id">The identification string</param>
        /// <returns>If the id is recognised, an instance of the DataOperation; otherwise null. Declared as DataOperation because the actual
        /// instance will be runtime-aware</returns>
        IDataOperationRuntime GetIfIdReconised(string id);

        /// <summary>
        /// Return DataOperations that apply to the ElementType of the source
        /// </summary>
        /// <param name="type">The type of the element of the source</param>
        /// <returns>One or more DataOperations</returns>
        IDataOperationRuntime[] GetBySourceElementType(ElementType type);
    }
}
