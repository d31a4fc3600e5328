using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine benannte Menge von Werten (z. B. die bestätigten Antwortkennungen).
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Messages)]
    public class PropertySetType
    {
        private XSDPrefixedTypeCodes1 _type;

        [XmlElement("Value")]
        public ValueType[] Value { get; set; }

        /// <summary>Der Name der Wertemenge (siehe <see cref="ExtraPropertySetName"/>).</summary>
        [XmlAttribute(DataType = "anyURI")]
        public string name { get; set; }

        /// <summary>Der Datentyp der Werte; wird nur geschrieben, wenn er gesetzt wurde.</summary>
        [XmlAttribute]
        public XSDPrefixedTypeCodes1 type
        {
            get { return _type; }
            set
            {
                _type = value;
                typeSpecified = true;
            }
        }

        [XmlIgnore]
        public bool typeSpecified { get; set; }
    }
}
