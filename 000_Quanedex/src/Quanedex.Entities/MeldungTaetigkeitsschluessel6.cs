namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Schlüssel des höchsten allgemeinbildenden Schulabschlusses im neunstelligen Tätigkeitsschlüssel (Stelle 6). Die Id ist der Schlüssel.
    /// </summary>
    public class MeldungTaetigkeitsschluessel6
    {
        public virtual int Id { get; set; }

        public virtual string Klartext { get; set; }
    }
}
