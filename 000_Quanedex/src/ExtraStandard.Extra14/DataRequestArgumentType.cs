using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Ein Argument einer Abfrage: Eigenschaft, Datentyp und Vergleich(e) mit einem Wert.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Messages)]
    public class DataRequestArgumentType
    {
        /// <summary>Die Vergleichswerte (<see cref="OperandType"/>); der Vergleich steht am gleichen Index in <see cref="ItemsElementName"/>.</summary>
        [XmlIgnore]
        public object[] Items { get; set; }

        /// <summary>Die Vergleiche zu <see cref="Items"/>.</summary>
        [XmlIgnore]
        public ItemsChoiceType4[] ItemsElementName { get; set; }

        /// <summary>Die Vergleichswerte auf Gleichheit (Element <c>xcpt:EQ</c>), nur für die XML-Serialisierung.</summary>
        [XmlElement("EQ", Namespace = ExtraNamespaces.Components)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public OperandType[] EQ
        {
            get { return Operands(ItemsChoiceType4.eq); }
            set { AddOperands(ItemsChoiceType4.eq, value); }
        }

        /// <summary>Die Vergleichswerte für „größer als“ (Element <c>xcpt:GT</c>), nur für die XML-Serialisierung.</summary>
        [XmlElement("GT", Namespace = ExtraNamespaces.Components)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public OperandType[] GT
        {
            get { return Operands(ItemsChoiceType4.greater); }
            set { AddOperands(ItemsChoiceType4.greater, value); }
        }

        /// <summary>Die abgefragte Eigenschaft (siehe <see cref="ExtraPropertyName"/>).</summary>
        [XmlAttribute(DataType = "anyURI")]
        public string property { get; set; }

        [XmlAttribute]
        public XSDPrefixedTypeCodes1 type { get; set; }

        private OperandType[] Operands(ItemsChoiceType4 comparison)
        {
            if (Items == null || ItemsElementName == null)
            {
                return null;
            }

            var result = Items.Zip(ItemsElementName, (item, name) => new { item, name })
                .Where(x => x.name == comparison)
                .Select(x => (OperandType)x.item)
                .ToArray();
            return result.Length == 0 ? null : result;
        }

        private void AddOperands(ItemsChoiceType4 comparison, OperandType[] operands)
        {
            if (operands == null || operands.Length == 0)
            {
                return;
            }

            var items = new List<object>(Items ?? new object[0]);
            var names = new List<ItemsChoiceType4>(ItemsElementName ?? new ItemsChoiceType4[0]);
            items.AddRange(operands);
            names.AddRange(operands.Select(x => comparison));
            Items = items.ToArray();
            ItemsElementName = names.ToArray();
        }
    }
}
