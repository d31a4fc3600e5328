using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Eintrag der Importtabelle: eine vom Lohnprogramm bereitgestellte Meldedatei, die Eve übernimmt.
    /// </summary>
    public class EveImport
    {
        public virtual int Id { get; set; }

        /// <summary>Der Mandant.</summary>
        public virtual Mandant Mandant { get; set; }

        /// <summary>Das Meldeverfahren der Datei.</summary>
        public virtual EveMeldeDatenVerfahrensKuerzel Method { get; set; }

        /// <summary>Der Status der Übernahme.</summary>
        public virtual EveImportStatus Status { get; set; }

        /// <summary>Der Dateiname.</summary>
        public virtual string FileName { get; set; }

        /// <summary>Der Inhalt der Datei.</summary>
        public virtual byte[] Data { get; set; }

        /// <summary>Zeitpunkt der Bereitstellung.</summary>
        public virtual DateTime Created { get; set; }

        /// <summary>Zeitpunkt der letzten Änderung (Übernahme).</summary>
        public virtual DateTime? Modified { get; set; }

        /// <summary>Fehlermeldung einer fehlgeschlagenen Übernahme.</summary>
        public virtual string ErrorMessage { get; set; }

        /// <summary>Fehlermeldung mit Einzelheiten.</summary>
        public virtual string DetailedErrorMessage { get; set; }
    }
}
