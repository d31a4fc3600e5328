using System.Collections.Generic;
using QUANEDEX.Olump.Data.Classes.Block;
using SocialInsurance.Germany.Messages.Pocos;
using System;
using System.Linq;

namespace QUANEDEX.Olump.Data.Classes.Record
{
    /// <summary>
    /// Classe für den REC NCSZ
    /// </summary>
    public class Ncsz : IRecord
    {
        #region Properties

        /// <summary>
        /// Der Valuecontainer
        /// </summary>
        private NCSZ BaseValue { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Ncsz"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public Ncsz(NCSZ value)
        {
            // Unlike the other records, no session is taken, so Ncsz resolves no descriptions.
            // BaseValue must still be set first, because every property reads through it.
            BaseValue = value;
            var dbfeList = new List<Dbfe>();
            // A null or empty DBFE both skip the copy, without throwing.
            if (BaseValue.DBFE?.Any() == true)
                dbfeList.AddRange(BaseValue.DBFE.Select(x => new Dbfe(x)).ToList());
            // Fehler is never null; it is an empty collection when the record carries no DBFE
            // entries.
            Fehler = dbfeList;
        }

        #endregion

        #region IBase implementation

        /// <summary>
        /// Kennung
        /// </summary>
        public string Kennung => BaseValue.KE;

        /// <summary>
        /// Version ID
        /// </summary>
        public int? Version => BaseValue.VERNR;

        /// <summary>
        /// Betriebsnummer des Erstellers
        /// </summary>
        public string BetriebsNrErsteller => BaseValue.ABSN;

        /// <summary>
        /// Betriebsnummer des Empfängers
        /// </summary>
        public string BetriebsNrEmpfaenger => BaseValue.EPNR;

        /// <summary>
        /// Datum der Erstellung 
        /// </summary>
        public DateTime DatumErstellung => BaseValue.ED.ToDateTimeUnspecified();

        /// <summary>
        /// Dateifolgenummer
        /// </summary>
        public int Dateifolgenummer => BaseValue.DTNR;

        /// <summary>
        /// Anzahl der Datensaetze
        /// </summary>
        public int AnzahlDatensaetze => BaseValue.ZLSZ;

        /// <summary>
        /// DBFE forkommen
        /// </summary>
        public IReadOnlyCollection<Dbfe> Fehler { get; private set; }

        #endregion
    }
}
