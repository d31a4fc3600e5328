namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Schlüssel der Beitragsgruppe zur Pflegeversicherung (vierte Stelle der Beitragsgruppe) mit seiner Bezeichnung.
    /// </summary>
    public class StandardPflegeversicherungBeitragsgruppe
    {
        public virtual int Id { get; set; }

        /// <summary>
        /// Die Ziffer der Beitragsgruppe.
        /// </summary>
        public virtual int Schluessel { get; set; }

        public virtual string Bezeichnung { get; set; }
    }
}
