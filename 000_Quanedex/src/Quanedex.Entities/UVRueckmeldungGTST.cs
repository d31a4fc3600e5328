using System;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Gefahrtarifstelle aus einer Rückmeldung des UV-Stammdatendienstes.
    /// </summary>
    public class UVRueckmeldungGTST
    {
        public virtual int Id { get; set; }

        public virtual UVRueckmeldung Rueckmeldung { get; set; }

        public virtual string Nummer { get; set; }

        public virtual string Name { get; set; }

        /// <summary>
        /// Die Betriebsnummer des Unfallversicherungsträgers für diese Gefahrtarifstelle.
        /// </summary>
        public virtual string UVBetriebsnummer { get; set; }

        public virtual DateTime GueltigVon { get; set; }

        public virtual DateTime? GueltigBis { get; set; }
    }
}
