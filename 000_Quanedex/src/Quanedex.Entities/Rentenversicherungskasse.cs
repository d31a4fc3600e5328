namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Träger der Rentenversicherung mit seiner Betriebsnummer.
    /// </summary>
    public class Rentenversicherungskasse
    {
        public virtual int Id { get; set; }

        public virtual string Betriebsnummer { get; set; }

        public virtual string Name1 { get; set; }

        public virtual string Name2 { get; set; }
    }
}
