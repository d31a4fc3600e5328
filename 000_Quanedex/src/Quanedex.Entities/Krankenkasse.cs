namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Krankenkasse mit Betriebsnummer und Anschrift.
    /// </summary>
    public class Krankenkasse
    {
        public virtual int Id { get; set; }

        public virtual string Betriebsnummer { get; set; }

        /// <summary>
        /// Gibt an, ob die Krankenkasse noch besteht.
        /// </summary>
        public virtual bool IstAktiv { get; set; }

        public virtual string Name1 { get; set; }

        public virtual string Name2 { get; set; }

        public virtual string Strasse { get; set; }

        public virtual string PLZ { get; set; }

        public virtual string Ort { get; set; }
    }
}
