/*
 * Maps the .omi XML to objects for XmlSerializer. The root LinkableComponent element has no
 * namespace. Its Assembly and Type attributes name the component to load, and its Arguments
 * element holds one Argument child per key/value pair. Every value is taken as it stands; nothing
 * in these classes checks or interprets it, so a missing attribute leaves its string null and a
 * missing Arguments element leaves the array null.
 */
using System.Xml.Serialization;

namespace OpenWeb.Sdk
{
    /// <summary>
    /// The .omi file (schema OpenMI_LinkableComponent.xsd): a component's assembly, type and
    /// arguments.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("LinkableComponent", Namespace="", IsNullable=false)]
    public class LinkableComponentComplexType {
        
        /// <summary>
        /// Filled from the Argument children of the Arguments wrapper element, in file order; stays
        /// null when the file has no Arguments element.
        /// </summary>
        private LinkableComponentComplexTypeArgument[] argumentsField;
        
        private string assemblyField;
        
        private string typeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Argument", IsNullable=false)]
        public LinkableComponentComplexTypeArgument[] Arguments {
            get {
                return this.argumentsField;
            }
            set {
                this.argumentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Assembly {
            get {
                return this.assemblyField;
            }
            set {
                this.assemblyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class LinkableComponentComplexTypeArgument {
        
        /// <summary>
        /// Key and Value are plain strings, and a missing Value stays null rather than becoming
        /// empty; arguments with the same key are kept as separate entries.
        /// </summary>
        private string keyField;
        
        private string valueField;
        
        /// <summary>
        /// Reads as false when the ReadOnly attribute is absent, the same as an explicit false.
        /// </summary>
        private bool readOnlyField;
        
        /// <summary>
        /// XmlSerializer sets this to true when it reads a ReadOnly attribute and writes ReadOnly
        /// only while it is true, so it is what tells an absent attribute from false.
        /// </summary>
        private bool readOnlyFieldSpecified;
        
        private string descriptionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool ReadOnly {
            get {
                return this.readOnlyField;
            }
            set {
                this.readOnlyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReadOnlySpecified {
            get {
                return this.readOnlyFieldSpecified;
            }
            set {
                this.readOnlyFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
}
