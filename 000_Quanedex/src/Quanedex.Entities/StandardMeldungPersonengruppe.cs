namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Schlüssel der Personengruppe in den DEÜV-Meldungen mit seiner Bezeichnung.
    /// </summary>
    public class StandardMeldungPersonengruppe
    {
        public virtual int Id { get; set; }

        /// <summary>
        /// Der dreistellige Personengruppenschlüssel, z. B. 101.
        /// </summary>
        public virtual int? Schluessel { get; set; }

        public virtual string Bezeichnung { get; set; }
    }
}
