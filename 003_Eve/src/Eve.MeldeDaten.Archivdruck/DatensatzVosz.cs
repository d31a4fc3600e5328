using System.Collections.Generic;
using System.Linq;

namespace Eve.MeldeDaten.Archivdruck
{
    /// <summary>
    /// Vorlaufsatz VOSZ einer Meldedatei: leitet die Datei ein und nennt Absender, Empfänger und Dateinummer.
    /// </summary>
    public class DatensatzVosz : DatensatzMitKopf
    {
        private static readonly IReadOnlyDictionary<string, FeldSpec> fieldSpec = KopfFelder
            .Concat(new Dictionary<string, FeldSpec>
            {
                { "DTNR",   new FeldSpec( 64,  69, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,                 "DTNR",   "DATEI-NUMMER") },
                { "NAAB",   new FeldSpec( 70,  99, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,                 "NAAB",   "NAME-ABSENDER") }
            })
            .ToDictionary(x => x.Key, x => x.Value);

        public DatensatzVosz(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
            : base(owner, satz, ursprung, Kennzeichen, null, fieldSpec, 99)
        {
        }

        /// <summary>
        /// Kennung der Satzart.
        /// </summary>
        public const string Kennzeichen = "VOSZ";

        /// <summary>Laufende Nummer der Datei.</summary>
        public string LaufendeDateiNr => GetFeld("DTNR", nameof(LaufendeDateiNr));

        /// <summary>Kurzbezeichnung des Absenders.</summary>
        public string KurzbezeichnungAbsender => GetFeld("NAAB", nameof(KurzbezeichnungAbsender));
    }
}
