/*
 * Reads a model definition XML file on first use and turns its entries into OpenMI exchange items.
 * The constructor only resolves the file path. The id, description, time horizon and exchange item
 * members call Load while nothing is loaded. Load deserialises the file under a shared lock, fills
 * index-keyed tables of coordinates, elements, element sets, data operations and quantities, and
 * maps each quantity id and element set id pair to a list position. GetInputExchangeItem and
 * GetOutputExchangeItem then build fresh quantity, element set and data operation objects from
 * those tables on every call, while the two user data lookups read the tables without loading
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Fenbeno.OpenMI.Sdk.Backbone;

using Fenbeno.OpenMI.Sdk.DevelopmentSupport;
using Fenbeno.OpenMI.Sdk.Spatial;

using OpenMI.Standard;

using OpenWeb.Sdk.DataOperations;

using ValueType = OpenMI.Standard.ValueType;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// Holds the raw deserialised definitions and builds OpenMI objects from them on demand, so
    /// each exchange item request constructs a new item instead of returning a cached one.
    /// </summary>
    [Serializable]
    public class ModelXML : IExchangable
    {
        /// <summary>
        /// Filled from the XML root by Load; stays null until a load succeeds, as do the other
        /// three text fields below.
        /// </summary>
        private string _componentId;
        private string _componentDescription;
        private string _modelId;
        private string _modelDescription;
        /// <summary>
        /// Built in Load from either a Julian number or a culture-formatted text for each end; an
        /// end that is not given becomes a null TimeStamp.
        /// </summary>
        private ITimeSpan _timeHorizon;

        private ILogger _logger;
        private FileInfo _fileModelXml;
        /// <summary>
        /// False until a file has been read and deserialised. A missing file leaves it false, so
        /// every lazy member retries Load, and logs the missing file again, on each call.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// Asked in list order by NewDataOperation; the first factory that recognises an id
        /// supplies the operation, so order decides which one wins when two share an id.
        /// </summary>
        private List<IDataOperationRuntimeFactory> _dataOperationFactories;

        /// <summary>
        /// Keyed by the XML index attribute, not by file position; a repeated index keeps the last
        /// entry. The element, element set, data operation and quantity tables below follow the
        /// same rule.
        /// </summary>
        private Dictionary<int, norreto_sdk_modelCoord> _coords = new Dictionary<int, norreto_sdk_modelCoord>();
        private Dictionary<int, norreto_sdk_modelElement> _elements = new Dictionary<int, norreto_sdk_modelElement>();
        private Dictionary<int, norreto_sdk_modelElement_set> _elementSets = new Dictionary<int, norreto_sdk_modelElement_set>();
        private Dictionary<int, norreto_sdk_modelData_operation> _dataOperations = new Dictionary<int, norreto_sdk_modelData_operation>();
        private Dictionary<int, norreto_sdk_modelQuantity> _quantities = new Dictionary<int, norreto_sdk_modelQuantity>();
        /// <summary>
        /// Ordered list of input items; the int passed to GetInputExchangeItem is a position in
        /// this list, not the XML index attribute.
        /// </summary>
        private List<norreto_sdk_modelInput_exchange_item> _exchangeItemsIn = new List<norreto_sdk_modelInput_exchange_item>();
        private List<norreto_sdk_modelOutput_exchange_item> _exchangeItemsOut = new List<norreto_sdk_modelOutput_exchange_item>();

        /// <summary>
        /// Maps the unique id from a quantity id and element set id to a position in
        /// _exchangeItemsIn; _keyToIndexOut does the same for outputs.
        /// </summary>
        private Dictionary<string, int> _keyToIndexIn = new Dictionary<string, int>();
        private Dictionary<string, int> _keyToIndexOut = new Dictionary<string, int>();

        /// <summary>
        /// Only stores the logger and factories and resolves the model file path from the
        /// "OpenWEB_SDK.ArgFile.Model" property; the file itself is not opened here, so a bad file
        /// only shows up on first use.
        /// </summary>
        public ModelXML(Dictionary<string, string> properties, List<IDataOperationRuntimeFactory> dataOperationFactories, ILogger logger)
        {
            _logger = logger;
            _dataOperationFactories = dataOperationFactories;

            string filePath = Utilities.GetAbsoluteExistingFilePath(properties, "OpenWEB_SDK.ArgFile.Model");
            _fileModelXml = new FileInfo(filePath);
        }


        /// <summary>
        /// Each of these properties triggers Load on first access, so reading any one of them fills
        /// all the tables.
        /// </summary>
        public string ComponentId { get { if (!_loaded) Load();  return _componentId; } }
        public string ComponentDescription { get { if (!_loaded) Load();  return _componentDescription; } }
        public string ModelId { get { if (!_loaded) Load();  return _modelId; } }
        public string ModelDescription { get { if (!_loaded) Load();  return _modelDescription; } }
        public ITimeSpan TimeHorizon { get { if (!_loaded) Load(); return _timeHorizon; } }

        /// <summary>
        /// Lazy Load when required
        /// </summary>
        public int GetInputExchangeItemCount() {
            if (!_loaded) Load();
            return _exchangeItemsIn.Count;
        }

        /// <summary>
        /// Lazy Load when required
        /// </summary>
        public int GetOutputExchangeItemCount() {
            if (!_loaded) Load();
            return _exchangeItemsOut.Count;
        }

        /// <summary>
        /// Lazy Load when required
        /// </summary>
        public IInputExchangeItem GetInputExchangeItem(int exchangeItemIndex) {
            if (!_loaded) Load();
            return NewExchangeItemInput(_exchangeItemsIn[exchangeItemIndex]);
        }

        /// <summary>
        /// Lazy Load when required
        /// </summary>
        public IOutputExchangeItem GetOutputExchangeItem(int exchangeItemIndex) {
            if (!_loaded) Load();
            return NewExchangeItemOutput(_exchangeItemsOut[exchangeItemIndex]);
        }

        /// <summary>
        /// Does not call Load, so before loading the key table is empty and an empty list comes
        /// back. For a known key it returns the item's user pairs and then, when its element set
        /// has a factory, the factory assembly, type and each argument prefixed with
        /// "IFactoryElementSet_". For example two user pairs and a factory with one argument give 2
        /// + 2 + 1 = 5 pairs.
        /// </summary>
        public List<KeyValuePair<string, string>> GetUserDataTarget(string idQuantity, string idElementSet)
        {
            string key = Utilities.MakeUniqueId(idQuantity, idElementSet);
            norreto_sdk_modelInput_exchange_itemUser[] usersFromKey = null;
            if (_keyToIndexIn.ContainsKey(key))
                usersFromKey = _exchangeItemsIn[_keyToIndexIn[key]].user;
            // An item with no user entries returns here, so its element set factory entries are
            // not added either.
            if (usersFromKey == null) return new List<KeyValuePair<string, string>>();
            List<KeyValuePair<string, string>> users = new List<KeyValuePair<string, string>>(usersFromKey.Length);
            foreach (norreto_sdk_modelInput_exchange_itemUser user in usersFromKey)
                users.Add(new KeyValuePair<string, string>(user.key, user.value));

            // The key is known to exist here because usersFromKey could only be non-null after the
            // ContainsKey check above.
            norreto_sdk_modelElement_set es = _elementSets[_exchangeItemsIn[_keyToIndexIn[key]].element_set_index];
            if (es.factory != null) {
                users.Add(new KeyValuePair<string, string>("IFactoryElementSet_Assembly", es.factory.assembly));
                users.Add(new KeyValuePair<string, string>("IFactoryElementSet_Type", es.factory.type));
                if (es.factory.argument != null && es.factory.argument.Length > 0) {
                    foreach (norreto_sdk_modelElement_setFactoryArgument f in es.factory.argument)
                        users.Add(new KeyValuePair<string, string>("IFactoryElementSet_" + f.key, f.value));
                }
            }
            return users;
        }

        /// <summary>
        /// Output counterpart of GetUserDataTarget: same lookup and same order of pairs, but reads
        /// _keyToIndexOut and _exchangeItemsOut, and the factory keys carry lower-case suffixes.
        /// </summary>
        public List<KeyValuePair<string, string>> GetUserDataSource(string idQuantity, string idElementSet)
        {
            string key = Utilities.MakeUniqueId(idQuantity, idElementSet);
            norreto_sdk_modelOutput_exchange_itemUser[] usersFromKey = null;
            if (_keyToIndexOut.ContainsKey(key))
                usersFromKey = _exchangeItemsOut[_keyToIndexOut[key]].user;
            if (usersFromKey == null) return new List<KeyValuePair<string, string>>();
            List<KeyValuePair<string, string>> users = new List<KeyValuePair<string, string>>(usersFromKey.Length);
            foreach (norreto_sdk_modelOutput_exchange_itemUser user in usersFromKey)
                users.Add(new KeyValuePair<string, string>(user.key, user.value));

            norreto_sdk_modelElement_set es = _elementSets[_exchangeItemsOut[_keyToIndexOut[key]].element_set_index];
            if (es.factory != null) {
                users.Add(new KeyValuePair<string, string>("IFactoryElementSet_assembly", es.factory.assembly));
                users.Add(new KeyValuePair<string, string>("IFactoryElementSet_type", es.factory.type));
                if (es.factory.argument != null && es.factory.argument.Length > 0) {
                    foreach (norreto_sdk_modelElement_setFactoryArgument f in es.factory.argument)
                        users.Add(new KeyValuePair<string, string>("IFactoryElementSet_" + f.key, f.value));
                }
            }
            return users;
        }

        /// <summary>
        /// Steps run in a fixed order: check the file, deserialise, set the header fields and time
        /// horizon, clear and refill the index tables, and only then build the id-pair keys,
        /// because those keys read the quantity and element set tables.
        /// </summary>
        private void Load()
        {
            _loaded = false;
            if (!_fileModelXml.Exists)
            {
                Log(ELogSeverity.Error, "Cannot find file " + _fileModelXml.FullName);
                return;
            }
            
            Log(ELogSeverity.Progress, "Loading model definitions from " + _fileModelXml.FullName);

            norreto_sdk_model val;
            try { 
                // The lock object comes from Utilities and is shared, so reads of exchange XML
                // files made through that lock do not overlap.
                lock (Utilities.GetExchangeXMLFileLock())
                {
                    using (FileStream xmlFileStream = new FileStream(_fileModelXml.FullName, FileMode.Open, FileAccess.Read))
                    {
                        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(norreto_sdk_model));
                        val = (norreto_sdk_model)serializer.Deserialize(xmlFileStream);
                        xmlFileStream.Close();
                    }
                }
            } catch (Exception ex) {
                // Any read or deserialisation error is rethrown with the file name and the
                // original exception as its inner exception; _loaded stays false, so a later
                // access tries again.
                throw new Exception($"Failed to Open/Read/Deserialise XML file \"{this._fileModelXml}\"", ex);
            }

            // _loaded is set before the rest of the definitions are processed. If a later step
            // throws, such as a bad culture name, the object stays marked as loaded with only part
            // of its state filled in.
            _loaded = true;
            Log(ELogSeverity.Status, "Loaded XML definitions");

            _componentId = val.component_id;
            _componentDescription = val.component_description;
            _modelId = val.model_id;
            _modelDescription = val.model_description;

            // -2 marks an end that is not given; only values above -1 become TimeStamps, so a
            // Julian value of -1 or below also gives a null end. For example
            // time_horizon_start_julian = 55000 gives TimeStamp(55000), and neither form given
            // leaves -2 and a null Start.
            double start = -2, end = -2;
            if (val.time_horizon_start_julianSpecified) {
                start = val.time_horizon_start_julian;
            } else if(val.time_horizon_start!=null) {
                // CreateSpecificCulture takes the culture name from the XML; the text is then
                // handed to Utilities.CreateModifiedJulianDate with that culture.
                System.Globalization.CultureInfo cultureStart = System.Globalization.CultureInfo.CreateSpecificCulture(val.time_horizon_start.culture);
                Log(ELogSeverity.Progress, string.Format("time_horizon_start \"{0}\" passed using culture \"{1}\" and format \"{2}\"", val.time_horizon_start.Value, cultureStart.DisplayName, cultureStart.DateTimeFormat.FullDateTimePattern.ToString()));
                start = Utilities.CreateModifiedJulianDate(val.time_horizon_start.Value, cultureStart);
            }

            if(val.time_horizon_end_julianSpecified) {
                end = val.time_horizon_end_julian;
            } else if(val.time_horizon_end!=null) { 
                System.Globalization.CultureInfo cultureEnd = System.Globalization.CultureInfo.CreateSpecificCulture(val.time_horizon_end.culture);
                Log(ELogSeverity.Progress, string.Format("time_horizon_end \"{0}\" passed using culture \"{1}\" and format \"{2}\"", val.time_horizon_end.Value, cultureEnd.DisplayName, cultureEnd.DateTimeFormat.FullDateTimePattern.ToString()));
                end = Utilities.CreateModifiedJulianDate(val.time_horizon_end.Value, cultureEnd);
            }
            _timeHorizon = new Fenbeno.OpenMI.Sdk.Backbone.TimeSpan(start>-1 ? new TimeStamp(start) : null,  end>-1 ? new TimeStamp(end) : null);
            // Log time horizon
            string t1 = "Null", t2 = "Null";
            // Converts the Modified Julian days back to calendar dates only to log them; a null
            // end is shown as "Null".
            if (this._timeHorizon.Start != null) { DateTime time = CalendarConverter.ModifiedJulian2Gregorian(_timeHorizon.Start.ModifiedJulianDay); t1 = string.Format("{0} {1}", time.ToShortDateString(), time.ToLongTimeString()); }
            if (this._timeHorizon.End != null) { DateTime time = CalendarConverter.ModifiedJulian2Gregorian(_timeHorizon.End.ModifiedJulianDay); t2 = string.Format("{0} {1}", time.ToShortDateString(), time.ToLongTimeString()); }
            Log(ELogSeverity.Progress, string.Format("Time horizon (Z) {0} to {1}", t1, t2));

            // Cleared so that a second Load does not mix the new definitions with the previous
            // ones.
            _coords.Clear();
            _elements.Clear();
            _elementSets.Clear();
            _dataOperations.Clear();
            _quantities.Clear();
            _exchangeItemsIn.Clear();
            _exchangeItemsOut.Clear();
            _keyToIndexIn.Clear();
            _keyToIndexOut.Clear();


            // For each table a repeated index logs a warning with the entry's XML and replaces the
            // earlier entry, so only the last definition with that index is used.
            if (val.coord != null) {
                foreach (norreto_sdk_modelCoord c in val.coord) {
                    if (_coords.ContainsKey(c.index)) {
                        LogDuplicatedIndexXML(c.index, ToXML(c));
                        _coords[c.index] = c;
                    } else
                        _coords.Add(c.index, c);
                }
            }
            Log(ELogSeverity.Debug2, "Initialised Coords: " + _coords.Count);

            if (val.element != null) {
                foreach (norreto_sdk_modelElement e in val.element) {
                    if (_elements.ContainsKey(e.index)) {
                        LogDuplicatedIndexXML(e.index, ToXML(e));
                        _elements[e.index] = e;
                    } else
                        _elements.Add(e.index, e);
                }
            }
            Log(ELogSeverity.Debug2, "Initialised Elements: " + _elements.Count);

            if (val.element_set != null) {
                foreach (norreto_sdk_modelElement_set e in val.element_set) {
                    if (_elementSets.ContainsKey(e.index)) {
                        LogDuplicatedIndexXML(e.index, ToXML(e));
                        _elementSets[e.index] = e;
                    } else
                        _elementSets.Add(e.index, e);
                }
            }
            Log(ELogSeverity.Debug2, "Initialised ElementSets: " + _elementSets.Count);

            if (val.data_operation != null) {
                foreach (norreto_sdk_modelData_operation d in val.data_operation) {
                    if (_dataOperations.ContainsKey(d.index)) {
                        LogDuplicatedIndexXML(d.index, ToXML(d));
                        _dataOperations[d.index] = d;
                    } else
                        _dataOperations.Add(d.index, d);
                }
            }
            Log(ELogSeverity.Debug2, "Initialised DataOperations: " + _dataOperations.Count);

            if (val.quantity != null) {
                foreach (norreto_sdk_modelQuantity q in val.quantity) {
                    if (_quantities.ContainsKey(q.index)) {
                        LogDuplicatedIndexXML(q.index, ToXML(q));
                        _quantities[q.index] = q;
                    } else
                        _quantities.Add(q.index, q);
                }
            }
            Log(ELogSeverity.Debug2, "Initialised Quantities: " + _quantities.Count);

            // Temporary tables remove duplicate exchange item indices before the survivors are
            // copied into the position-based lists.
            Dictionary<int, norreto_sdk_modelInput_exchange_item> itemsIn = new Dictionary<int, norreto_sdk_modelInput_exchange_item>();
            Dictionary<int, norreto_sdk_modelOutput_exchange_item> itemsOut = new Dictionary<int, norreto_sdk_modelOutput_exchange_item>();

            if (val.input_exchange_item != null) {
                foreach (norreto_sdk_modelInput_exchange_item ei in val.input_exchange_item) {
                    if (itemsIn.ContainsKey(ei.index)) {
                        LogDuplicatedIndexXML(ei.index, ToXML(ei));
                        itemsIn[ei.index] = ei;
                    } else
                        itemsIn.Add(ei.index, ei);
                }
            }
            Log(ELogSeverity.Debug2, "Initialised ItemsIn: " + itemsIn.Count);

            if (val.output_exchange_item != null) {
                foreach (norreto_sdk_modelOutput_exchange_item ei in val.output_exchange_item) {
                    if (itemsOut.ContainsKey(ei.index)) {
                        LogDuplicatedIndexXML(ei.index, ToXML(ei));
                        itemsOut[ei.index] = ei;
                    } else
                        itemsOut.Add(ei.index, ei);
                }
            }
            Log(ELogSeverity.Debug2, "Initialised ItemsOut: " + itemsOut.Count);

            // After this copy the list positions, not the XML index attributes, identify exchange
            // items to callers.
            _exchangeItemsIn.AddRange(itemsIn.Values);
            _exchangeItemsOut.AddRange(itemsOut.Values);
            Log(ELogSeverity.Debug2, "Initialised ExchangeItemsIn: " + _exchangeItemsIn.Count);
            Log(ELogSeverity.Debug2, "Initialised ExchangeItemsOut: " + _exchangeItemsOut.Count);

            // SDK Developer Use: Dictionary for UserData lookup, Quantity.Id, Elementset.Id
            // An item with an unknown quantity or element set has no key; it gives null, with a
            // warning, when it is asked for.
            for (int i = 0; i < _exchangeItemsIn.Count; i++) {
                if (!_quantities.ContainsKey(_exchangeItemsIn[i].quantity_index) || !_elementSets.ContainsKey(_exchangeItemsIn[i].element_set_index)) continue;
                string idQuantity = _quantities[_exchangeItemsIn[i].quantity_index].id;
                string idElement = _elementSets[_exchangeItemsIn[i].element_set_index].id;
                string key = Utilities.MakeUniqueId(idQuantity, idElement);
                // The first item with a given key keeps it; later items with the same pair only
                // log a warning, and GetUserData calls for that pair return the first item's data.
                if (this._keyToIndexIn.ContainsKey(key)) {
                    Log(ELogSeverity.Warning, string.Format("SDK Developer User Data:\r\n  There are more than one ExchangeItems specified with the same Quantity.Id,ElementSet.Id pair of ({0})\r\n  Will not be able to distinguish between them, so returned User Data will be arbitary", key));
                } else
                    _keyToIndexIn.Add(key, i);
            }
            Log(ELogSeverity.Debug2, "Initialised KeyToIndexIn: " + _keyToIndexIn.Count);
            // Same key building for output items, filling _keyToIndexOut.
            for (int i = 0; i < _exchangeItemsOut.Count; i++) {
                if (!_quantities.ContainsKey(_exchangeItemsOut[i].quantity_index) || !_elementSets.ContainsKey(_exchangeItemsOut[i].element_set_index)) continue;
                string idQuantity = _quantities[_exchangeItemsOut[i].quantity_index].id;
                string idElement = _elementSets[_exchangeItemsOut[i].element_set_index].id;
                string key = Utilities.MakeUniqueId(idQuantity, idElement);
                if (this._keyToIndexOut.ContainsKey(key)) {
                    Log(ELogSeverity.Warning, string.Format("SDK Developer User Data:\r\n  There are more than one ExchangeItems specified with the same Quantity.Id,ElementSet.Id pair of ({0})\r\n  Will not be able to distinguish between them, so returned User Data will be arbitary", key));
                } else
                    _keyToIndexOut.Add(key, i);
            }
            Log(ELogSeverity.Debug2, "Initialised KeyToIndexOut: " + _keyToIndexOut.Count);
        }

        #region "Logging Support Methods"

        /// <summary>
        /// Reports an overwritten duplicate index together with the XML of the entry that replaced
        /// it.
        /// </summary>
        private void LogDuplicatedIndexXML(int index, string xml)
        {
            Log(ELogSeverity.Warning, string.Format("Duplicate Index {0} in definition XML, overwriten, ie last element only used\r\n{1}", index, xml)); 
        }

        private bool LogActive(ELogSeverity severity)
        {
            if (_logger == null) return false;
            return _logger.IsActive(severity);
        }

        /// <summary>
        /// Does nothing when no logger was supplied, so the class works without logging.
        /// </summary>
        private void Log(ELogSeverity severity, string message)
        {
            if (_logger == null) return;
            _logger.Log(severity, message);
        }

        #endregion

        /// <summary>
        /// The ToXML overloads rebuild a short XML-like text of an entry, used only in log messages
        /// and exception texts.
        /// </summary>
        private string ToXML(norreto_sdk_modelQuantity e)
        {
            return string.Format("<quantity index=\"{0}\" id=\"{1}\" value_type=\"{2}\" />", e.index, e.id, e.value_type);
        }

        /// <summary>
        /// value_type is read as an integer: "2" gives Vector, any other number gives Scalar, and a
        /// missing attribute also gives Scalar; text that is not an integer makes int.Parse throw.
        /// A missing description falls back to the id.
        /// </summary>
        private global::OpenMI.Standard.IQuantity NewQuantity(norreto_sdk_modelQuantity q)
        {
            return new Quantity {
                ID = q.id,
                Description = q.description == null ? q.id : q.description,
                ValueType = q.value_type == null ? ValueType.Scalar : int.Parse(q.value_type) == 2 ? ValueType.Vector : ValueType.Scalar,
                Dimension = NewDimension(q.dimension),
                Unit = NewUnit(q.unit)
            };
        }

        private string ToXML(norreto_sdk_modelQuantityDimension e)
        {
            return string.Format("<dimension powers=\"{0}\"/>", e.powers);
        }

        /// <summary>
        /// powers must hold exactly eight comma-separated numbers; field i sets the power of the
        /// DimensionBase value whose integer is i. For example "1,0,-1,0,0,0,0,0" sets power 1 on
        /// value 0 and power -1 on value 2. double.Parse uses the current culture, so the decimal
        /// separator depends on it. A null dimension or null powers leaves the Dimension as
        /// constructed.
        /// </summary>
        private global::OpenMI.Standard.IDimension NewDimension(norreto_sdk_modelQuantityDimension d)
        {
            Dimension dimension = new Dimension();
            if (d != null && d.powers != null) {
                string[] powers = d.powers.Split(new char[] { ',' });
                if (powers.Length != 8) throw new Exception(ToXML(d) + ", expected 8 fields in powers");
                for (int i = 0; i < 8; i++)
                    dimension.SetPower((DimensionBase)(i), double.Parse(powers[i]));
            }
            return dimension;
        }

        /// <summary>
        /// With a unit given, a missing id becomes "Non-Dimensional", a missing description copies
        /// the id, and without conversion_si the unit gets offset 0 and factor 1. A null unit is
        /// returned as the Unit constructor leaves it.
        /// </summary>
        private global::OpenMI.Standard.IUnit NewUnit(norreto_sdk_modelQuantityUnit u)
        {
            Unit unit = new Unit();
            if (u != null) {
                if (u.id != null)
                    unit.ID = u.id;
                else 
                    unit.ID = "Non-Dimensional";
                unit.Description = u.description == null ? unit.ID : u.description;
                unit.OffSetToSI = 0.0;
                unit.ConversionFactorToSI = 1.0;
                if (u.conversion_si != null) {
                    unit.OffSetToSI = u.conversion_si.offset;
                    unit.ConversionFactorToSI = u.conversion_si.factor;
                }
            }
            return unit;
        }

        private string ToXML(norreto_sdk_modelCoord e)
        {
            if(e.zSpecified)
                return string.Format("<coord index=\"{0}\" x=\"{1}\"  y=\"{2}\"  z=\"{3}\"/>", e.index, e.x, e.y, e.z);
            else
                return string.Format("<coord index=\"{0}\" x=\"{1}\"  y=\"{2}\"/>", e.index, e.x, e.y);
        }

        /// <summary>
        /// A coordinate without z is placed at z = 0.0.
        /// </summary>
        private Vertex NewVertex(norreto_sdk_modelCoord c)
        {
            return new Vertex(c.x, c.y, c.zSpecified? c.z : 0.0);
        }

        private string ToXML(norreto_sdk_modelElement e)
        {
            return string.Format("<element index=\"{0}\" id=\"{1}\" indices=\"{2}\" />", e.index, e.id, e.indices);
        }

        /// <summary>
        /// indices is a comma-separated list of coordinate indices; each must exist in _coords or
        /// an exception names the element. When elementIsAFace is set, one face is added that lists
        /// the vertex positions in order, so "3,7,9" gives vertices from coords 3, 7 and 9 and the
        /// face {0,1,2}.
        /// </summary>
        private Fenbeno.OpenMI.Sdk.Backbone.Element NewElement(norreto_sdk_modelElement e, bool elementIsAFace)
        {
            Fenbeno.OpenMI.Sdk.Backbone.Element element = new Fenbeno.OpenMI.Sdk.Backbone.Element(e.id);

            if (e.indices != null) {
                string[] indices = e.indices.Split(new char[] { ',' });
                int ix;
                List<int> faceVertices = new List<int>();
                foreach (string index in indices) {
                    ix = int.Parse(index);
                    if (!_coords.ContainsKey(ix)) {
                        throw new Exception(string.Format("{0}, Invalid indice {1}", ToXML(e), index));
                    }
                    element.AddVertex(NewVertex(_coords[ix]));
                    if(elementIsAFace)
                        faceVertices.Add(element.VertexCount - 1);
                }
                
                if (elementIsAFace)
                    element.AddFace(faceVertices.ToArray());
            }

            return element;
        }

        private string ToXML(norreto_sdk_modelElement_set e)
        {
            return string.Format("<element_set index=\"{0}\" id=\"{1}\" element_type=\"{2}\" spatial_ref=\"{3}\" version =\"{4}\" indices=\"{5}\" />", e.index, e.id, e.element_type, e.spatial_ref, e.version, e.indices);
        }

        /// <summary>
        /// Three paths in order: an explicit factory in the XML, then the grid factory fed with the
        /// user pairs, then an element set built from the element table. An element set without an
        /// id throws before any of them.
        /// </summary>
        private IElementSet NewElementSet(norreto_sdk_modelElement_set e, List<KeyValuePair<string, string>> user)
        {
            if (e.id == null)
                throw new ExceptionSdk(string.Format("{0}, no id attribute", ToXML(e), e.index));
            // element_type must be an ElementType name; Enum.Parse throws on an unknown or null
            // value, so a bad type fails even when a factory would build the set.
            ElementType elementType = (ElementType)Enum.Parse(typeof(ElementType), e.element_type);
            ISpatialReference sr = new SpatialReference(e.spatial_ref);

            // Factory
            if (e.factory != null) {
                // Only the type text "OpenWeb.Sdk.ElementSetFactoryGrid" is handled; any other
                // factory type throws NotImplementedException.
                if (e.factory.type == "OpenWeb.Sdk.ElementSetFactoryGrid") {
                    ElementSetFactoryGrid aFactory = new ElementSetFactoryGrid();
                    // Arguments start from the factory's own defaults, and XML arguments only
                    // replace keys the factory already has; unknown keys are ignored.
                    Dictionary<string, string> args = new Dictionary<string, string>();
                    foreach (IArg io in aFactory.Arguments.Values) {
                        args.Add(io.Key, io.Value);
                    }
                    if (e.factory.argument != null && e.factory.argument.Length > 0) {
                        foreach (norreto_sdk_modelElement_setFactoryArgument a in e.factory.argument) {
                            if (args.ContainsKey(a.key))
                                args[a.key] = a.value;
                        }
                    }
                    return aFactory.Create(e.id, args);
                } else
                    throw new NotImplementedException("ElementSet Factory from external assembly");
            }

            // User Provided Factory overrides existing grid definition
            try {
                // Same default-then-override scheme, but the overrides come from the user pairs. A
                // non-null grid is returned at once; a null grid or any exception from the factory
                // falls through to the explicit build below, the exception being logged only at
                // Debug1.
                ElementSetFactoryGrid aFactory = new ElementSetFactoryGrid();
                Dictionary<string, string> args = new Dictionary<string, string>();
                foreach (IArg io in aFactory.Arguments.Values) {
                    args.Add(io.Key, io.Value);
                }
                foreach (KeyValuePair<string, string> io in user) {
                    if (args.ContainsKey(io.Key))
                        args[io.Key] = io.Value;
                }
                IElementSet grid = aFactory.Create(e.id, args);
                if (grid != null) return grid;
            } catch (Exception ex) {
                Log(ELogSeverity.Debug1, "Deprecated ElementSetFactoryGrid factory threw and was ignored: " + ex.Message);
            }

            ElementSet es = new ElementSet();
            es.ID = e.id;
            if (es.ID == null) throw new Exception(string.Format("{0}, no id attribute", ToXML(e), e.index));
            es.Description = e.description;
            if (es.Description == null) es.Description = "";
            es.SpatialReference = sr;
            es.ElementType = elementType;

            // Only XYPolygon and XYZPolyhedron elements get a face built from their vertices.
            bool elementIsFace = es.ElementType == ElementType.XYPolygon || es.ElementType == ElementType.XYZPolyhedron;
            // Each index must name an entry of _elements or an exception names the element set;
            // element sets with no indices are returned with no elements.
            if (e.indices != null) {
                string[] indices = e.indices.Split(new char[] { ',' });
                int ix;
                foreach (string index in indices) {
                    ix = int.Parse(index);
                    if (!_elements.ContainsKey(ix)) {
                        throw new Exception(string.Format("{0}, Invalid indice {1}", ToXML(e), index));
                    }
                    es.AddElement(NewElement(_elements[ix], elementIsFace));
                }
            }
            return es;
        }

        private string ToXML(norreto_sdk_modelData_operation e)
        {
            return string.Format("<data_operation index=\"{0}\" id=\"{1}\"/>", e.index, e.id);
        }

        private string ToXML(norreto_sdk_modelData_operationArgument e)
        {
            return string.Format("<argument key=\"{0}\" value=\"{1}\"/>", e.key, e.value);
        }

        /// <summary>
        /// Requires an id and a non-empty key on every argument. Each registered runtime factory is
        /// asked in turn; the first that recognises the id is initialised with all arguments and
        /// returned. If none does, a plain DataOperation carrying the same arguments is returned.
        /// </summary>
        private IDataOperation NewDataOperation(norreto_sdk_modelData_operation d)
        {
            if (d.id == null) throw new Exception("Invalid: " + this.ToXML(d));
            List<IArgument> dataOperationArguments = new List<IArgument>();
            if (d.argument != null) {
                foreach (norreto_sdk_modelData_operationArgument da in d.argument) {
                    if (da.key == null || da.key.Length == 0) throw new Exception("Invalid: " + ToXML(da));
                    dataOperationArguments.Add( new Argument (da.key, da.value, da.read_only, da.description));
                }
            }

            foreach (IDataOperationRuntimeFactory dataOperationFactory in _dataOperationFactories) {
                IDataOperationRuntime dataOperationRuntime = dataOperationFactory.GetIfIdReconised(d.id);
                if (dataOperationRuntime != null) {
                    dataOperationRuntime.Initialize(dataOperationArguments.ToArray());
                    return dataOperationRuntime;
                }
            }

            Fenbeno.OpenMI.Sdk.Spatial.DataOperation dataOperation = new Fenbeno.OpenMI.Sdk.Spatial.DataOperation(d.id);
            foreach (IArgument a in dataOperationArguments) dataOperation.AddArgument(a);
            return dataOperation;
        }
        
        private string ToXML(norreto_sdk_modelInput_exchange_item e)
        {
            return string.Format("<input_exchange_item index=\"{0}\" quantity_index=\"{1}\" element_set_index=\"{2}\"/>", e.index, e.quantity_index, e.element_set_index);
        }

        private string ToXML(norreto_sdk_modelOutput_exchange_item e)
        {
            return string.Format("<output_exchange_item index=\"{0}\" quantity_index=\"{1}\" element_set_index=\"{2}\" data_operation_indices=\"{3}\"/>", e.index, e.quantity_index, e.element_set_index, e.data_operation_indices);
        }

        /// <summary>
        /// Checks both indices before anything is built so that a missing quantity or element set
        /// gives null with a warning, not an exception; the user pairs are fetched first because
        /// NewElementSet can use them to build a grid.
        /// </summary>
        private IInputExchangeItem NewExchangeItemInput(norreto_sdk_modelInput_exchange_item e)
        {
            if (!_quantities.ContainsKey(e.quantity_index)) {
                Log(ELogSeverity.Warning, string.Format("{0}, quantity_index not reconised, exchange item not created", ToXML(e)));
                return null;
            }
            if (!_elementSets.ContainsKey(e.element_set_index)) {
                Log(ELogSeverity.Warning, string.Format("{0}, element_set_index not reconised, exchange item not created", ToXML(e)));
                return null;
            }

            List<KeyValuePair<string, string>> userKeys = GetUserDataTarget(_quantities[e.quantity_index].id, _elementSets[e.element_set_index].id);

            InputExchangeItem ei = new InputExchangeItem();
            ei.Quantity = NewQuantity(_quantities[e.quantity_index]);
            ei.ElementSet = NewElementSet(_elementSets[e.element_set_index], userKeys);

            return ei;
        }

        /// <summary>
        /// Same checks and order as the input version, then attaches the listed data operations
        /// after the element set is built.
        /// </summary>
        private IOutputExchangeItem NewExchangeItemOutput(norreto_sdk_modelOutput_exchange_item e)
        {
            if (!_quantities.ContainsKey(e.quantity_index)) {
                Log(ELogSeverity.Warning, string.Format("{0}, quantity_index not reconised, exchange item not created", ToXML(e)));
                return null;
            }
            if (!_elementSets.ContainsKey(e.element_set_index)) {
                Log(ELogSeverity.Warning, string.Format("{0}, element_set_index not reconised, exchange item not created", ToXML(e)));
                return null;
            }

            List<KeyValuePair<string, string>>  userKeys=GetUserDataSource(_quantities[e.quantity_index].id, _elementSets[e.element_set_index].id);

            OutputExchangeItem ei = new OutputExchangeItem();
            ei.Quantity = NewQuantity(_quantities[e.quantity_index]);
            ei.ElementSet = NewElementSet(_elementSets[e.element_set_index], userKeys);
            AddDataOperations(e, ref ei);

            return ei;
        }

        /// <summary>
        /// data_operation_indices is a comma-separated list of data operation indices; an unknown
        /// index is logged and skipped, while text that is not an integer makes int.Parse throw.
        /// For example "1,4" with only index 1 defined adds one operation and logs a warning for 4.
        /// </summary>
        private void AddDataOperations(norreto_sdk_modelOutput_exchange_item e, ref OutputExchangeItem item)
        {
            if (e.data_operation_indices == null) return;
            int di = 0;
            string[] operationIndices = e.data_operation_indices.Split(new char[] { ',' });
            foreach (string operationIndice in operationIndices) {
                di = int.Parse(operationIndice);
                if (!_dataOperations.ContainsKey(di)) {
                    Log(ELogSeverity.Warning, string.Format("{0}, data_operation_index {1} not reconised, not added", ToXML(e), operationIndice));
                } else {
                    item.AddDataOperation(NewDataOperation(_dataOperations[di]));
                }
            }
        }

    }
}
