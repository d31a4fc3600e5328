using System;
using Quanedex.Entities.Enums;

namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Protokolleintrag zum Austausch mit dem UV-Stammdatendienst (Anfrage, Stornierung, Stammdaten-Abholung).
    /// </summary>
    public class ProtokollUVMeldung
    {
        public virtual int Id { get; set; }

        public virtual BerufsgenossenschaftMitgliedsdaten Mitgliedsdaten { get; set; }

        public virtual ProtokollartUVMeldung Protokollart { get; set; }

        public virtual ProtokollUVMeldungStatus Status { get; set; }

        public virtual string Beschreibung { get; set; }

        public virtual DateTime ErstelltAm { get; set; }

        public virtual string DateiNummer { get; set; }

        public virtual string VorgangsId { get; set; }

        public virtual int Jahr { get; set; }

        public virtual int? LfdNr { get; set; }

        /// <summary>
        /// Der Ort, an dem die empfangene Datei abgelegt ist.
        /// </summary>
        public virtual string Blobpfad { get; set; }
    }
}
