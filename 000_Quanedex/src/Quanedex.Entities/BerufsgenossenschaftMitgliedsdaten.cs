using System;
using System.Collections.Generic;
using Quanedex.Entities.Enums;

namespace Quanedex.Entities
{
    /// <summary>
    /// Die Mitgliedsdaten einer Firma bei ihrer Berufsgenossenschaft (Unfallversicherung) und der Stand ihrer
    /// Abfrage über den UV-Stammdatendienst.
    /// </summary>
    public class BerufsgenossenschaftMitgliedsdaten
    {
        public virtual int Id { get; set; }

        public virtual string Mitgliedsnummer { get; set; }

        /// <summary>
        /// Das Jahr, für das die Stammdaten gelten.
        /// </summary>
        public virtual int Jahr { get; set; }

        /// <summary>
        /// Die laufende Nummer der Stammdaten im Jahr; <c>null</c>, solange der Unfallversicherungsträger keine vergeben hat.
        /// </summary>
        public virtual int? LfdNr { get; set; }

        public virtual UVMessageStatus Status { get; set; }

        /// <summary>
        /// Die Vorgangs-ID der laufenden Anfrage, solange sie nicht bestätigt ist.
        /// </summary>
        public virtual string VorgangsIdVorlaeufig { get; set; }

        /// <summary>
        /// Die bestätigte Vorgangs-ID.
        /// </summary>
        public virtual string VorgangsId { get; set; }

        /// <summary>
        /// Die Kennung der Datei (Paket), mit der die Anfrage versandt wurde.
        /// </summary>
        public virtual string PaketAnfrageId { get; set; }

        /// <summary>
        /// Der Ort, an dem die letzte Antwort abgelegt ist.
        /// </summary>
        public virtual string Blobpfad { get; set; }

        public virtual int? Beitragsmassstab { get; set; }

        public virtual DateTime? GueltigAb { get; set; }

        public virtual DateTime? GueltigBis { get; set; }

        /// <summary>
        /// Die empfangenen Stammdaten-Rückmeldungen.
        /// </summary>
        public virtual IList<UVRueckmeldung> Ruckmeldungen { get; set; } = new List<UVRueckmeldung>();
    }
}
