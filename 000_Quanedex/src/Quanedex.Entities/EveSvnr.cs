using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Versicherungsnummer mit den Personendaten, wie sie aus einer Meldung oder Rückmeldung übernommen wurde.
    /// </summary>
    public class EveSvnr
    {
        public virtual int Id { get; set; }

        /// <summary>Der Mandant.</summary>
        public virtual Mandant Mandant { get; set; }

        /// <summary>Die Datensendung, mit der die Versicherungsnummer zurückgemeldet wurde.</summary>
        public virtual EveDatenSendung DatenSendung { get; set; }

        /// <summary>Die Herkunft des Datensatzes.</summary>
        public virtual DatenHerkunft DatenHerkunft { get; set; }

        /// <summary>Name der Datei, aus der der Datensatz stammt.</summary>
        public virtual string Dateiname { get; set; }

        /// <summary>Nummer des Datensatzes in der Datei.</summary>
        public virtual int RecordIndex { get; set; }

        /// <summary>Der Datensatz, wie er in der Datei steht.</summary>
        public virtual string Daten { get; set; }

        /// <summary>Zeitpunkt der Übernahme.</summary>
        public virtual DateTime DatenGespeichert { get; set; }

        /// <summary>Betriebsnummer des Arbeitgebers.</summary>
        public virtual string Betriebsnummer { get; set; }

        /// <summary>Die Versicherungsnummer.</summary>
        public virtual string Versicherungsnummer { get; set; }

        public virtual string Vorname { get; set; }

        public virtual string Familienname { get; set; }

        public virtual DateTime? Geburtsdatum { get; set; }

        public virtual string Geburtsort { get; set; }

        public virtual string Strasse { get; set; }

        public virtual string Hausnummer { get; set; }

        public virtual string Plz { get; set; }

        public virtual string Wohnort { get; set; }

        /// <summary>Anmerkung.</summary>
        public virtual string Notiz { get; set; }
    }
}
