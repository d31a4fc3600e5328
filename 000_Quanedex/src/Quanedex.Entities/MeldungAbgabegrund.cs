namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Abgabegrund der DEÜV-Meldungen mit seiner Bezeichnung.
    /// </summary>
    public class MeldungAbgabegrund
    {
        public virtual int Id { get; set; }

        /// <summary>
        /// Der Schlüssel des Abgabegrunds, z. B. 10 für eine Anmeldung.
        /// </summary>
        public virtual int? Schluessel { get; set; }

        public virtual string Bezeichnung { get; set; }
    }
}
