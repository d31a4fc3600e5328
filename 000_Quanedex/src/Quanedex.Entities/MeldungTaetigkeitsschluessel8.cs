namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Schlüssel der Arbeitnehmerüberlassung im neunstelligen Tätigkeitsschlüssel (Stelle 8). Die Id ist der Schlüssel.
    /// </summary>
    public class MeldungTaetigkeitsschluessel8
    {
        public virtual int Id { get; set; }

        public virtual string Klartext { get; set; }
    }
}
