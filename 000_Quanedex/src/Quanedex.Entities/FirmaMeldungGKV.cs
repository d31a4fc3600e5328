using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Meldung einer Krankenkasse an eine Firma zu einer Person, übernommen aus einer <see cref="FirmaRueckmeldung"/>
    /// (AAG-Rückmeldung, Anforderung einer gesonderten Meldung).
    /// </summary>
    public class FirmaMeldungGKV
    {
        public virtual int Id { get; set; }

        public virtual FirmaRueckmeldung Rueckmeldung { get; set; }

        public virtual FirmaRueckmeldungTyp Type { get; set; }

        public virtual Firma Firma { get; set; }

        public virtual Person Person { get; set; }

        public virtual int? Status { get; set; }

        public virtual string Versicherungsnr { get; set; }

        public virtual string GrundAbgabe { get; set; }

        public virtual DateTime MeldungDat { get; set; }

        public virtual int? PersGruppe { get; set; }

        public virtual string PersNrStr { get; set; }

        public virtual string Name { get; set; }

        public virtual string Vorname { get; set; }

        public virtual string Titel { get; set; }

        public virtual string NamenVorsatz { get; set; }

        public virtual string NamenZusatz { get; set; }

        public virtual bool IstMann { get; set; }

        public virtual string BNR_Absender { get; set; }

        public virtual string BNR_Empfaenger { get; set; }

        public virtual DateTime? ErstellungsDatum { get; set; }

        public virtual bool IstStorniert { get; set; }

        /// <summary>
        /// Die Datensatz-ID, auf die sich die Meldung bezieht.
        /// </summary>
        public virtual string DatensatzId { get; set; }

        public virtual int Monat { get; set; }

        public virtual int Jahr { get; set; }

        public virtual int AnforderungMonat { get; set; }

        public virtual int AnforderungJahr { get; set; }

        public virtual bool IstDBAP { get; set; }

        public virtual bool IstDBRA { get; set; }

        public virtual bool IstDBNA { get; set; }

        public virtual bool IstDBFE { get; set; }

        public virtual bool IstDXAR { get; set; }

        public virtual DateTime? Von { get; set; }

        public virtual DateTime? Bis { get; set; }

        public virtual double ErstattungsbetragBeantragter { get; set; }

        public virtual double ErstattungsbetragFestgestellt { get; set; }

        public virtual string GrundAbweichung { get; set; }

        public virtual string KennzeichenFeststellung { get; set; }

        public virtual DateTime? AbweichenderAnfangErstattungszeitraum { get; set; }

        public virtual DateTime? AbweichendesEndeErstattingszeitraum { get; set; }

        public virtual bool IstAnsprechpartnerMann { get; set; }

        public virtual string AnsprechpartnerName { get; set; }

        public virtual string AnsprechpartnerTelefon { get; set; }

        public virtual string AnsprechpartnerFax { get; set; }

        public virtual string AnsprechpartnerEmail { get; set; }

        public virtual string KrankenkasseName1 { get; set; }

        public virtual string KrankenkasseName2 { get; set; }

        public virtual string KrankenkasseName3 { get; set; }

        public virtual string KrankenkassePlz { get; set; }

        public virtual string KrankenkasseOrt { get; set; }

        public virtual string KrankenkasseHausnummer { get; set; }

        /// <summary>
        /// Die zurückgemeldeten Fehler, einer je Zeile.
        /// </summary>
        public virtual string Fehler { get; set; }
    }
}
