namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Berufsbezeichnung des Schlüsselverzeichnisses der ausgeübten Tätigkeit (Klassifikation der Berufe 2010),
    /// Stellen 1 bis 5 des neunstelligen Tätigkeitsschlüssels.
    /// </summary>
    public class MeldungTaetigkeitsschluesselLfdNr
    {
        public virtual int Id { get; set; }

        /// <summary>
        /// Der fünfstellige Schlüssel nach der Klassifikation der Berufe 2010.
        /// </summary>
        public virtual string KldB2010 { get; set; }

        public virtual string Berufsbezeichnung { get; set; }
    }
}
