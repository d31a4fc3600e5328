namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Schlüssel der ausgeübten Tätigkeit im fünfstelligen Tätigkeitsschlüssel (Stellen 1 bis 3).
    /// </summary>
    public class MeldungTaetigkeitsschluesselA
    {
        public virtual int Id { get; set; }

        /// <summary>
        /// Der dreistellige Tätigkeitsschlüssel.
        /// </summary>
        public virtual string Schluessel { get; set; }

        public virtual string Bezeichnung { get; set; }
    }
}
