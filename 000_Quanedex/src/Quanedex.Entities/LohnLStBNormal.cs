using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine elektronische Lohnsteuerbescheinigung, wie sie die Lohnabrechnung erstellt hat.
    /// </summary>
    public class LohnLStBNormal
    {
        public virtual int Id { get; set; }

        public virtual Firma Firma { get; set; }

        /// <summary>
        /// Die Kennung (KmId) der übermittelten Bescheinigung; eine Stornierung verweist über ihre RefKmId darauf.
        /// </summary>
        public virtual string KmId { get; set; }

        /// <summary>
        /// Die Bescheinigung, die durch diese korrigiert wird.
        /// </summary>
        public virtual LohnLStBNormal KorrekturVon { get; set; }

        public virtual string LstbNummer { get; set; }

        public virtual DateTime? Geaendert { get; set; }

        public virtual string Firmenname { get; set; }

        public virtual string FirmaStr { get; set; }

        public virtual string FirmaPLZ { get; set; }

        public virtual string FirmaOrt { get; set; }

        /// <summary>
        /// Die Nummer des Betriebsstättenfinanzamts.
        /// </summary>
        public virtual string FinaNummer_AG { get; set; }

        /// <summary>
        /// Der Name des Betriebsstättenfinanzamts.
        /// </summary>
        public virtual string Finanzamt_AG { get; set; }

        public virtual string Etin { get; set; }

        public virtual string IdNr { get; set; }

        public virtual DateTime? Gebdat { get; set; }

        public virtual string Personalnummer { get; set; }

        public virtual string Nachname { get; set; }

        public virtual string Vorname { get; set; }

        public virtual string Titel { get; set; }

        public virtual string NamenVorsatz { get; set; }

        public virtual string NamenZusatz { get; set; }

        public virtual string Strasse { get; set; }

        public virtual string PLZ { get; set; }

        public virtual string Ort { get; set; }

        public virtual string LandKennzeichen { get; set; }

        /// <summary>
        /// Beginn des Bescheinigungszeitraums (Feld 1).
        /// </summary>
        public virtual DateTime? Feld1A { get; set; }

        /// <summary>
        /// Ende des Bescheinigungszeitraums (Feld 1).
        /// </summary>
        public virtual DateTime? Feld1B { get; set; }
    }
}
