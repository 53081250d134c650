/*
 * Holds the per-run configuration of a linked model: property strings, the input and output
 * exchange items with their identifiers and their slices of flat value arrays, the data operation
 * IDs and arguments of each output link, per-item user data, and runtime data operation instances.
 * It is filled in one of two ways. Initialise(properties, linkage, factories) walks the linkage's
 * input and output links. Initialise(filePath) parses the line-based text that FileContents
 * produces, section by section in the same fixed order. TimeHorizon is derived from the properties
 * once they are in place, and the grid helpers turn user data entries into initialised IGrid
 * objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using OpenMI.Standard;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Every table below is keyed by the unique exchange key that Utilities.MakeUniqueId builds for
    /// a link, quantity and element set, so one key ties an item's IDs, indices, operations and
    /// user data together.
    /// </summary>
    public class RuntimeData
    {
        #region Class Members

        /// <summary>
        /// Replaced by reference, not copied, when Initialise is given a properties dictionary, so
        /// the caller and this object then share one dictionary.
        /// </summary>
        private Dictionary<string, string> _properties = new Dictionary<string, string>();
        private Dictionary<string, ExchangeIds> _exchangeIdsIn = new Dictionary<string, ExchangeIds>();
        private Dictionary<string, ExchangeIds> _exchangeIdsOut = new Dictionary<string, ExchangeIds>();
        private Dictionary<string, ExchangeIndex> _exchangeIndexsIn = new Dictionary<string, ExchangeIndex>();
        private Dictionary<string, ExchangeIndex> _exchangeIndexsOut = new Dictionary<string, ExchangeIndex>();
        /// <summary>
        /// Ordered list of data operation IDs per output exchange key; the order matches the link's
        /// operation order.
        /// </summary>
        private Dictionary<string, List<string>> _exchangeDataOperations = new Dictionary<string, List<string>>();
        /// <summary>
        /// Flat list of arguments per output exchange key, each tagged with the ID of the data
        /// operation it belongs to; GetDataOperationArguments filters by that tag.
        /// </summary>
        private Dictionary<string, List<ExchangeDataOperationArguments>> _exchangeDataOperationArguments = new Dictionary<string, List<ExchangeDataOperationArguments>>();
        private Dictionary<string, List<ExchangeKeyValuePair>> _userDataIn = new Dictionary<string, List<ExchangeKeyValuePair>>();
        private Dictionary<string, List<ExchangeKeyValuePair>> _userDataOut = new Dictionary<string, List<ExchangeKeyValuePair>>();
        /// <summary>
        /// Runtime operation instances per output key, built only from a linkage by
        /// AddDataOperations.
        /// </summary>
        private Dictionary<string, List<DataOperations.IDataOperationRuntime>> _dataOperations = new Dictionary<string, List<DataOperations.IDataOperationRuntime>>();
        private ILogger _logger;
        private ITimeSpan _timeHorizon;
        /// <summary>
        /// Total number of values across all input items: a running sum when built from a linkage,
        /// the largest start plus length when read from a file.
        /// </summary>
        private int _arrayLengthIn;
        private int _arrayLengthOut;
        /// <summary>
        /// Lazily allocated buffers behind the ArrayIn, ArrayInTimes and ArrayOut properties; once
        /// created they keep their size.
        /// </summary>
        private double[] _arrayIn_DEPRECATED;
        private double[] _arrayInTimes_DEPRECATED;
        private double[] _arrayOut_DEPRECATED;

        #endregion

        #region Constructors

        /// <summary>
        /// The logger may be null; Log then drops messages silently.
        /// </summary>
        public RuntimeData(ILogger logger)
        {
            _logger = logger;
        }

        #endregion

        #region Properties and Getters and Setters

        public ILogger Logger
        {
            get { return _logger; }
            set
            {
                _logger = value;
            }
        }

        /// <summary>
        /// Null-guarded wrapper so that logging never throws when no logger was supplied.
        /// </summary>
        private void Log(ELogSeverity severity, string message)
        {
            if (_logger != null)
                _logger.Log(severity, message);
        }

        public int ArraySizeIn
        {
            get { return _arrayLengthIn; }
        }

        public int ArraySizeOut
        {
            get { return _arrayLengthOut; }
        }

        /// <summary>
        /// Missing keys raise a plain Exception naming the key. A present but non-numeric value
        /// raises FormatException from Double.Parse, which uses the current culture's number
        /// format.
        /// </summary>
        public double GetMandatoryProperty_Double(string key)
        {
            if (!Properties.ContainsKey(key))
                throw new Exception("Missing mandatory argument: " + key);
            return Double.Parse(Properties[key]);
        }

        /// <summary>
        /// Returns the live dictionary, so edits through this property change the object's state
        /// directly.
        /// </summary>
        public Dictionary<string, string> Properties
        {
            get { return _properties; }
        }

        /// <summary>
        /// Set by both Initialise overloads from the properties. Assigning it later overrides that
        /// derived value without touching the properties.
        /// </summary>
        public ITimeSpan TimeHorizon
        {
            get { return _timeHorizon; }
            set { _timeHorizon = value; }
        }

        public Dictionary<string, List<ExchangeKeyValuePair>> UserDataIn
        {
            get { return _userDataIn; }
        }

        public Dictionary<string, List<ExchangeKeyValuePair>> UserDataOut
        {
            get { return _userDataOut; }
        }

        public Dictionary<string, List<DataOperations.IDataOperationRuntime>> DataOperations
        {
            get { return _dataOperations; }
        }

        public Dictionary<string, ExchangeIds> ExchangeIdsIn { get { return _exchangeIdsIn; } }

        public Dictionary<string, ExchangeIds> ExchangeIdsOut { get { return _exchangeIdsOut; } }

        public Dictionary<string, ExchangeIndex> ExchangeIndexsIn { get { return _exchangeIndexsIn; } }

        public Dictionary<string, ExchangeIndex> ExchangeIndexsOut { get { return _exchangeIndexsOut; } }

        public Dictionary<string, List<string>> ExchangeDataOperations
        {
            get { return _exchangeDataOperations; }
        }
        /// <summary>
        /// Collects the key and value of every argument stored under key whose data operation ID
        /// equals dataOpId, e.g. arguments (opA,"x","1"), (opB,"y","2"), (opA,"z","3") with
        /// dataOpId opA give {x:1, z:3}. Returns null, not an empty dictionary, both when the key
        /// is unknown and when nothing matches. Two arguments with the same key for one operation
        /// make Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, string> GetDataOperationArguments(string key, string dataOpId)
        {
            Dictionary<string, string> result = null;
            if (!_exchangeDataOperationArguments.ContainsKey(key)) return result;
            foreach (ExchangeDataOperationArguments args in _exchangeDataOperationArguments[key])
            {
                if (args.DataOperationId == dataOpId)
                {
                    // Created lazily so that callers can test for null to mean "no arguments".
                    if (result == null) result = new Dictionary<string, string>();
                    result.Add(args.Key, args.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Only key is looked up; quantityId and elementSetId are used just to make the error
        /// message readable.
        /// </summary>
        public ExchangeIndex GetExchangeIndexIn(string key, string linkId, string quantityId, string elementSetId)
        {
            if (!_exchangeIndexsIn.ContainsKey(key))
                throw new Exception(string.Format("Quantity: {0} and ElementSet: {1} not reconised as a valid InputExchangeItem combination", quantityId, elementSetId));
            return _exchangeIndexsIn[key];
        }

        /// <summary>
        /// Same lookup as GetExchangeIndexIn, against the output index table.
        /// </summary>
        public ExchangeIndex GetExchangeIndexOut(string key, string linkId, string quantityId, string elementSetId)
        {
            if (!_exchangeIndexsOut.ContainsKey(key))
                throw new Exception(string.Format("Quantity: {0} and ElementSet: {1} not reconised as a valid OutputExchangeItem combination", quantityId, elementSetId));
            return _exchangeIndexsOut[key];
        }

        #endregion

        #region RuntimeData to File

        /// <summary>
        /// The properties must be assigned before the time horizon is derived from them, and
        /// Exchanges then rebuilds every exchange table from the links.
        /// </summary>
        public void Initialise(Dictionary<string, string> properties, ILinkage linkage, List<DataOperations.IDataOperationRuntimeFactory> factories)
        {
            _properties = properties;
            _timeHorizon = Utilities.GetTimeHorizon(_properties);
            Exchanges(linkage, factories);
        }

        /// <summary>
        /// Any failure while reading or deriving the time horizon is logged and rethrown as one
        /// exception carrying the file path, with the original error kept as the inner exception.
        /// </summary>
        public void Initialise(string filePath)
        {
            try
            {
                ReadFile(filePath);
                _timeHorizon = Utilities.GetTimeHorizon(_properties);
            }
            catch (Exception ex)
            {
                string msg = "Failed to read runtime config file: " + filePath;
                Log(ELogSeverity.Error, msg);
                throw new Exception(msg, ex);
            }
        }

        /// <summary>
        /// Clears all exchange tables, then registers each input link under a key built from its
        /// target quantity and element set, and each output link under a key built from its source
        /// quantity and element set. Two links producing the same key make Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private void Exchanges(ILinkage linkage, List<DataOperations.IDataOperationRuntimeFactory> factories)
        {
            _exchangeIdsIn.Clear();
            _exchangeIdsOut.Clear();
            _exchangeIndexsIn.Clear();
            _exchangeIndexsOut.Clear();
            _exchangeDataOperations.Clear();
            _exchangeDataOperationArguments.Clear();
            _userDataIn.Clear();
            _userDataOut.Clear();
            _dataOperations.Clear();

            // Shared by both loops; each iteration overwrites it before use.
            string uniqueKey = "";

            //Links In
            _arrayLengthIn = 0;
            // Position of the link in LinksIn enumeration order, stored in its ExchangeIndex.
            int linkIndex = 0;
            foreach (KeyValuePair<string, IOpenWebLink> pair in linkage.LinksIn)
            {
                //IDs
                uniqueKey = Utilities.MakeUniqueId(pair.Value, pair.Value.TargetQuantity, pair.Value.TargetElementSet);
                _exchangeIdsIn.Add(uniqueKey, new ExchangeIds(uniqueKey, pair.Value, pair.Value.TargetQuantity, pair.Value.TargetElementSet));

                //Indices
                _exchangeIndexsIn.Add(uniqueKey, new ExchangeIndex(uniqueKey, pair.Value.TargetQuantity, pair.Value.TargetElementSet, _arrayLengthIn, linkIndex));
                // Each item's slice starts where the previous one ended, e.g. lengths 10, 5 and 3
                // give starts 0, 10 and 15 and a total of 18.
                _arrayLengthIn += _exchangeIndexsIn[uniqueKey].Length;
                linkIndex++;

                //Link UserData
                if (pair.Value.TargetUserData != null)
                {
                    // User data is recorded only for links that carry target user data, so
                    // UserDataIn may have no entry for a key.
                    List<ExchangeKeyValuePair> userValues = new List<ExchangeKeyValuePair>();
                    foreach (KeyValuePair<string, string> keyValue in pair.Value.TargetUserData)
                    {
                        userValues.Add(new ExchangeKeyValuePair(uniqueKey, keyValue.Key, keyValue.Value));
                    }
                    _userDataIn.Add(uniqueKey, userValues);
                }
            }

            //Links Out (including data operations)
            _arrayLengthOut = 0;
            // Restarts at zero so that output links are numbered independently of input links.
            linkIndex = 0;
            foreach (KeyValuePair<string, IOpenWebLink> pair in linkage.LinksOut)
            {
                //IDs 
                uniqueKey = Utilities.MakeUniqueId(pair.Value, pair.Value.SourceQuantity, pair.Value.SourceElementSet);
                _exchangeIdsOut.Add(uniqueKey, new ExchangeIds(uniqueKey, pair.Value, pair.Value.SourceQuantity, pair.Value.SourceElementSet));

                //Indices
                _exchangeIndexsOut.Add(uniqueKey, new ExchangeIndex(uniqueKey, pair.Value.SourceQuantity, pair.Value.SourceElementSet, _arrayLengthOut, linkIndex));
                // Accumulated the same way as the input slices, giving the output array its own
                // layout starting at 0.
                _arrayLengthOut += _exchangeIndexsOut[uniqueKey].Length;
                linkIndex++;

                //Link Data Operations (IDs and arguments)
                if (pair.Value.DataOperationsCount > 0)
                {
                    if (!_exchangeDataOperations.ContainsKey(uniqueKey))
                        _exchangeDataOperations.Add(uniqueKey, new List<string>());
                    // The argument list is stored even when no operation has arguments, leaving an
                    // empty list under the key.
                    List<ExchangeDataOperationArguments> opArgsList = new List<ExchangeDataOperationArguments>();
                    for (int opIndex = 0; opIndex < pair.Value.DataOperationsCount; opIndex++)
                    {
                        // GetDataOperation is called again for each argument. The ID is recorded
                        // in operation order, and every argument is tagged with that ID so it can
                        // be filtered later.
                        _exchangeDataOperations[uniqueKey].Add(pair.Value.GetDataOperation(opIndex).ID);
                        for (int argIndex = 0; argIndex < pair.Value.GetDataOperation(opIndex).ArgumentCount; argIndex++)
                        {
                            opArgsList.Add(new ExchangeDataOperationArguments(uniqueKey, pair.Value.GetDataOperation(opIndex).ID, pair.Value.GetDataOperation(opIndex).GetArgument(argIndex)));
                        }
                    }
                    _exchangeDataOperationArguments.Add(uniqueKey, opArgsList);
                }

                //Link UserData
                if (pair.Value.SourceUserData != null)
                {
                    List<ExchangeKeyValuePair> userValues = new List<ExchangeKeyValuePair>();
                    foreach (KeyValuePair<string, string> keyValue in pair.Value.SourceUserData)
                    {
                        userValues.Add(new ExchangeKeyValuePair(uniqueKey, keyValue.Key, keyValue.Value));
                    }
                    _userDataOut.Add(uniqueKey, userValues);
                }

                //DataOperations
                AddDataOperations(uniqueKey, pair.Value, factories);
            }
        }

        /// <summary>
        /// For each data operation of the link, asks the factories in list order and takes the
        /// first non-null runtime operation. It initialises that operation with the link's source
        /// and target element sets and its arguments, then appends it to the list for uniqueKey,
        /// keeping the link's operation order.
        /// </summary>
        private void AddDataOperations(string uniqueKey, IOpenWebLink iLink, List<DataOperations.IDataOperationRuntimeFactory> factories)
        {
            // Links without operations get no entry in the data operations table.
            if (iLink.DataOperationsCount == 0) return;
            DataOperations.IDataOperationRuntime runtimeOperation = null;
            for (int opIndex = 0; opIndex < iLink.DataOperationsCount; opIndex++)
            {
                IDataOperation op = iLink.GetDataOperation(opIndex);
                foreach (DataOperations.IDataOperationRuntimeFactory factory in factories)
                {
                    runtimeOperation = factory.GetIfIdReconised(op.ID);
                    if (runtimeOperation != null) break;
                }
                if (runtimeOperation == null)
                {
                    // The error lists every factory's Id and Description, one per tab-indented
                    // line, so the log shows which factories were tried.
                    string msg = string.Format("Failed to find DataOperation \"{0}\" in any of the supplied factories. Factories searched:", op.ID);
                    foreach (DataOperations.IDataOperationRuntimeFactory factory in factories)
                    {
                        msg += "\r\n\t" + string.Format("{0},({1})", factory.Id, factory.Description);
                    }
                    Log(ELogSeverity.Error, msg);
                    throw new Exception(msg);
                }
                int argsCount = op.ArgumentCount;
                // Copies the arguments into an array because InitialiseRun takes them as
                // IArgument[].
                IArgument[] args = new IArgument[argsCount];
                for (int argi = 0; argi < argsCount; argi++)
                {
                    args[argi] = op.GetArgument(argi);
                }
                runtimeOperation.InitialiseRun(iLink.SourceElementSet, iLink.TargetElementSet, args);
                if (!_dataOperations.ContainsKey(uniqueKey)) _dataOperations.Add(uniqueKey, new List<DataOperations.IDataOperationRuntime>());
                _dataOperations[uniqueKey].Add(runtimeOperation);
            }
        }

        /// <summary>
        /// Builds a grid for each input item whose user data describes one; items without user
        /// data, or whose data names no known grid type, are skipped.
        /// </summary>
        public List<IGrid> GetRuntimeInitialisedTargetIGrids()
        {
            List<IGrid> result = new List<IGrid>();
            foreach (KeyValuePair<string, ExchangeIndex> pair in ExchangeIndexsIn)
            {
                if (UserDataIn.ContainsKey(pair.Key))
                {
                    IGrid iGrid = GetRuntimeInitialisedIGrid(pair.Value, UserDataIn[pair.Key]);
                    if (iGrid != null) result.Add(iGrid);
                }
            }
            return result;
        }

        /// <summary>
        /// Output-side counterpart of GetRuntimeInitialisedTargetIGrids, reading UserDataOut.
        /// </summary>
        public List<IGrid> GetRuntimeInitialisedSourceIGrids()
        {
            List<IGrid> result = new List<IGrid>();
            foreach (KeyValuePair<string, ExchangeIndex> pair in ExchangeIndexsOut)
            {
                if (UserDataOut.ContainsKey(pair.Key))
                {
                    IGrid iGrid = GetRuntimeInitialisedIGrid(pair.Value, UserDataOut[pair.Key]);
                    if (iGrid != null) result.Add(iGrid);
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps only user data keys with the 19-character prefix "IFactoryElementSet_" and strips
        /// that prefix, so "IFactoryElementSet_type" becomes "type". The value of the type entry
        /// chooses a regular or curvilinear grid. If several type entries exist the last one wins,
        /// and any other type value, or none, returns null.
        /// </summary>
        private IGrid GetRuntimeInitialisedIGrid(ExchangeIndex exchangeIndex, List<ExchangeKeyValuePair> list)
        {
            List<KeyValuePair<string, string>> args = new List<KeyValuePair<string, string>>();
            string gridType = "";
            foreach (ExchangeKeyValuePair keyValue in list)
            {
                if (keyValue.Key.StartsWith("IFactoryElementSet_"))
                {
                    args.Add(new KeyValuePair<string, string>(keyValue.Key.Substring(19), keyValue.Value));
                }
                if (keyValue.Key == "IFactoryElementSet_type") gridType = keyValue.Value;
            }
            IGrid iGrid = null;
            if (gridType == "OpenWeb.Sdk.ElementSetGridRegular")
                iGrid = new GridRegular();
            else if (gridType == "OpenWeb.Sdk.ElementSetGridCurvilinear")
                iGrid = new GridCurvilinear();
            else 
                return null;
            // The grid is given its exchange index before Initialise, so it already knows its
            // slice of the flat array.
            iGrid.ExchangeIndex = exchangeIndex;
            // Typed as the grid factory declares them, as the grids read only typed arguments.
            iGrid.Initialise(new ElementSetFactoryGrid().TypedArgs(args));
            return iGrid;
        }

        #endregion

        /// <summary>
        /// Writes the sections that ReadFile expects, in the same order. Each section starts with a
        /// header line holding the section name and an entry count, followed by one line per entry,
        /// and every line ends in "\r\n". Runtime operation instances and the time horizon are not
        /// written.
        /// </summary>
        public string FileContents()
        {
            StringBuilder file = new StringBuilder();

            //Properties
            file.AppendFormat("{0} {1}\r\n", Utilities.FortranFreeFormatString("Properties"), _properties.Count.ToString());
            foreach (KeyValuePair<string, string> pair in _properties)
            {
                file.AppendFormat("{0} {1}\r\n", Utilities.FortranFreeFormatString(pair.Key), Utilities.FortranFreeFormatString(pair.Value));
            }

            //ExchangeIds
            file.AppendFormat("{0} {1}\r\n", Utilities.FortranFreeFormatString("InputExchangeItems"), _exchangeIdsIn.Count.ToString());
            foreach (KeyValuePair<string, ExchangeIds> pair in _exchangeIdsIn)
            {
                file.Append(pair.Value.ToFreeFormat);
            }
            file.AppendFormat("{0} {1}\r\n", Utilities.FortranFreeFormatString("OutputExchangeItems"), _exchangeIdsOut.Count.ToString());
            foreach (KeyValuePair<string, ExchangeIds> pair in _exchangeIdsOut)
            {
                file.Append(pair.Value.ToFreeFormat);
            }

            //ExchangeIndices
            file.AppendFormat("{0} {1}\r\n", Utilities.FortranFreeFormatString("InputExchangeItemIndices"), _exchangeIndexsIn.Count.ToString());
            foreach (KeyValuePair<string, ExchangeIndex> pair in _exchangeIndexsIn)
            {
                file.Append(pair.Value.ToFreeFormat);
            }
            file.AppendFormat("{0} {1}\r\n", Utilities.FortranFreeFormatString("OutputExchangeItemIndices"), _exchangeIndexsOut.Count.ToString());
            foreach (KeyValuePair<string, ExchangeIndex> pair in _exchangeIndexsOut)
            {
                file.Append(pair.Value.ToFreeFormat);
            }

            //ExchangeDataOperations
            int exchangeDataOperationsCount = 0;
            // The header count is the total number of operation IDs across all keys, since each ID
            // gets its own "key opId" line; e.g. two keys with 2 and 3 operations give a count of
            // 5 and five lines.
            foreach (KeyValuePair<string, List<string>> pair in _exchangeDataOperations)
            {
                exchangeDataOperationsCount += pair.Value.Count;
            }
            file.AppendFormat("{0} {1}\r\n", Utilities.FortranFreeFormatString("DataOperations"), exchangeDataOperationsCount.ToString());
            foreach (KeyValuePair<string, List<string>> pair in _exchangeDataOperations)
            {
                foreach (string opId in pair.Value)
                {
                    file.Append(string.Format("{0} {1}\r\n", Utilities.FortranFreeFormatString(pair.Key), Utilities.FortranFreeFormatString(opId)));
                }
            }

            //ExchangeDataOperationArgs
            int exchangeDataOperationArgsCount = 0;
            foreach (KeyValuePair<string, List<ExchangeDataOperationArguments>> pair in _exchangeDataOperationArguments)
            {
                exchangeDataOperationArgsCount += pair.Value.Count;
            }
            file.AppendFormat("{0} {1}\r\n", Utilities.FortranFreeFormatString("DataOperationArguments"), exchangeDataOperationArgsCount.ToString());
            foreach (KeyValuePair<string, List<ExchangeDataOperationArguments>> pair in _exchangeDataOperationArguments)
            {
                foreach (ExchangeDataOperationArguments keyValue in pair.Value)
                {
                    file.Append(keyValue.ToFreeFormat);
                }
            }

            //UserDataIn
            int userDataInCount = 0;
            foreach (KeyValuePair<string, List<ExchangeKeyValuePair>> pair in _userDataIn)
            {
                userDataInCount += pair.Value.Count;
            }
            file.AppendFormat("{0} {1}\r\n", Utilities.FortranFreeFormatString("UserDataIn"), userDataInCount.ToString());
            foreach (KeyValuePair<string, List<ExchangeKeyValuePair>> pair in _userDataIn)
            {
                foreach (ExchangeKeyValuePair keyValue in pair.Value)
                {
                    file.Append(keyValue.ToFreeFormat);
                }
            }
            //UserDataOut
            userDataInCount = 0;
            foreach (KeyValuePair<string, List<ExchangeKeyValuePair>> pair in _userDataOut)
            {
                userDataInCount += pair.Value.Count;
            }
            file.AppendFormat("{0} {1}\r\n", Utilities.FortranFreeFormatString("UserDataOut"), userDataInCount.ToString());
            foreach (KeyValuePair<string, List<ExchangeKeyValuePair>> pair in _userDataOut)
            {
                foreach (ExchangeKeyValuePair keyValue in pair.Value)
                {
                    file.Append(keyValue.ToFreeFormat);
                }
            }

            return file.ToString();
        }

        /// <summary>
        /// Clears the tables and parses the file strictly in section order. Each header must hold
        /// exactly one string equal to the expected section name and exactly one integer, which
        /// gives how many following lines belong to that section. Any deviation throws, and the
        /// caller wraps the error with the file path.
        /// </summary>
        private void ReadFile(string filePath)
        {
            using (StreamReader sr = File.OpenText(filePath))
            {
                _properties.Clear();
                _exchangeIdsIn.Clear();
                _exchangeIdsOut.Clear();
                _exchangeIndexsIn.Clear();
                _exchangeIndexsOut.Clear();
                _exchangeDataOperations.Clear();
                _exchangeDataOperationArguments.Clear();
                _userDataIn.Clear();
                _userDataOut.Clear();
                List<string> strs;
                List<int> ints;
                Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out strs, out ints);
                // The count in a header is trusted as given; that many lines are read whether or
                // not they match the section.
                if (strs.Count != 1 || !strs[0].Equals("Properties") || ints.Count != 1) throw new Exception("Invalid or missing \"Properties\" line");
                int count = ints[0];
                for (int linei = 0; linei < count; linei++)
                {
                    Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out strs, out ints);
                    // A property line must be exactly two quoted strings with no integers: key
                    // then value.
                    if (strs.Count != 2 || ints.Count > 0) throw new Exception("Invalid Property \"Key\" \"Value\" line");
                    _properties.Add(strs[0], strs[1]);
                }

                Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out strs, out ints);
                if (strs.Count != 1 || !strs[0].Equals("InputExchangeItems") || ints.Count != 1) throw new Exception("Invalid or missing \"InputExchangeItems\" line");
                count = ints[0];
                ExchangeIds exchangeIds;
                for (int linei = 0; linei < count; linei++)
                {
                    // ExchangeIds parses its own line format, and its UniqueKey becomes the table
                    // key, so a repeated key throws.
                    exchangeIds = new ExchangeIds(sr.ReadLine());
                    _exchangeIdsIn.Add(exchangeIds.UniqueKey, exchangeIds);
                }
                Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out strs, out ints);
                if (strs.Count != 1 || !strs[0].Equals("OutputExchangeItems") || ints.Count != 1) throw new Exception("Invalid or missing \"OutputExchangeItems\" line");
                count = ints[0];
                for (int linei = 0; linei < count; linei++)
                {
                    exchangeIds = new ExchangeIds(sr.ReadLine());
                    _exchangeIdsOut.Add(exchangeIds.UniqueKey, exchangeIds);
                }

                Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out strs, out ints);
                if (strs.Count != 1 || !strs[0].Equals("InputExchangeItemIndices") || ints.Count != 1) throw new Exception("Invalid or missing \"InputExchangeItemIndices\" line");
                _arrayLengthIn = 0;
                count = ints[0];
                ExchangeIndex exchangeIndex;
                for (int linei = 0; linei < count; linei++)
                {
                    exchangeIndex = new ExchangeIndex(sr.ReadLine());
                    // The array length is the furthest end of any slice, not a sum, so slices may
                    // be listed in any order; e.g. starts 10 and 0 with lengths 5 and 10 give a
                    // length of 15.
                    if (exchangeIndex.ArrayIndexStart + exchangeIndex.Length > _arrayLengthIn) _arrayLengthIn = exchangeIndex.ArrayIndexStart + exchangeIndex.Length;
                    _exchangeIndexsIn.Add(exchangeIndex.UniqueKey, exchangeIndex);
                }
                Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out strs, out ints);
                if (strs.Count != 1 || !strs[0].Equals("OutputExchangeItemIndices") || ints.Count != 1) throw new Exception("Invalid or missing \"OutputExchangeItemIndices\" line");
                _arrayLengthOut = 0;
                count = ints[0];
                for (int linei = 0; linei < count; linei++)
                {
                    exchangeIndex = new ExchangeIndex(sr.ReadLine());
                    if (exchangeIndex.ArrayIndexStart + exchangeIndex.Length > _arrayLengthOut) _arrayLengthOut = exchangeIndex.ArrayIndexStart + exchangeIndex.Length;
                    _exchangeIndexsOut.Add(exchangeIndex.UniqueKey, exchangeIndex);
                }

                Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out strs, out ints);
                if (strs.Count != 1 || !strs[0].Equals("DataOperations") || ints.Count != 1) throw new Exception("Invalid or missing \"DataOperations\" line");
                count = ints[0];
                for (int linei = 0; linei < count; linei++)
                {
                    // Only the first two strings are used, key then operation ID; extra strings
                    // are ignored. Lines sharing a key are appended in file order.
                    Utilities.ExtractFreeFormatStrings(sr.ReadLine(), out strs);
                    if (strs.Count < 2) throw new Exception("Invalid or missing \"DataOperations\" data line");
                    if (!_exchangeDataOperations.ContainsKey(strs[0])) _exchangeDataOperations.Add(strs[0], new List<string>());
                    _exchangeDataOperations[strs[0]].Add(strs[1]);
                }

                Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out strs, out ints);
                if (strs.Count != 1 || !strs[0].Equals("DataOperationArguments") || ints.Count != 1) throw new Exception("Invalid or missing \"DataOperationArguments\" line");
                int lineCount = ints[0];
                string line = "";
                for (int linei = 0; linei < lineCount; linei++)
                {
                    // The raw line is kept because ExchangeDataOperationArguments parses the whole
                    // line itself; the first string only picks the key to group it under.
                    line = sr.ReadLine();
                    Utilities.ExtractFreeFormatStrings(line, out strs);
                    if (strs.Count < 2) throw new Exception("Invalid or missing \"DataOperationArguments\" data line");
                    if (!_exchangeDataOperationArguments.ContainsKey(strs[0])) _exchangeDataOperationArguments.Add(strs[0], new List<ExchangeDataOperationArguments>());
                    _exchangeDataOperationArguments[strs[0]].Add(new ExchangeDataOperationArguments(line));
                }

                Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out strs, out ints);
                if (strs.Count != 1 || !strs[0].Equals("UserDataIn") || ints.Count != 1) throw new Exception("Invalid or missing \"UserDataIn\" line");
                count = ints[0];
                for (int linei = 0; linei < count; linei++)
                {
                    // As with arguments, the first string groups the entry and the full line is
                    // handed to ExchangeKeyValuePair for parsing.
                    line = sr.ReadLine();
                    Utilities.ExtractFreeFormatStrings(line, out strs);
                    if (strs.Count < 2) throw new Exception("Invalid or missing \"UserDataIn\" data line");
                    if (!_userDataIn.ContainsKey(strs[0])) _userDataIn.Add(strs[0], new List<ExchangeKeyValuePair>());
                    _userDataIn[strs[0]].Add(new ExchangeKeyValuePair(line));
                }

                Utilities.ExtractFreeFormatStringsThenInts(sr.ReadLine(), out strs, out ints);
                if (strs.Count != 1 || !strs[0].Equals("UserDataOut") || ints.Count != 1) throw new Exception("Invalid or missing \"UserDataOut\" line");
                count = ints[0];
                for (int linei = 0; linei < count; linei++)
                {
                    line = sr.ReadLine();
                    Utilities.ExtractFreeFormatStrings(line, out strs);
                    if (strs.Count < 2) throw new Exception("Invalid or missing \"UserDataOut\" data line");
                    if (!_userDataOut.ContainsKey(strs[0])) _userDataOut.Add(strs[0], new List<ExchangeKeyValuePair>());
                    _userDataOut[strs[0]].Add(new ExchangeKeyValuePair(line));
                }
            }
        }

        #region Deprecation suspected

        /// <summary>
        /// Builds exchange items from the current properties through a ModelXML with two fixed
        /// factories. It maps the value of every "variable" user data entry to its input or output
        /// item. Two items declaring the same variable name on one side make Dictionary.Add throw.
        /// </summary>
        public void GetUserVariableValueExchangeItemDictionaries(out Dictionary<string, IInputExchangeItem> targets, out Dictionary<string, IOutputExchangeItem> sources)
        {
            targets = new Dictionary<string, IInputExchangeItem>();
            sources = new Dictionary<string, IOutputExchangeItem>();
            List<DataOperations.IDataOperationRuntimeFactory> factories = new List<DataOperations.IDataOperationRuntimeFactory>();
            factories.Add(new DataOperations.Dalrinex.Factory(_logger));
            factories.Add(new DataOperations.Fenbeno.Factory(_logger));
            IExchangable exchangable = new ModelXML(_properties, factories, _logger);
            IInputExchangeItem iInExchangeItem;
            List<KeyValuePair<string, string>> userData;
            for (int inIndex = 0; inIndex < exchangable.GetInputExchangeItemCount(); inIndex++)
            {
                iInExchangeItem = exchangable.GetInputExchangeItem(inIndex);
                // User data is looked up by the item's quantity ID and element set ID.
                userData = exchangable.GetUserDataTarget(iInExchangeItem.Quantity.ID, iInExchangeItem.ElementSet.ID);
                foreach (KeyValuePair<string, string> pair in userData)
                {
                    if (pair.Key == "variable")
                        targets.Add(pair.Value, iInExchangeItem);
                }
            }
            IOutputExchangeItem iOutExchangeItem;
            for (int outIndex = 0; outIndex < exchangable.GetOutputExchangeItemCount(); outIndex++)
            {
                iOutExchangeItem = exchangable.GetOutputExchangeItem(outIndex);
                userData = exchangable.GetUserDataSource(iOutExchangeItem.Quantity.ID, iOutExchangeItem.ElementSet.ID);
                foreach (KeyValuePair<string, string> pair in userData)
                {
                    if (pair.Key == "variable")
                        sources.Add(pair.Value, iOutExchangeItem);
                }
            }
        }

        /// <summary>
        /// Allocated on first read with the current input array length and then cached. It is
        /// prefilled with the InvalidDataValue property when that property exists, otherwise left
        /// as zeros. A later change to the array length does not resize it unless it is reset to
        /// null through the setter.
        /// </summary>
        public double[] ArrayIn
        {
            get
            {
                if (_arrayIn_DEPRECATED == null)
                {
                    _arrayIn_DEPRECATED = new double[_arrayLengthIn];
                    if (_properties.ContainsKey("OpenWEB_SDK.ArgDouble.InvalidDataValue"))
                    {
                        // Parsed with double.Parse, so a non-numeric value throws FormatException
                        // here on the first read.
                        double invalidData = double.Parse(_properties["OpenWEB_SDK.ArgDouble.InvalidDataValue"]);
                        for (int arrayIndex = 0; arrayIndex < _arrayLengthIn; arrayIndex++)
                        {
                            _arrayIn_DEPRECATED[arrayIndex] = invalidData;
                        }
                    }
                }
                return _arrayIn_DEPRECATED;
            }
            set { _arrayIn_DEPRECATED = value; }
        }

        /// <summary>
        /// Output counterpart of ArrayIn, sized from the output array length on first read.
        /// </summary>
        public double[] ArrayOut
        {
            get
            {
                if (_arrayOut_DEPRECATED == null)
                {
                    _arrayOut_DEPRECATED = new double[_arrayLengthOut];
                    if (_properties.ContainsKey("OpenWEB_SDK.ArgDouble.InvalidDataValue"))
                    {
                        double invalidData = double.Parse(_properties["OpenWEB_SDK.ArgDouble.InvalidDataValue"]);
                        for (int arrayIndex = 0; arrayIndex < _arrayLengthOut; arrayIndex++)
                        {
                            _arrayOut_DEPRECATED[arrayIndex] = invalidData;
                        }
                    }
                }
                return _arrayOut_DEPRECATED;
            }
            set { _arrayOut_DEPRECATED = value; }
        }

        /// <summary>
        /// Holds one entry per input exchange item rather than per value, e.g. three input items
        /// give a length of 3 regardless of their slice lengths.
        /// </summary>
        public double[] ArrayInTimes
        {
            get
            {
                if (_arrayInTimes_DEPRECATED == null)
                {
                    _arrayInTimes_DEPRECATED = new double[_exchangeIndexsIn.Count];
                    if (_properties.ContainsKey("OpenWEB_SDK.ArgDouble.InvalidDataValue"))
                    {
                        double invalidData = double.Parse(_properties["OpenWEB_SDK.ArgDouble.InvalidDataValue"]);
                        for (int arrayIndex = 0; arrayIndex < _exchangeIndexsIn.Count; arrayIndex++)
                        {
                            _arrayInTimes_DEPRECATED[arrayIndex] = invalidData;
                        }
                    }
                }
                return _arrayInTimes_DEPRECATED;
            }
            set { _arrayInTimes_DEPRECATED = value; }
        }
        #endregion
    }


}
