namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Annahmestelle (Daten- oder Weiterleitungsstelle) der Sozialversicherung, erkennbar an ihrer Betriebsnummer.
    /// </summary>
    public class Annahmestelle
    {
        public virtual int Id { get; set; }

        public virtual string Betriebsnummer { get; set; }

        public virtual string Name1 { get; set; }

        /// <summary>
        /// Die E-Mail-Adresse der Annahmestelle.
        /// </summary>
        public virtual string Email { get; set; }

        /// <summary>
        /// Die Adresse, an die Meldungen per E-Mail versandt werden.
        /// </summary>
        public virtual string EmailVersand { get; set; }
    }
}
