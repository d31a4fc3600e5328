namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Schlüssel des höchsten beruflichen Ausbildungsabschlusses im neunstelligen Tätigkeitsschlüssel (Stelle 7). Die Id ist der Schlüssel.
    /// </summary>
    public class MeldungTaetigkeitsschluessel7
    {
        public virtual int Id { get; set; }

        public virtual string Klartext { get; set; }
    }
}
