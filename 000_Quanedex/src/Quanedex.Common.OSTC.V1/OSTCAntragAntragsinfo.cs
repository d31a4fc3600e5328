namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Die Angaben zum Antrag: Rücksendung, Schlüsselerzeugung, Sperrung, die antragstellende Software, Datum und Uhrzeit.
    /// </summary>
    public class OSTCAntragAntragsinfo
    {
        public string Ruecksendung { get; set; }

        public string Generierung { get; set; }

        public string Sperrung { get; set; }

        public string Softwarehaus { get; set; }

        public string Fachanwendung { get; set; }

        public string Datum { get; set; }

        public string Uhrzeit { get; set; }

        public string Bemerkung { get; set; }
    }
}
