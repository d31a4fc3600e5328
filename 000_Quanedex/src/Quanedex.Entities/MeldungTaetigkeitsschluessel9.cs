namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Schlüssel der Vertragsform im neunstelligen Tätigkeitsschlüssel (Stelle 9). Die Id ist der Schlüssel.
    /// </summary>
    public class MeldungTaetigkeitsschluessel9
    {
        public virtual int Id { get; set; }

        public virtual string Klartext { get; set; }
    }
}
