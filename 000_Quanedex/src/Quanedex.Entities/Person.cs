namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Beschäftigter einer Firma.
    /// </summary>
    public class Person
    {
        public virtual int Id { get; set; }

        public virtual Firma Firma { get; set; }

        /// <summary>
        /// Die Rentenversicherungsnummer (Versicherungsnummer).
        /// </summary>
        public virtual string RVN { get; set; }

        public virtual string Personalnummer { get; set; }

        public virtual string Nachname { get; set; }

        public virtual string Vorname { get; set; }

        public virtual string Titel { get; set; }

        public virtual string NamenVorsatz { get; set; }

        public virtual string NamenZusatz { get; set; }

        public virtual bool IstMann { get; set; }

        /// <summary>
        /// Der Schlüssel der Personengruppe (siehe <see cref="StandardMeldungPersonengruppe"/>).
        /// </summary>
        public virtual int? Personengruppe { get; set; }

        /// <summary>
        /// Die Krankenkasse, bei der die Person versichert ist.
        /// </summary>
        public virtual Krankenkasse Krankenkasse { get; set; }
    }
}
