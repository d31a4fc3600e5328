namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Quittung zu einer ELENA-Datensendung (<see cref="EveDatenSendung.QuittungElena"/>).
    /// </summary>
    public class EveQuittungElena
    {
        public virtual int Id { get; set; }
    }
}
