namespace QUANEDEX.Olump.Data.Classes.Record
{
    using QUANEDEX.Olump.Data.Classes.Block;
    using Quanedex.Entities;

    using SocialInsurance.Germany.Messages.Pocos;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using NHibernate;
    using NHibernate.Linq;

    /// <summary>
    /// Datensatzbeschreibung für Datensatz DSME04
    /// </summary>
    public class Dsme04 : IRecord
    {
        /// <summary>
        /// Ruft die Personengruppe ab
        /// </summary>
        /// <param name="session">Liefert die Session</param>
        /// <param name="key">Schlüssel</param>
        /// <returns></returns>
        private static string GetPersonGroup(ISession session, int key)
        {
            // Any exception from the session, including connection or mapping errors, is swallowed
            // and turned into a missing description, so building the record never fails on this
            // lookup.
            try
            {
                // The query runs at FirstOrDefault, once per constructed record. Rows with a null
                // key are skipped. If several rows share the key, ordering by Id makes the lowest
                // Id the one that is used.
                var pg = session.Query<StandardMeldungPersonengruppe>()
                                .Where(x => x.Schluessel.HasValue)
                                .Where(x => x.Schluessel == key)
                                .OrderBy(x => x.Id)
                                .Select(x => x.Bezeichnung)
                                .FirstOrDefault();
                return pg;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Ruft die Abgabe Gründe ab
        /// </summary>
        /// <param name="session">Liefert die Session</param>
        /// <param name="key">Schlüssel</param>
        /// <returns></returns>
        private static string GetMessageReasons(ISession session, int key)
        {
            // A failed query yields null, just as an unknown reason code does, and does not stop
            // the record from being built.
            try
            {
                // This uses the same selection rule as the person group lookup. Only rows with a
                // key are considered, and among duplicates the lowest Id wins.
                var mR = session.Query<MeldungAbgabegrund>()
                                .Where(x => x.Schluessel.HasValue)
                                .Where(x => x.Schluessel == key)
                                .OrderBy(x => x.Id)
                                .Select(x => x.Bezeichnung)
                                .FirstOrDefault();
                return mR;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Ruft die Nationalität ab
        /// </summary>
        /// <param name="session">Liefert die Session</param>
        /// <param name="key">Schlüssel</param>
        /// <returns></returns>
        private static string GetNationality(ISession session, string key)
        {
            // Errors are swallowed here too, leaving StaatsangehoerigkeitBeschreibung null.
            try
            {
                // Rows whose Angehoerigkeit is null are excluded before ordering. A state entry
                // without a nationality text therefore never hides a later one with the same key
                // that has one. The key must already be in the three-digit form the caller
                // produces.
                var n = session.Query<Staat>()
                               .Where(x => x.Angehoerigkeit != null)
                               .Where(x => x.Schluessel == key)
                               .OrderBy(x => x.Id)
                               .Select(x => x.Angehoerigkeit)
                               .FirstOrDefault();

                return n;
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// This holds the message passed to the constructor. The pass-through properties read from
        /// it on every access rather than from copies. Only the descriptions, the blocks and Fehler
        /// are fixed at construction.
        /// </summary>
        private DSME04 sozialversicherungsmeldungDSME04 { get; set; }
        /// <summary>
        /// Erstellt eine Instanz dieser Klasse
        /// </summary>
        /// <param name="value">Wert</param>
        /// <param name="session">Session</param>
        public Dsme04(DSME04 value, ISession session)
        {
            // This must be set first. Every pass-through property reads from it, including
            // PersonenGruppeAnlage2, Abgabegrund and StaatsangehoerigkeitAnlage8, which the
            // lookups below use.
            this.sozialversicherungsmeldungDSME04 = value;
            // Fehler is never null. It is an empty list when the message has no DBFE entries, so
            // callers can enumerate it without a check.
            List<Dbfe> fehler = new List<Dbfe>();
            if (this.sozialversicherungsmeldungDSME04.DBFE != null
                && this.sozialversicherungsmeldungDSME04.DBFE.Any())
            {
                // Each raw error entry is wrapped in its own Dbfe, keeping the order the message
                // had.
                fehler.AddRange(this.sozialversicherungsmeldungDSME04.DBFE.Select(x => new Dbfe(x)).ToList());
            }

            this.Fehler = fehler;
            // PersonenGruppeBeschreibung is null both when no row matches the key and when the
            // query fails, so callers cannot tell those cases apart.
            this.PersonenGruppeBeschreibung = GetPersonGroup(session, this.PersonenGruppeAnlage2);
            this.AbgabegrundBeschreibung = GetMessageReasons(session, this.Abgabegrund);
            if (int.TryParse(this.StaatsangehoerigkeitAnlage8, out int statoa8))
            {
                // The code is parsed as a number and written back as at least three digits, so "5"
                // and "0005" both look up "005". If the value is null or not numeric, no query is
                // made and StaatsangehoerigkeitBeschreibung stays null.
                this.StaatsangehoerigkeitBeschreibung = GetNationality(session, statoa8.ToString("D3"));
            }

            // Each block wraps the matching part of the message. The IstDatenbaustein…Vorhanden
            // flags come straight from the message and are not derived from these blocks.
            this.DbanBlock = new Dban(this.sozialversicherungsmeldungDSME04.DBAN);
            this.DbeuBlock = new Dbeu(this.sozialversicherungsmeldungDSME04.DBEU);
            this.DbgbBlock = new Dbgb(this.sozialversicherungsmeldungDSME04.DBGB);
            this.DbksBlock = new Dbks(this.sozialversicherungsmeldungDSME04.DBKS);
            this.DbkvBlock = new Dbkv03(this.sozialversicherungsmeldungDSME04.DBKV);
            this.DbmeBlock = new Dbme04(this.sozialversicherungsmeldungDSME04.DBME);
            this.DbnaBlock = new Dbna(this.sozialversicherungsmeldungDSME04.DBNA);
            // DbmeBlock must be built before this check. The extra database lookups for
            // contribution group and activity key only run when the block reports itself as
            // present.
            if (this.DbmeBlock.IsBlock)
            {
                this.SetDbmeDbValues(this.DbmeBlock, session);
            }

            this.DbrgBlock = new Dbrg(this.sozialversicherungsmeldungDSME04.DBRG);
            this.DbsoBlock = new Dbso(this.sozialversicherungsmeldungDSME04.DBSO);
            this.DbsvBlock = new Dbsv(this.sozialversicherungsmeldungDSME04.DBSV);
            this.DbuvBlock = new Dbuv0301(this.sozialversicherungsmeldungDSME04.DBUV);
            this.DbvrBlock = new Dbvr(this.sozialversicherungsmeldungDSME04.DBVR);
        }

        /// <summary>
        /// Setzt die Beschreibungen für Beitragsgruppe und Tätigkeitsschlüssel
        /// </summary>
        /// <param name="block">Block Dbme04</param>
        /// <param name="session">Session</param>
        private void SetDbmeDbValues(Dbme04 block, ISession session)
        {
            // Each description is loaded only when its flag is set. A block without these values
            // causes no query.
            if (block.IstBeitragsGruppe)
            {
                block.SetBeitragsGruppenBeschreibung(session);
            }

            if (block.IstTaetigkeitsSchluessel)
            {
                block.SetTaetigkeitsSchluesselBeschreibung(session);
            }
        }

        /// <summary>
        /// Ruft die DatensatzId ab
        /// </summary>
        public string DatensatzId => this.sozialversicherungsmeldungDSME04.DSID;

        /// <summary>
        /// Ruft die Kennung ab
        /// </summary>
        public string Kennung => this.sozialversicherungsmeldungDSME04.KE;

        /// <summary>
        /// Ruft das Verfahren ab
        /// </summary>
        public string Verfahren => this.sozialversicherungsmeldungDSME04.VF;

        /// <summary>
        /// Ruft die AbsenderNr ab
        /// </summary>
        public string AbsenderNr => this.sozialversicherungsmeldungDSME04.ABSN;

        /// <summary>
        /// Ruft die EmpfaengerNr ab
        /// </summary>
        public string EmpfaengerNr => this.sozialversicherungsmeldungDSME04.EPNR;

        /// <summary>
        /// Ruft die Version ab
        /// </summary>
        public int? Version => this.sozialversicherungsmeldungDSME04.VERNR;

        /// <summary>
        /// Ruft das Datum der Erstellung ab
        /// </summary>
        public DateTime DatumErstellung => this.sozialversicherungsmeldungDSME04.ED;

        /// <summary>
        /// Ruft das Fehlerkennzeichen ab
        /// </summary>
        public FehlerKennzeichen FehlerKennzeichen => this.sozialversicherungsmeldungDSME04.FEKZ;

        /// <summary>
        /// Ruft den Fehleranzahl ab
        /// </summary>
        public int FehlerAnzahl => this.sozialversicherungsmeldungDSME04.FEAN;

        /// <summary>
        /// Ruft dieVersicherungsNummer ab
        /// </summary>
        public string VersicherungsNummer => this.sozialversicherungsmeldungDSME04.VSNR;

        /// <summary>
        /// Ruft die BetriebsNrVerursacher ab
        /// </summary>
        public string BetriebsNrVerursacher => this.sozialversicherungsmeldungDSME04.BBNRVU;

        /// <summary>
        /// Ruft die AktenzeichenVerursacher ab
        /// </summary>
        public string AktenzeichenVerursacher => this.sozialversicherungsmeldungDSME04.AZVU;

        /// <summary>
        /// Ruft dieBetriebsNrKrankenkasseBeschaeftigter ab
        /// </summary>
        public string BetriebsNrKrankenkasseBeschaeftigter => this.sozialversicherungsmeldungDSME04.BBNRKK;

        /// <summary>
        /// Ruft dieAktenzeichenKrankenkasse ab
        /// </summary>
        public string AktenzeichenKrankenkasse => this.sozialversicherungsmeldungDSME04.AZKK;

        /// <summary>
        /// Ruft die BetriebsNrAbrechnungsStelle ab
        /// </summary>
        public string BetriebsNrAbrechnungsStelle => this.sozialversicherungsmeldungDSME04.BBNRAS;

        /// <summary>
        /// Ruft die PersonenGruppeAnlage2 ab
        /// </summary>
        public int PersonenGruppeAnlage2 => this.sozialversicherungsmeldungDSME04.PERSGR;

        /// <summary>
        /// Ruft die PersonenGruppeBeschreibung ab
        /// </summary>
        public string PersonenGruppeBeschreibung { get; private set; }

        /// <summary>
        /// Ruft den Abgabegrund ab
        /// </summary>
        public int Abgabegrund => this.sozialversicherungsmeldungDSME04.GD;

        /// <summary>
        /// Ruft die BeschreibungAbgabegrund ab
        /// </summary>
        public string AbgabegrundBeschreibung { get; private set; }

        /// <summary>
        /// Ruft Staatsangehörigkeit Anlage8 ab
        /// </summary>
        public string StaatsangehoerigkeitAnlage8 => this.sozialversicherungsmeldungDSME04.SASC;

        /// <summary>
        /// Ruft BeschreibungStaatsangehoerigkeit ab
        /// </summary>
        public string StaatsangehoerigkeitBeschreibung { get; private set; }

        /// <summary>
        /// Ruft IstDatenbaustein_Dbme_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbmeVorhanden => this.sozialversicherungsmeldungDSME04.MMME;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbna_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbnaVorhanden => this.sozialversicherungsmeldungDSME04.MMNA;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbgb_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbgbVorhanden => this.sozialversicherungsmeldungDSME04.MMGB;

        /// <summary>
        /// Ruft IstDatenbaustein_Dban_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbanVorhanden => this.sozialversicherungsmeldungDSME04.MMAN;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbeu_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbeuVorhanden => this.sozialversicherungsmeldungDSME04.MMEU;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbuv_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbuvVorhanden => this.sozialversicherungsmeldungDSME04.MMUV;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbks_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbksVorhanden => this.sozialversicherungsmeldungDSME04.MMKS;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbsv_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbsvVorhanden => this.sozialversicherungsmeldungDSME04.MMSV;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbvr_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbvrVorhanden => this.sozialversicherungsmeldungDSME04.MMVR;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbrg_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbrgVorhanden => this.sozialversicherungsmeldungDSME04.MMRG;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbso_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbsoVorhanden => this.sozialversicherungsmeldungDSME04.MMSO;

        /// <summary>
        /// Ruft StatusFamilienangehoerige ab
        /// </summary>
        public string StatusFamilienangehoerige => this.sozialversicherungsmeldungDSME04.KENNZSTA;

        /// <summary>
        /// Ruft die VersionsNrKernpruefung ab
        /// </summary>
        public int? VersionsNrKernpruefung => this.sozialversicherungsmeldungDSME04.VERNRKP;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbkv_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbkvVorhanden => this.sozialversicherungsmeldungDSME04.MMKV;

        /// <summary>
        /// Ruft die SoftwareProduktId ab
        /// </summary>
        public int? SoftwareProduktId => this.sozialversicherungsmeldungDSME04.PRODID;

        /// <summary>
        /// Ruft die SoftwareModifikationStandId ab
        /// </summary>
        public int? SoftwareModifikationStandId => this.sozialversicherungsmeldungDSME04.MODID;

        /// <summary>
        /// Ruft die AbsenderNrRentenversicherung ab
        /// </summary>
        public string AbsenderNrRentenversicherung => this.sozialversicherungsmeldungDSME04.ABSNRV;

        #region Blöcke

        /// <summary>
        /// Ruft den Datenbaustein Me ab
        /// </summary>
        public Dbme04 DbmeBlock { get; private set; }

        /// <summary>
        /// Ruft den DatenBaustein Na ab
        /// </summary>
        public Dbna DbnaBlock { get; private set; }

        /// <summary>
        /// Ruft den Datenbaustein Gb ab
        /// </summary>
        public Dbgb DbgbBlock { get; private set; }

        /// <summary>
        /// Ruft den Datenbaustein An ab
        /// </summary>
        public Dban DbanBlock { get; private set; }

        /// <summary>
        /// Ruft den Datenbaustein Eu ab
        /// </summary>
        public Dbeu DbeuBlock { get; private set; }

        /// <summary>
        /// Ruft den Datenbaustein Uv ab
        /// </summary>
        public Dbuv0301 DbuvBlock { get; private set; }

        /// <summary>
        /// Ruft den Datenbaustein KS ab
        /// </summary>
        public Dbks DbksBlock { get; private set; }

        /// <summary>
        /// Ruft den Datenbaustein SO ab
        /// </summary>
        public Dbso DbsoBlock { get; private set; }

        /// <summary>
        /// Ruft den Datenbaum Kv ab
        /// </summary>
        public Dbkv03 DbkvBlock { get; private set; }

        /// <summary>
        /// Ruft den Datenbaum RG ab
        /// </summary>
        public Dbrg DbrgBlock { get; private set; }

        /// <summary>
        /// Ruft den Datenbaum Sv ab
        /// </summary>
        public Dbsv DbsvBlock { get; private set; }

        /// <summary>
        /// Ruft den Datenbaum VR ab
        /// </summary>
        public Dbvr DbvrBlock { get; private set; }

        /// <summary>
        /// Ruft die Fehler ab
        /// </summary>
        public IReadOnlyCollection<Dbfe> Fehler { get; private set; }

        #endregion
    }
}
