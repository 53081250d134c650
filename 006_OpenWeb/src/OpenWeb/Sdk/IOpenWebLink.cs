using OpenMI.Standard;
using OpenWeb.Sdk.DataOperations;
using OpenWeb.Sdk;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// An extension of ILink, to permit access to user data
    /// </summary>
    public interface IOpenWebLink : ILink
    {
        /// <summary>
        /// Uses a list rather than a dictionary, so order is kept and duplicate keys are allowed.
        /// </summary>
        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> SourceUserData { get; }
        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>> TargetUserData { get; }
    }
}
