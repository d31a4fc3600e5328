namespace Quanedex.Entities
{
    /// <summary>
    /// Ein Mandant der Lohnabrechnung; er versendet seine Meldungen über einen Absender für den Online-Versand.
    /// </summary>
    public class Mandant
    {
        public virtual int Id { get; set; }

        public virtual string Name { get; set; }

        /// <summary>
        /// Der Absender, über den die Meldungen des Mandanten online versandt werden.
        /// </summary>
        public virtual AbsenderOnlineversand Absender { get; set; }
    }
}
