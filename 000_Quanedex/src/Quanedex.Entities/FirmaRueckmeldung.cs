using System;
using System.Collections.Generic;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine empfangene Rückmeldedatei, die einer Firma zugeordnet ist und noch verarbeitet wird oder wurde.
    /// </summary>
    public class FirmaRueckmeldung
    {
        public virtual int Id { get; set; }

        public virtual Firma Firma { get; set; }

        public virtual FirmaRueckmeldungTyp Type { get; set; }

        /// <summary>
        /// Der Stand der Verarbeitung (0 = offen).
        /// </summary>
        public virtual int? Status { get; set; }

        public virtual string FileName { get; set; }

        /// <summary>
        /// Der Inhalt der Rückmeldedatei.
        /// </summary>
        public virtual string Data { get; set; }

        /// <summary>
        /// Zusatzangabe, bei Eingabeprüfungen die Betriebsnummer des Absenders.
        /// </summary>
        public virtual string Text1 { get; set; }

        public virtual DateTime Create { get; set; }

        public virtual DateTime Change { get; set; }

        /// <summary>
        /// Die aus dieser Rückmeldung übernommenen Meldungen.
        /// </summary>
        public virtual IList<FirmaMeldungGKV> RueckmeldungFirmaMeldungenGKV { get; set; } = new List<FirmaMeldungGKV>();
    }
}
