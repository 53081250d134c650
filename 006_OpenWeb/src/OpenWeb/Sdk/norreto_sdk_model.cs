/*
 * Maps the model description XML for XmlSerializer through public fields. The root
 * norreto_sdk_model element holds the identity and Julian time horizon as attributes, and its
 * coords, elements, element sets, data operations, quantities and exchange items as repeated child
 * elements with no wrapper. Entries refer to one another by their index attribute: elements list
 * coord indices, element sets list element indices, exchange items name a quantity_index and an
 * element_set_index, and output items list data operation indices. Nothing here checks those
 * references or parses the comma separated lists.
 */
using System.Xml.Serialization;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// The model description file that ModelXML reads: identity, time horizon, coordinates,
    /// elements, element sets, data operations, quantities and exchange items, each item an
    /// element whose values are attributes.
    /// </summary>
    [XmlRoot("norreto_sdk_model", Namespace = "", IsNullable = false)]
    public class norreto_sdk_model
    {
        [XmlAttribute] public string component_id;
        [XmlAttribute] public string component_description;
        [XmlAttribute] public string model_id;
        [XmlAttribute] public string model_description;
        /// <summary>
        /// A missing double attribute reads as 0, so time_horizon_start_julianSpecified is what
        /// tells absence from a horizon starting at Julian day 0; the end pair works the same way.
        /// </summary>
        [XmlAttribute] public double time_horizon_start_julian;
        [XmlIgnore] public bool time_horizon_start_julianSpecified;
        [XmlAttribute] public double time_horizon_end_julian;
        [XmlIgnore] public bool time_horizon_end_julianSpecified;
        /// <summary>
        /// Stays null when the element is absent; the horizon may be given this way, as text, or by
        /// the Julian attributes above.
        /// </summary>
        public norreto_sdk_modelTime time_horizon_start;
        public norreto_sdk_modelTime time_horizon_end;
        /// <summary>
        /// Repeated coord children directly under the root fill this array in file order; with none
        /// it stays null, as do the other arrays.
        /// </summary>
        [XmlElement("coord")] public norreto_sdk_modelCoord[] coord;
        [XmlElement("element")] public norreto_sdk_modelElement[] element;
        [XmlElement("element_set")] public norreto_sdk_modelElement_set[] element_set;
        [XmlElement("data_operation")] public norreto_sdk_modelData_operation[] data_operation;
        [XmlElement("quantity")] public norreto_sdk_modelQuantity[] quantity;
        [XmlElement("input_exchange_item")] public norreto_sdk_modelInput_exchange_item[] input_exchange_item;
        [XmlElement("output_exchange_item")] public norreto_sdk_modelOutput_exchange_item[] output_exchange_item;
    }

    /// <summary>
    /// A date and time as text, read in the given culture.
    /// </summary>
    public class norreto_sdk_modelTime
    {
        /// <summary>
        /// Value holds the element's text content and culture an attribute; neither is parsed here,
        /// and either stays null when absent.
        /// </summary>
        [XmlAttribute] public string culture;
        [XmlText] public string Value;
    }

    public class norreto_sdk_modelCoord
    {
        [XmlAttribute] public int index;
        [XmlAttribute] public double x;
        [XmlAttribute] public double y;
        [XmlAttribute] public double z;
        /// <summary>
        /// False when the coord has no z attribute, in which case z reads as 0.
        /// </summary>
        [XmlIgnore] public bool zSpecified;
    }

    /// <summary>
    /// indices: comma separated coord indices.
    /// </summary>
    public class norreto_sdk_modelElement
    {
        /// <summary>
        /// This index is what element_set indices point at, not the array position; the two differ
        /// if the file lists elements out of order.
        /// </summary>
        [XmlAttribute] public int index;
        [XmlAttribute] public string id;
        [XmlAttribute] public string indices;
    }

    /// <summary>
    /// indices: comma separated element indices; element_type: an OpenMI ElementType name.
    /// </summary>
    public class norreto_sdk_modelElement_set
    {
        [XmlAttribute] public int index;
        [XmlAttribute] public string id;
        [XmlAttribute] public string description;
        [XmlAttribute] public string element_type;
        [XmlAttribute] public string spatial_ref;
        [XmlAttribute] public string version;
        [XmlAttribute] public string indices;
        /// <summary>
        /// An optional child naming an assembly and type with key/value arguments; null when
        /// absent.
        /// </summary>
        public norreto_sdk_modelElement_setFactory factory;
    }

    public class norreto_sdk_modelElement_setFactory
    {
        [XmlAttribute] public string assembly;
        [XmlAttribute] public string type;
        [XmlElement("argument")] public norreto_sdk_modelElement_setFactoryArgument[] argument;
    }

    public class norreto_sdk_modelElement_setFactoryArgument
    {
        [XmlAttribute] public string key;
        [XmlAttribute] public string value;
    }

    public class norreto_sdk_modelData_operation
    {
        [XmlAttribute] public int index;
        [XmlAttribute] public string id;
        [XmlElement("argument")] public norreto_sdk_modelData_operationArgument[] argument;
    }

    public class norreto_sdk_modelData_operationArgument
    {
        [XmlAttribute] public string key;
        [XmlAttribute] public string value;
        [XmlAttribute] public string description;
        /// <summary>
        /// Has no Specified flag, so an absent read_only cannot be told from false.
        /// </summary>
        [XmlAttribute] public bool read_only;
    }

    /// <summary>
    /// value_type: 2 for a vector, anything else a scalar.
    /// </summary>
    public class norreto_sdk_modelQuantity
    {
        [XmlAttribute] public int index;
        [XmlAttribute] public string id;
        [XmlAttribute] public string description;
        [XmlAttribute] public string value_type;
        public norreto_sdk_modelQuantityDimension dimension;
        public norreto_sdk_modelQuantityUnit unit;
    }

    /// <summary>
    /// powers: 8 comma separated powers of the OpenMI base dimensions.
    /// </summary>
    public class norreto_sdk_modelQuantityDimension
    {
        [XmlAttribute] public string powers;
    }

    public class norreto_sdk_modelQuantityUnit
    {
        [XmlAttribute] public string id;
        [XmlAttribute] public string description;
        public norreto_sdk_modelQuantityUnitConversion_si conversion_si;
    }

    public class norreto_sdk_modelQuantityUnitConversion_si
    {
        /// <summary>
        /// A missing offset or factor reads as 0, with no Specified flag to tell the difference.
        /// </summary>
        [XmlAttribute] public double offset;
        [XmlAttribute] public double factor;
    }

    public class norreto_sdk_modelInput_exchange_item
    {
        [XmlAttribute] public int index;
        /// <summary>
        /// quantity_index and element_set_index match the index attribute of a quantity entry and
        /// an element_set entry.
        /// </summary>
        [XmlAttribute] public int quantity_index;
        [XmlAttribute] public int element_set_index;
        /// <summary>
        /// Each user child is a key/value pair; the array keeps file order and duplicate keys.
        /// </summary>
        [XmlElement("user")] public norreto_sdk_modelInput_exchange_itemUser[] user;
    }

    public class norreto_sdk_modelInput_exchange_itemUser
    {
        [XmlAttribute] public string key;
        [XmlAttribute] public string value;
    }

    /// <summary>
    /// data_operation_indices: comma separated data operation indices.
    /// </summary>
    public class norreto_sdk_modelOutput_exchange_item
    {
        [XmlAttribute] public int index;
        [XmlAttribute] public int quantity_index;
        [XmlAttribute] public int element_set_index;
        /// <summary>
        /// For example "0,2" names the data operations whose index attributes are 0 and 2; the
        /// field stays null when the attribute is absent.
        /// </summary>
        [XmlAttribute] public string data_operation_indices;
        [XmlElement("user")] public norreto_sdk_modelOutput_exchange_itemUser[] user;
    }

    public class norreto_sdk_modelOutput_exchange_itemUser
    {
        [XmlAttribute] public string key;
        [XmlAttribute] public string value;
    }
}
