/*
 * Wraps an inner linkable component, reached through the base wrapper, and adds combined exchange
 * items that each stand for several of the inner component's input or output items sharing a
 * quantity and element type. Initialize first lets the base load the inner component. It then
 * sorts and groups the inner inputs and outputs, builds one combined element set for each group of
 * two or more members, and appends these after the inner items in the exchange item lists. AddLink
 * expands a link to a combined item into one internal link per group member. GetValues either
 * slices incoming values across those internal links or concatenates the values they return, in
 * the same member order, which keeps value positions aligned with element positions in the
 * combined set.
 */
using System.Collections.Generic;
using OpenMI.Standard;
using Fenbeno.OpenMI.Sdk.Backbone;
using System.Text;
using System.Text.RegularExpressions;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Class that contains a LinkableComponent and merge ExchangeItems based on a set of regular expression patterns
    /// </summary>
    public class LinkableComponentAddGroups : LinkableComponentIndirect
    {
        /// <summary>
        /// Logging in this LC
        /// </summary>
        public const string _argKeyLogger = "OpenWEB.AddedExchangeGroups.ArgFile.Logger";
        /// <summary>
        /// Severity of logging in this LC
        /// </summary>
        public const string _argKeyLoggerSeverity = "OpenWEB.AddedExchangeGroups.Arg.LoggerSeverity";
        /// <summary>
        /// Regular Expression, -> create new SourceExchangeItem from existing SourceExchangeItems defined by pattern
        /// E.g. catchments that has output flow diffuse/surface/subsurface 
        /// (e.g.  pattern (.*)[.](.*)[.]diffuse[.](surface|subsurface) with two group matches, is consolidated into a 
        /// source element set of combined elements named after the matched groups)
        /// </summary>
        public const string _argKeyRegexElementSetSources = "OpenWEB.AddedExchangeGroups.Arg.RegexElementSetSources";
        /// <summary>
        /// Regular Expression, -> create new TargetExchangeItem from existing TargetExchangeItems defined by pattern
        /// </summary>
        public const string _argKeyRegexElementSetTargets = "OpenWEB.AddedExchangeGroups.Arg.RegexElementSetTargets";

        /// <summary>
        /// Combined items keyed by group key; a link reaches the group code only if its element set
        /// ID equals one of these keys.
        /// </summary>
        private Dictionary<string, IExchangeItem> _newTargets = new Dictionary<string, IExchangeItem>();
        private Dictionary<string, IExchangeItem> _newSources = new Dictionary<string, IExchangeItem>();

        /// <summary>
        /// Collect items that matches the same letters. E.g "flow" or "diffuse/.../..."
        /// </summary>
        private Dictionary<string, List<IExchangeItem>> _targetGroups = new Dictionary<string, List<IExchangeItem>>();
        /// <summary>
        /// Output counterpart of _targetGroups: the original items behind each combined source, in
        /// the order their elements were copied into it.
        /// </summary>
        private Dictionary<string, List<IExchangeItem>> _sourceGroups = new Dictionary<string, List<IExchangeItem>>();

        /// <summary>
        /// Snapshots of the dictionary values, so that an exchange item index past the inner count
        /// maps to a fixed position; filled once by NewTargets and NewSources.
        /// </summary>
        private IExchangeItem[] _newTargetsArray;
        private IExchangeItem[] _newSourcesArray;

        /// <summary>
        /// Groups link
        /// </summary>
        private Dictionary<string, List<ILink>> _newLinks = new Dictionary<string, List<ILink>>();

        /// <summary>
        /// Linear search of the stored arguments: the first argument with the key wins, and null
        /// means absent. _args is filled by base.Initialize, so this returns null until that has
        /// run.
        /// </summary>
        private string GetArg(string key)
        {
            foreach (IArgument argument in _args)
            {
                if (argument.Key == key)
                {
                    return argument.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies every element of a set into new Element objects with their vertices and faces, so
        /// the combined set holds its own elements rather than the inner component's.
        /// </summary>
        private List<Element> GetElements(IElementSet iFrom)
        {
            List<Element> elements = new List<Element>(iFrom.ElementCount);
            for (int i = 0; i < iFrom.ElementCount; i++)
            {
                // Careful we must recreate the element set, so that the references back to the source are not carried over
                // - there are check
                string id = string.Format("{0}.{1}", iFrom.ID, iFrom.GetElementID(i));
                // Prefixing the set ID keeps element IDs distinct across merged sets: element "e3"
                // of set "c1" becomes "c1.e3".
                Element element = new Element(id);
                for (int v = 0; v < iFrom.GetVertexCount(i); v++)
                {
                    element.AddVertex(new Vertex(iFrom.GetXCoordinate(i, v), iFrom.GetYCoordinate(i, v), iFrom.GetZCoordinate(i, v)));
                }
                for (int f = 0; f < iFrom.GetFaceCount(i); f++)
                {
                    // Face entries are vertex index lists; they stay valid because the vertices
                    // were added above in the same order as in the source set.
                    element.AddFace(iFrom.GetFaceVertexIndices(i, f));
                }
                elements.Add(element);
            }
            return elements;
        }

        /// <summary>
        /// Group keys contain only the quantity and element type; the sort keeps the matching sets
        /// of one quantity and type in one run, so each direction has one group per key.
        /// </summary>
        private string Key(IQuantity quantity, IElementSet elementSet)
        {
            // For quantity "Flow" on XYPolygon elements this gives "Group: Flow (XYPolygon)";
            // AddLink recomputes it from a link's quantity and element set to find the group
            // members.
            return string.Format("Group: {0} ({1})", quantity.ID, elementSet.ElementType);
        }

        /// <summary>
        /// Create the new groups
        /// </summary>
        /// <param name="isTarget">true if needed for changing arg for RegexElementSet</param>
        /// <param name="items">All the real exchange items</param>
        /// <param name="newItems">Accumulator for the new groups</param>
        /// <param name="newItemsBases">Accumulator for the groups that the new group holds exchange items for</param>
        private void AddGroups(bool isTarget, List<IExchangeItem> items, Dictionary<string, IExchangeItem> newItems, Dictionary<string, List<IExchangeItem>> newItemsBases)
        {
            // An empty list would make items[0] below fail, and there is nothing to group.
            if (items.Count < 1)
            {
                return;
            }

            List<List<IExchangeItem>> groups = new List<List<IExchangeItem>>();
            SortExchangeItems iComparerExchange = new SortExchangeItems();
            // A missing pattern leaves the comparer without a regex, and then any two items of one
            // quantity and element type count as matching.
            string regex = isTarget ? GetArg(_argKeyRegexElementSetTargets) : GetArg(_argKeyRegexElementSetSources);
            iComparerExchange.SetRegexElementSet(regex);
            // Sorted by quantity and element set type, the sets that match the pattern first
            items.Sort(iComparerExchange);
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("Sorted original list");
            foreach (IExchangeItem exchangeItem in items)
            {
                stringBuilder.AppendLine(SortExchangeItems.Key(exchangeItem));
            }
            Log(ELogSeverity.Debug2, stringBuilder.ToString());
            { // Find ElementSets to be combined
                // Streamline elementsets of each quantity
                groups.Add(new List<IExchangeItem>());
                // Grouping is a single pass over the sorted list, so it depends on the sort
                // placing the members of one group next to each other.
                groups[0].Add(items[0]);
                {
                    for (int i = 1; i < items.Count; i++)
                    {
                        // Each item is compared with the first member of the current group, not
                        // with its neighbour. Example: for Flow on polygons with a pattern
                        // matching c1 and c2 but not c3, the sorted order c1, c2, c3 yields groups
                        // [c1, c2] and [c3], because c3 fails the pattern.
                        if (!iComparerExchange.Matches(groups[groups.Count - 1][0], items[i]))
                        {
                            groups.Add(new List<IExchangeItem>());
                        }
                        groups[groups.Count - 1].Add(items[i]);
                    }
                    stringBuilder = new StringBuilder();
                    stringBuilder.AppendLine("Groups:");
                    foreach (List<IExchangeItem> exchangeItems in groups)
                    {
                        stringBuilder.AppendFormat("#{0} \"{1}\", \"{2}\": ", exchangeItems.Count, exchangeItems[0].Quantity.ID, exchangeItems[0].ElementSet.ElementType);
                        foreach (IExchangeItem exchangeItem2 in exchangeItems)
                        {
                            stringBuilder.AppendFormat("\"{0}\", ", exchangeItem2.ElementSet.ID);
                        }
                        stringBuilder.AppendLine();
                    }
                    Log(ELogSeverity.Debug1, stringBuilder.ToString());

                    // Construct new exchange items
                    foreach (List<IExchangeItem> exchangeItems in groups)
                    {
                        // Single-item groups, including every item whose set fails the pattern,
                        // are left as they are and get no combined item.
                        if (exchangeItems.Count >= 2)
                        {
                            IExchangeItem exchangeItem;
                            string key = Key(exchangeItems[0].Quantity, exchangeItems[0].ElementSet);
                            // The combined set is built with the group key and the first member's
                            // element type. Its elements follow member order, then element order
                            // within each member, and GetValues relies on that order when slicing.
                            ElementSet combinedElementSet = new ElementSet("Combination ElementSet"
                                , key
                                , exchangeItems[0].ElementSet.ElementType
                                , new SpatialReference(""));
                            foreach (IExchangeItem iExchangeItem in exchangeItems)
                            {
                                foreach (Element element in GetElements(iExchangeItem.ElementSet))
                                {
                                    combinedElementSet.AddElement(element);
                                }
                            }
                            // Targets become input items and sources become output items; both
                            // reuse the first member's quantity object, since all members share
                            // its ID.
                            if (isTarget)
                            {
                                InputExchangeItem inputExchangeItem = new InputExchangeItem();
                                {
                                    inputExchangeItem.Quantity = exchangeItems[0].Quantity;
                                    inputExchangeItem.ElementSet = combinedElementSet;
                                    exchangeItem = inputExchangeItem;
                                }
                            }
                            else
                            {
                                OutputExchangeItem outputExchangeItem = new OutputExchangeItem();
                                {
                                    outputExchangeItem.Quantity = exchangeItems[0].Quantity;
                                    outputExchangeItem.ElementSet = combinedElementSet;
                                    exchangeItem = outputExchangeItem;
                                }
                            }
                            // Keys do not repeat: a quantity and element type has one run of
                            // matching sets.
                            newItems.Add(key, exchangeItem);
                            // Stores the member list itself, which AddLink later walks to create
                            // internal links in the same order as the elements copied above.
                            newItemsBases.Add(key, exchangeItems);
                        }
                    }
                    stringBuilder = new StringBuilder();
                    stringBuilder.AppendLine("New Groups");
                    foreach (KeyValuePair<string, IExchangeItem> kvp in newItems)
                    {
                        stringBuilder.AppendLine(string.Format("{0} = {1} members", kvp.Key, kvp.Value.ElementSet.ElementCount));
                    }
                    Log(ELogSeverity.Status, stringBuilder.ToString());
                }
            }
        }

        private void NewTargets()
        {
            Log(ELogSeverity.Progress, "Generating new Target groups");
            List<IExchangeItem> targetExchangeItems = new List<IExchangeItem>();
            // Reads the inner component's inputs through base, so the combined items being built
            // are not counted among them.
            for (int input = 0; input < base.InputExchangeItemCount; input++)
            {
                targetExchangeItems.Add(base.GetInputExchangeItem(input));
            }
            AddGroups(true, targetExchangeItems, _newTargets, _targetGroups);
            // The array copy fixes the index order used by GetInputExchangeItem.
            _newTargetsArray = new IExchangeItem[_newTargets.Count];
            _newTargets.Values.CopyTo(_newTargetsArray, 0);
        }

        private void NewSources()
        {
            Log(ELogSeverity.Progress, "Generating new Source groups");
            List<IExchangeItem> targetExchangeItems = new List<IExchangeItem>();
            for (int input = 0; input < base.OutputExchangeItemCount; input++)
            {
                targetExchangeItems.Add(base.GetOutputExchangeItem(input));
            }
            AddGroups(false, targetExchangeItems, _newSources, _sourceGroups);
            _newSourcesArray = new IExchangeItem[_newSources.Count];
            _newSources.Values.CopyTo(_newSourcesArray, 0);
        }

        //********************Initialize*****************************
        public override void Initialize(IArgument[] properties)
        {
            // Must run first: it instantiates the inner component and fills _args, which GetArg
            // and the grouping below read.
            base.Initialize(properties);
            // Optional: Check if the logger file has been set
            string logger = GetArg(_argKeyLogger);
            // When this logger key is set, its logger replaces any logger the base created; the
            // severity is applied only if its own key is present.
            if (logger != null)
            {
                _logger = new LoggerFile(logger);
                string severity = GetArg(_argKeyLoggerSeverity);
                if (severity != null)
                {
                    _logger.Severity = severity;
                }
            }
            // Targets are grouped before sources; the two runs are independent, each using its own
            // pattern argument.
            NewTargets();
            NewSources();
        }

        //********************InputExchangeItemCount*****************************
        public override int InputExchangeItemCount
        {
            // Inner items come first, then combined ones: with 5 inner inputs and 2 groups the
            // count is 7, and indices 5 and 6 are the groups.
            get { return base.InputExchangeItemCount + _newTargets.Count; }
        }
        //********************GetInputExchangeItem*****************************
        public override IInputExchangeItem GetInputExchangeItem(int index)
        {
            if (index >= base.InputExchangeItemCount)
            {
                // With 5 inner inputs, index 6 reads _newTargetsArray[1].
                return (IInputExchangeItem)_newTargetsArray[index - base.InputExchangeItemCount];
            }
            else
            {
                return base.GetInputExchangeItem(index);
            }
        }

        //********************OutputExchangeItemCount*****************************
        public override int OutputExchangeItemCount
        {
            get { return base.OutputExchangeItemCount + _newSources.Count; }
        }
        //********************GetOutputExchangeItem*****************************
        public override IOutputExchangeItem GetOutputExchangeItem(int index)
        {
            // Same layout as inputs: indices past the inner count address _newSourcesArray.
            if (index >= base.OutputExchangeItemCount)
            {
                return (IOutputExchangeItem)_newSourcesArray[index - base.OutputExchangeItemCount];
            }
            else
            {
                return base.GetOutputExchangeItem(index);
            }
        }
        //********************GetValues*****************************
        public override IValueSet GetValues(ITime time, string linkID)
        {
            string linkIdExt = ExternalLinkId(linkID);
            // The inner component calls with an internal ID such as "L.2.Internal", which is
            // reduced to "L" to find the external link and its group.
            if (!_newLinks.ContainsKey(linkIdExt))
            {
                // Not an group -> apply to base
                return base.GetValues(time, linkIdExt);
            }
            // Branches by direction. As a target, this serves the inner component's request for
            // one member's share; as a source, it assembles a combined value set for the outside.
            ILink link = _linksExternal[linkIdExt];
            if (link.TargetComponent == this)
            {
                { // start of accumulations
                    // itemFirstIndex sums the element counts of the internal links before the
                    // requested one; itemsCount stays -1 if no internal link has the requested ID.
                    int itemFirstIndex = 0;
                    int itemsCount = -1;
                    // Example: members with 3, 4 and 2 elements and a request on the second
                    // internal link give itemFirstIndex 3 and itemsCount 4.
                    foreach (ILink _link in _newLinks[linkIdExt])
                    {
                        // Count before inner links, to not depend on the count on the actual look up at inner link
                        // - search the corresponding link
                        if (_link.ID == linkID)
                        {
                            itemsCount = _link.TargetElementSet.ElementCount;
                            break;
                        }
                        itemsCount = -1;
                        itemFirstIndex += _link.TargetElementSet.ElementCount;
                    }
                    if (itemsCount < 0)
                    {
                        throw new ExceptionSdk("Internal In link not found");
                    }
                    // What the current value of the outside world(source to this LC)
                    IValueSet iValueSet = link.SourceComponent.GetValues(time, linkIdExt);
                    // Any value set that is not scalar is cast to a vector set. The slice assumes
                    // the outside source returns one value per element of the combined set, in
                    // element order.
                    if (iValueSet is IScalarSet)
                    {
                        IScalarSet iValueScalarSet = (IScalarSet)iValueSet;
                        List<double> scalar = new List<double>(iValueScalarSet.Count);
                        for (int scalarIndex = 0; scalarIndex < iValueScalarSet.Count; scalarIndex++)
                        {
                            scalar.Add(iValueScalarSet.GetScalar(scalarIndex));
                        }
                        // With the example numbers this returns values 3 to 6, the share of the
                        // second member.
                        return new ScalarSet(scalar.GetRange(itemFirstIndex, itemsCount).ToArray());
                    }
                    else
                    {
                        IVectorSet iValueVectorSet = (IVectorSet)iValueSet;
                        List<Vector> vector = new List<Vector>(iValueVectorSet.Count);
                        for (int vectorIndex = 0; vectorIndex < iValueVectorSet.Count; vectorIndex++)
                        {
                            vector.Add(new Vector(iValueVectorSet.GetVector(vectorIndex)));
                        }
                        return new VectorSet(vector.GetRange(itemFirstIndex, itemsCount).ToArray());
                    }
                }
            }
            else
            {
                // Combined output: the values from each member's internal link are appended in
                // member order, matching the element order of the combined set.
                if (link.SourceComponent == this)
                {
                    // Concatenate the values of the internal links
                    if (link.SourceQuantity.ValueType == ValueType.Scalar)
                    {
                        List<double> scalar = new List<double>();
                        Log(ELogSeverity.Debug2, string.Format("Delegating link {0} to {1} internal links", linkIdExt, _newLinks[linkIdExt].Count));
                        // Each call goes to base.GetValues with the internal link ID, which
                        // fetches that member's values from the inner component. Data operations
                        // are keyed by external link ID, so none run per member; they are applied
                        // once to the whole set below.
                        foreach (ILink _link in _newLinks[linkIdExt])
                        {
                            IScalarSet _iLCScalar = base.GetValues(time, _link.ID) as IScalarSet;
                            Log(ELogSeverity.Debug2, string.Format("Internal link {0} Count {1} Value(0) = {2}, doubles count = {3}", _link.ID, _iLCScalar.Count, _iLCScalar.GetScalar(0), scalar.Count));
                            for (int iLCItem = 0; iLCItem < _iLCScalar.Count; iLCItem++)
                            {
                                scalar.Add(_iLCScalar.GetScalar(iLCItem));
                            }
                        }
                        // The data operations set up in Prepare run on the concatenated set,
                        // looked up by the external link.
                        return ApplyDataOperations(time, linkID, new ScalarSet(scalar.ToArray()));
                    }
                    else
                    {
                        List<Vector> vector = new List<Vector>();
                        foreach (ILink _link in _newLinks[linkIdExt])
                        {
                            IVectorSet _iLCVector = base.GetValues(time, _link.ID) as IVectorSet;
                            for (int iLCItem = 0; iLCItem < _iLCVector.Count; iLCItem++)
                            {
                                vector.Add(new Vector(_iLCVector.GetVector(iLCItem)));
                            }
                        }
                        return ApplyDataOperations(time, linkID, new VectorSet(vector.ToArray()));
                    }
                }
                else
                {
                    throw new ExceptionSdk("Trying to add invalid link");
                }
            }
        }
        //********************AddLink*****************************
        public override void AddLink(ILink link)
        {
            // A link is a group link when its target or source element set ID equals a group key;
            // all other links go to the base, which creates a single internal link.
            if (!_newTargets.ContainsKey(link.TargetElementSet.ID) && !_newSources.ContainsKey(link.SourceElementSet.ID))
            {
                // No special element sets -> pass thru
                base.AddLink(link);
                return;
            }
            // At lease one of the elementsets are used in groups
            int internalLinkCount = 0;
            List<ILink> iLinkInternals = new List<ILink>();
            // One internal link is created per group member, each carrying that member's original
            // element set and quantity between this wrapper and the inner component.
            if (link.TargetComponent == this)
            {
                string targetQuantityKey = Key(link.TargetQuantity, link.TargetElementSet);
                Log(ELogSeverity.Debug2, "Target key = " + targetQuantityKey);
                foreach (IExchangeItem iExchangeItem in _targetGroups[targetQuantityKey])
                {
                    // IDs count from 1, e.g. "L.1.Internal", "L.2.Internal"; the base uses index 0
                    // for its single link.
                    iLinkInternals.Add(new Fenbeno.OpenMI.Sdk.Backbone.Link(
                        this
                        , iExchangeItem.ElementSet
                        , iExchangeItem.Quantity//TargetQuantity
                        , _iInnerLC
                        , iExchangeItem.ElementSet
                        , iExchangeItem.Quantity//TargetQuantity
                        , InternalLinkId(link.ID, ++internalLinkCount)));
                }
            }
            else
                if (link.SourceComponent == this)
                {
                    string sourceQuantityKey = Key(link.SourceQuantity, link.SourceElementSet);
                    Log(ELogSeverity.Debug2, "Source key = " + sourceQuantityKey);
                    // Does not work if we invoke GetValues with Target and outside components
                    foreach (IExchangeItem iExchangeItem in _sourceGroups[sourceQuantityKey])
                    {
                        iLinkInternals.Add(new Fenbeno.OpenMI.Sdk.Backbone.Link(
                            _iInnerLC
                            , iExchangeItem.ElementSet
                            , iExchangeItem.Quantity//SourceQuantity
                            , this
                            , iExchangeItem.ElementSet
                            , iExchangeItem.Quantity//SourceQuantity
                            , InternalLinkId(link.ID, ++internalLinkCount)));
                    }
                }
                else
                {
                    throw new ExceptionSdk("Trying to add invalid link");
                }
            // The external link is registered under its own ID, while the internal links go into
            // _linksInternal under their internal IDs, unlike the base, which keys them by
            // external ID.
            _linksExternal.Add(link.ID, link);
            // One IExternal link goes to either one newTargets or many _targetGroup using the same pattern
            _newLinks.Add(link.ID, iLinkInternals);
            // Each internal link is both given to the inner component and recorded, so that
            // base.GetValues and RemoveLink can resolve it.
            foreach (ILink _link in iLinkInternals)
            {
                _iInnerLC.AddLink(_link);
                _linksInternal.Add(_link.ID, _link);
            }
        }

        //********************RemoveLink*****************************
        public override void RemoveLink(string linkID)
        {
            // Handles both shapes: a pass-through link is stored in _linksInternal under its
            // external ID, and a group link under each internal ID listed in _newLinks.
            _linksExternal.Remove(linkID);
            if (_linksInternal.ContainsKey(linkID))
            {
                _iInnerLC.RemoveLink(_linksInternal[linkID].ID);
                _linksInternal.Remove(linkID);
            }
            if (_newLinks.ContainsKey(linkID))
            {
                foreach (ILink _link in _newLinks[linkID])
                {
                    _iInnerLC.RemoveLink(_link.ID);
                    _linksInternal.Remove(_link.ID);
                }
                _newLinks.Remove(linkID);
            }
        }

        #region IComparer
        /// <summary>
        /// Sort According To Quantity, The ElementSet type,
        ///  and then such that not identical exchange items are defined by pattern equal
        /// </summary>
        private class SortExchangeItems : IComparer<IExchangeItem>
        {
            /// <summary>
            /// Null when no pattern was set, which makes every set count as matching.
            /// </summary>
            private Regex _regexElementSet;

            public void SetRegexElementSet(string pattern)
            {
                if (pattern != null)
                {
                    _regexElementSet = new Regex(pattern);
                }
            }

            /// <summary>
            /// Readable key used only for the debug listing; ordering uses SortKey.
            /// </summary>
            public static string Key(IExchangeItem x)
            {
                return string.Format("{0}.{1}.{2}", x.Quantity.ID, x.ElementSet.ElementType, x.ElementSet.ID);
            }

            /// <summary>
            /// Two items belong together only when their quantity ID and element type agree and, if
            /// a pattern is set, both set IDs match it.
            /// </summary>
            public bool Matches(IExchangeItem x, IExchangeItem y)
            {
                if (x.Quantity.ID != y.Quantity.ID)
                {
                    return false;
                }
                if (x.ElementSet.ElementType != y.ElementSet.ElementType)
                {
                    return false;
                }
                if (_regexElementSet == null)
                {
                    return true;
                }
                return _regexElementSet.IsMatch(x.ElementSet.ID) && _regexElementSet.IsMatch(y.ElementSet.ID);
            }

            public int Compare(IExchangeItem x, IExchangeItem y)
            {
                // Ordinal-insensitive culture comparison of the composite key; it defines the
                // adjacency that grouping depends on. Within a quantity and element type, the sets
                // that match the pattern come before those that do not.
                return SortKey(x).CompareTo(SortKey(y));
            }

            private string SortKey(IExchangeItem x)
            {
                // The 0/1 flag places matching sets first within a quantity and type:
                // "Flow.XYPolygon.0.c1" sorts before "Flow.XYPolygon.1.c3".
                bool matches = _regexElementSet == null || _regexElementSet.IsMatch(x.ElementSet.ID);
                return string.Format("{0}.{1}.{2}.{3}", x.Quantity.ID, x.ElementSet.ElementType, matches ? 0 : 1, x.ElementSet.ID);
            }
        }

        #endregion
    }
}
