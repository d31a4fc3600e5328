namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Firma (Arbeitgeber) eines Mandanten der Lohnabrechnung.
    /// </summary>
    public class Firma
    {
        public virtual int Id { get; set; }

        public virtual Mandant Mandant { get; set; }

        public virtual string Betriebsnummer { get; set; }

        /// <summary>
        /// Die Nummer der Firma beim Mandanten, wenn vergeben.
        /// </summary>
        public virtual int? Mandantennummer { get; set; }

        /// <summary>
        /// Gibt an, ob die Mandantennummer auf Ausdrucken erscheint.
        /// </summary>
        public virtual bool IstMandantennummerDrucken { get; set; }
    }
}
