using System.Collections.Generic;
using ExtraStandard.Extra14;
using Quanedex.Entities;

namespace ExtraStandard
{
    /// <summary>
    /// Erzeugt die Argumente einer Abfrage (DataRequest) nach Verfahren.
    /// </summary>
    public static class ExtraDataRequestArgumentFactory
    {
        /// <summary>
        /// Liefert das Argument, das die Abfrage beim Kommunikationsserver <paramref name="kommunikationsserverBn"/>
        /// auf das Verfahren <paramref name="kuerzel"/> einschränkt; für ein unbekanntes Verfahren oder ohne
        /// Betriebsnummer des Servers keines (dann wird nicht nach Verfahren gefiltert).
        /// </summary>
        public static IEnumerable<DataRequestArgumentType> Verfahrenskuerzel(EveMeldeDatenVerfahrensKuerzel kuerzel, string kommunikationsserverBn)
        {
            if (kuerzel == EveMeldeDatenVerfahrensKuerzel.Unknown || string.IsNullOrWhiteSpace(kommunikationsserverBn))
            {
                yield break;
            }

            yield return new DataRequestArgumentType
            {
                property = ExtraPropertyName.Procedure,
                type = XSDPrefixedTypeCodes1.@string,
                ItemsElementName = new[] { ItemsChoiceType4.eq },
                Items = new object[] { new OperandType { Value = kuerzel.ToString() } },
            };
        }
    }
}
