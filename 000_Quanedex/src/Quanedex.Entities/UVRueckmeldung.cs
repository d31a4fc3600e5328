using System;
using System.Collections.Generic;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Rückmeldung des UV-Stammdatendienstes (Datensatz DSSD) zu den Mitgliedsdaten einer Firma.
    /// </summary>
    public class UVRueckmeldung
    {
        public virtual int Id { get; set; }

        public virtual BerufsgenossenschaftMitgliedsdaten Mitgliedsdaten { get; set; }

        public virtual DateTime Rueckmeldedatum { get; set; }

        public virtual string MitgliedsNr { get; set; }

        public virtual int Meldejahr { get; set; }

        public virtual int? LfdNr { get; set; }

        public virtual int? Beitragsmassstab { get; set; }

        public virtual DateTime MitglGueltigVon { get; set; }

        public virtual DateTime MitglGueltigBis { get; set; }

        /// <summary>
        /// Die zurückgemeldeten Gefahrtarifstellen.
        /// </summary>
        public virtual IList<UVRueckmeldungGTST> Gefahrentarifstellen { get; set; } = new List<UVRueckmeldungGTST>();
    }
}
