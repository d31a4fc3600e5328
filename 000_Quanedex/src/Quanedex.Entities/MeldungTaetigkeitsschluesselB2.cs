namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Schlüssel der Ausbildung im fünfstelligen Tätigkeitsschlüssel (Stelle 5). Die Id ist der Schlüssel.
    /// </summary>
    public class MeldungTaetigkeitsschluesselB2
    {
        public virtual int Id { get; set; }

        public virtual string Bezeichnung { get; set; }
    }
}
