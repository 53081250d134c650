/*
 * Wraps an ILink and adds the user data lists of its two ends. Every ILink member is passed
 * straight through to the wrapped link, so changes to that link show through this one. The lists
 * are held as given and either may be null; Linkage passes null for the end that is not its own
 * component.
 */
using System.Collections.Generic;
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// A host's link together with the model file's user data of its two exchange items.
    /// </summary>
    public class OpenWebLink : IOpenWebLink
    {
        private ILink _link;
        private List<KeyValuePair<string, string>> _sourceUserData;
        private List<KeyValuePair<string, string>> _targetUserData;

        public OpenWebLink(ILink link, List<KeyValuePair<string, string>> sourceUserData, List<KeyValuePair<string, string>> targetUserData)
        {
            _link = link;
            _sourceUserData = sourceUserData;
            _targetUserData = targetUserData;
        }

        public List<KeyValuePair<string, string>> SourceUserData { get { return _sourceUserData; } }

        public List<KeyValuePair<string, string>> TargetUserData { get { return _targetUserData; } }

        public string ID { get { return _link.ID; } }

        public ILinkableComponent SourceComponent { get { return _link.SourceComponent; } }

        public IElementSet SourceElementSet { get { return _link.SourceElementSet; } }

        public IQuantity SourceQuantity { get { return _link.SourceQuantity; } }

        public ILinkableComponent TargetComponent { get { return _link.TargetComponent; } }

        public IElementSet TargetElementSet { get { return _link.TargetElementSet; } }

        public IQuantity TargetQuantity { get { return _link.TargetQuantity; } }

        public int DataOperationsCount { get { return _link.DataOperationsCount; } }

        /// <summary>
        /// The index is passed through unchecked, so its valid range is whatever the wrapped link
        /// accepts.
        /// </summary>
        public IDataOperation GetDataOperation(int dataOperationIndex)
        {
            return _link.GetDataOperation(dataOperationIndex);
        }
    }
}
