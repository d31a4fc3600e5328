namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Eintrag der Fehlerliste der Sozialversicherung (Fehlernummer und Fehlertext).
    /// </summary>
    public class MeldungFehlerliste
    {
        public virtual int Id { get; set; }

        /// <summary>
        /// Die Fehlernummer, z. B. "DSME010".
        /// </summary>
        public virtual string Nummer { get; set; }
    }
}
