namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Schlüssel der Stellung im Beruf im fünfstelligen Tätigkeitsschlüssel (Stelle 4). Die Id ist der Schlüssel.
    /// </summary>
    public class MeldungTaetigkeitsschluesselB1
    {
        public virtual int Id { get; set; }

        public virtual string Bezeichnung { get; set; }
    }
}
