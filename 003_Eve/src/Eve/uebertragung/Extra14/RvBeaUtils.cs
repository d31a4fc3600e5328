using Quanedex.Entities;

using ExtraStandard;

namespace Eve.Uebertragung.Extra14
{
    /// <summary>
    /// Bietet Hilfs- und Kompatibilitätsmethoden für rvBEA an.
    /// </summary>
    public static class RvBeaUtils
    {
        /// <summary>
        /// Gibt die zulässigen Extra-Nutzdatenformate für die angegebene Meldung zurück.
        /// </summary>
        /// <param name="kuerzel">Das Eve-Meldeverfahren, für das eine Meldung versendet oder eine Anfrage durchgeführt werden soll.</param>
        /// <returns>Ein Array mit den zulässigen Nutzdatenformaten.</returns>
        public static string[] GetValidRequestExtraDataTypes(EveMeldeDatenVerfahrensKuerzel kuerzel)
        {
            switch (kuerzel)
            {
                case EveMeldeDatenVerfahrensKuerzel.RvBEA:
                case EveMeldeDatenVerfahrensKuerzel.RvbeaRueckmeldung:
                    return new[] { "GML57", "Bescheinigungen", "Registrierung" };
                case EveMeldeDatenVerfahrensKuerzel.A1:
                case EveMeldeDatenVerfahrensKuerzel.ErweiterungA1:
                    return new[] { "A1" };
                default:
                    return new string[] { };
            }
        }
    }
}
