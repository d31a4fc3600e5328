using System;
using System.Collections.Generic;
using Quanedex.Entities.Enums;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine DEÜV-Meldung der Lohnabrechnung für eine Person; ihre Id ist die Datensatz-ID (DSID) der versandten Meldung.
    /// </summary>
    public class DeuevMeldung
    {
        public virtual int Id { get; set; }

        public virtual Person Person { get; set; }

        public virtual DeuevMessageStatus Status { get; set; }

        /// <summary>
        /// Zeitpunkt der letzten Änderung von <see cref="Status"/>.
        /// </summary>
        public virtual DateTime? StatusDatum { get; set; }

        /// <summary>
        /// Die zu dieser Meldung zurückgemeldeten Fehler.
        /// </summary>
        public virtual IList<MeldungFehlerlisteVersand> MeldungFehlerlisteVersaende { get; set; } = new List<MeldungFehlerlisteVersand>();
    }
}
