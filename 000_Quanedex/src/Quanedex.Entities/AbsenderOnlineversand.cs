using System.Collections.Generic;

namespace Quanedex.Entities
{
    /// <summary>
    /// Der Absender (Datenlieferant) für den Online-Versand an Krankenkassen, Rentenversicherung und Finanzverwaltung.
    /// </summary>
    public class AbsenderOnlineversand
    {
        public virtual int Id { get; set; }

        public virtual string Betriebsnummer { get; set; }

        public virtual string Name1 { get; set; }

        public virtual string Name2 { get; set; }

        public virtual string Ansprechpartner { get; set; }

        public virtual bool IstFrau { get; set; }

        public virtual string Strasse { get; set; }

        public virtual string PLZ { get; set; }

        public virtual string Ort { get; set; }

        public virtual string Telefon { get; set; }

        public virtual string Fax { get; set; }

        public virtual string Email { get; set; }

        /// <summary>
        /// Die Mandanten, die über diesen Absender versenden.
        /// </summary>
        public virtual IList<Mandant> Mandanten { get; set; } = new List<Mandant>();
    }
}
