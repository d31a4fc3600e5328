using System;
using System.Xml.Serialization;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Eine Meldung (Flag) in einem Bericht.
    /// </summary>
    [XmlType(Namespace = ExtraNamespaces.Components)]
    public class FlagType
    {
        public FlagCodeType Code { get; set; }

        public TextType Text { get; set; }

        /// <summary>Das Gewicht der Meldung (URI, z. B. <c>http://www.extra-standard.de/weight/ERROR</c>).</summary>
        [XmlAttribute(DataType = "anyURI")]
        public string weight { get; set; }

        /// <summary>
        /// Wandelt die Meldung in eine versionsunabhängige <see cref="ExtraFlag"/> um.
        /// </summary>
        public ExtraFlag AsExtraFlag()
        {
            return new ExtraFlag(Code?.Value, Text?.Value, ParseWeight(weight));
        }

        internal static ExtraFlagWeight ParseWeight(string weight)
        {
            if (string.Equals(weight, ExtraNamespaces.WeightError, StringComparison.OrdinalIgnoreCase))
            {
                return ExtraFlagWeight.Error;
            }

            if (string.Equals(weight, ExtraNamespaces.WeightWarning, StringComparison.OrdinalIgnoreCase))
            {
                return ExtraFlagWeight.Warning;
            }

            return ExtraFlagWeight.Info;
        }
    }
}
