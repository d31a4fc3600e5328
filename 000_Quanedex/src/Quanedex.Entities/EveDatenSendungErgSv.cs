using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Ergänzung einer SV-Datensendung: eine zu ihr empfangene Antwortdatei des Kommunikationsservers.
    /// </summary>
    public class EveDatenSendungErgSv
    {
        public virtual int Id { get; set; }

        /// <summary>Die Datensendung, zu der die Antwort gehört.</summary>
        public virtual EveDatenSendung DatenSendung { get; set; }

        /// <summary>Zeitpunkt des Empfangs.</summary>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>Name der Antwortdatei.</summary>
        public virtual string DateiName { get; set; }

        /// <summary>Erstellungszeitpunkt der Antwortdatei beim Server.</summary>
        public virtual DateTime? DateiErstellDatum { get; set; }

        /// <summary>Inhalt der Antwortdatei.</summary>
        public virtual byte[] Daten { get; set; }

        /// <summary>Kennung des Pakets, in dem die Antwort geliefert wurde.</summary>
        public virtual string PackageId { get; set; }

        /// <summary>Die Rückmeldung, mit der die Antwort abgeholt wurde.</summary>
        public virtual EveServerFeedback Feedback { get; set; }
    }
}
