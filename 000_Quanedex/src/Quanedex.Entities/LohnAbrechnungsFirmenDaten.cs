namespace Quanedex.Entities
{
    /// <summary>
    /// Die Abrechnungsdaten einer Firma in der Lohnabrechnung, z. B. der laufende Abrechnungsmonat.
    /// </summary>
    public class LohnAbrechnungsFirmenDaten
    {
        public virtual int Id { get; set; }

        public virtual Firma Firma { get; set; }

        /// <summary>
        /// Das Jahr des laufenden Abrechnungsmonats (0 = nicht gesetzt).
        /// </summary>
        public virtual int Jahr { get; set; }

        /// <summary>
        /// Der laufende Abrechnungsmonat (0 = nicht gesetzt).
        /// </summary>
        public virtual int Monat { get; set; }
    }
}
