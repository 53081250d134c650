namespace Fenbeno.OpenMI.Sdk.Wrapper
{
    /// <summary>
    /// Adds a time-buffered read of values to IEngine.
    /// </summary>
    public interface IAdvancedEngine : IEngine
    {
        /// <summary>
        /// Defines the interface for providing values in a time bufferred manner.
        /// An object implementing this interface should store a history of time stamps,
        /// which can be provided during this method call.
        /// </summary>
        TimeValueSet GetValues( string quantityID, string ElementSetID );
    }
}
