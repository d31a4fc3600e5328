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
    /// Datensatzbeschreibung für Datensatz DSME05
    /// </summary>
    public class Dsme05 : IRecord
    {
        /// <summary>
        /// Ruft die Personengruppe ab
        /// </summary>
        /// <param name="session">Liefert die Session</param>
        /// <param name="key">Schlüssel</param>
        /// <returns></returns>
        private static string GetPersonGroup(ISession session, int key)
        {
            try
            {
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
            try
            {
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
            try
            {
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



        private DSME05 sozialversicherungsmeldungDSME05 { get; set; }

        /// <summary>
        /// Erstellt eine Instanz dieser Klasse
        /// </summary>
        /// <param name="value">Wert</param>
        /// <param name="session">Session</param>
        public Dsme05(DSME05 value, ISession session)
        {
            this.sozialversicherungsmeldungDSME05 = value;
            List<Dbfe> fehler = new List<Dbfe>();
            if (this.sozialversicherungsmeldungDSME05.DBFE != null
                && this.sozialversicherungsmeldungDSME05.DBFE.Any())
            {
                fehler.AddRange(this.sozialversicherungsmeldungDSME05.DBFE.Select(x => new Dbfe(x)).ToList());
            }

            this.Fehler = fehler;
            this.PersonenGruppeBeschreibung = GetPersonGroup(session, this.PersonenGruppeAnlage2);
            this.AbgabegrundBeschreibung = GetMessageReasons(session, this.Abgabegrund);
            if (int.TryParse(this.StaatsangehoerigkeitAnlage8, out int statoa8))
            {
                this.StaatsangehoerigkeitBeschreibung = GetNationality(session, statoa8.ToString("D3"));
            }

            this.DbanBlock = new Dban(this.sozialversicherungsmeldungDSME05.DBAN);
            this.DbeuBlock = new Dbeu(this.sozialversicherungsmeldungDSME05.DBEU);
            this.DbgbBlock = new Dbgb(this.sozialversicherungsmeldungDSME05.DBGB);
            this.DbksBlock = new Dbks(this.sozialversicherungsmeldungDSME05.DBKS);
            this.DbkvBlock = new Dbkv03(this.sozialversicherungsmeldungDSME05.DBKV);
            this.DbmeBlock = new Dbme05(this.sozialversicherungsmeldungDSME05.DBME);
            this.DbnaBlock = new Dbna(this.sozialversicherungsmeldungDSME05.DBNA);
            if (this.DbmeBlock.IsBlock)
            {
                this.SetDbmeDbValues(this.DbmeBlock, session);
            }

            this.DbrgBlock = new Dbrg(this.sozialversicherungsmeldungDSME05.DBRG);
            this.DbsoBlock = new Dbso(this.sozialversicherungsmeldungDSME05.DBSO);
            this.DbsvBlock = new Dbsv(this.sozialversicherungsmeldungDSME05.DBSV);
            this.DbuvBlock = new Dbuv0301(this.sozialversicherungsmeldungDSME05.DBUV);
            this.DbvrBlock = new Dbvr(this.sozialversicherungsmeldungDSME05.DBVR);
        }

        /// <summary>
        /// Setzt die Beschreibungen für Beitragsgruppe und Tätigkeitsschlüssel
        /// </summary>
        /// <param name="block">Block Dbme05</param>
        /// <param name="session">Session</param>
        private void SetDbmeDbValues(Dbme05 block, ISession session)
        {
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
        public string DatensatzId => this.sozialversicherungsmeldungDSME05.DSID;

        /// <summary>
        /// Ruft die Kennung ab
        /// </summary>
        public string Kennung => this.sozialversicherungsmeldungDSME05.KE;

        /// <summary>
        /// Ruft das Verfahren ab
        /// </summary>
        public string Verfahren => this.sozialversicherungsmeldungDSME05.VF;

        /// <summary>
        /// Ruft die AbsenderNr ab
        /// </summary>
        public string AbsenderNr => this.sozialversicherungsmeldungDSME05.ABSN;

        /// <summary>
        /// Ruft die EmpfaengerNr ab
        /// </summary>
        public string EmpfaengerNr => this.sozialversicherungsmeldungDSME05.EPNR;

        /// <summary>
        /// Ruft die Version ab
        /// </summary>
        public int? Version => this.sozialversicherungsmeldungDSME05.VERNR;

        /// <summary>
        /// Ruft das Datum der Erstellung ab
        /// </summary>
        public DateTime DatumErstellung => this.sozialversicherungsmeldungDSME05.ED;

        /// <summary>
        /// Ruft das Fehlerkennzeichen ab
        /// </summary>
        public FehlerKennzeichen FehlerKennzeichen => this.sozialversicherungsmeldungDSME05.FEKZ;

        /// <summary>
        /// Ruft den Fehleranzahl ab
        /// </summary>
        public int FehlerAnzahl => this.sozialversicherungsmeldungDSME05.FEAN;

        /// <summary>
        /// Ruft dieVersicherungsNummer ab
        /// </summary>
        public string VersicherungsNummer => this.sozialversicherungsmeldungDSME05.VSNR;

        /// <summary>
        /// Ruft die Versicherungstraeger ab
        /// </summary>
        public string Versicherungstraeger => this.sozialversicherungsmeldungDSME05.VSTR;

        /// <summary>
        /// Ruft die BetriebsNrVerursacher ab
        /// </summary>
        public string BetriebsNrVerursacher => this.sozialversicherungsmeldungDSME05.BBNRVU;

        /// <summary>
        /// Ruft die AktenzeichenVerursacher ab
        /// </summary>
        public string AktenzeichenVerursacher => this.sozialversicherungsmeldungDSME05.AZVU;

        /// <summary>
        /// Ruft dieBetriebsNrKrankenkasseBeschaeftigter ab
        /// </summary>
        public string BetriebsNrKrankenkasseBeschaeftigter => this.sozialversicherungsmeldungDSME05.BBNRKK;

        /// <summary>
        /// Ruft dieAktenzeichenKrankenkasse ab
        /// </summary>
        public string AktenzeichenKrankenkasse => this.sozialversicherungsmeldungDSME05.AZKK;

        /// <summary>
        /// Ruft die BetriebsNrAbrechnungsStelle ab
        /// </summary>
        public string BetriebsNrAbrechnungsStelle => this.sozialversicherungsmeldungDSME05.BBNRAS;

        /// <summary>
        /// Ruft die PersonenGruppeAnlage2 ab
        /// </summary>
        public int PersonenGruppeAnlage2 => this.sozialversicherungsmeldungDSME05.PERSGR;

        /// <summary>
        /// Ruft die PersonenGruppeBeschreibung ab
        /// </summary>
        public string PersonenGruppeBeschreibung { get; private set; }

        /// <summary>
        /// Ruft den Abgabegrund ab
        /// </summary>
        public int Abgabegrund => this.sozialversicherungsmeldungDSME05.GD;

        /// <summary>
        /// Ruft die BeschreibungAbgabegrund ab
        /// </summary>
        public string AbgabegrundBeschreibung { get; private set; }

        /// <summary>
        /// Ruft Staatsangehörigkeit Anlage8 ab
        /// </summary>
        public string StaatsangehoerigkeitAnlage8 => this.sozialversicherungsmeldungDSME05.SASC;

        /// <summary>
        /// Ruft BeschreibungStaatsangehoerigkeit ab
        /// </summary>
        public string StaatsangehoerigkeitBeschreibung { get; private set; }

        /// <summary>
        /// Ruft IstDatenbaustein_Dbme_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbmeVorhanden => this.sozialversicherungsmeldungDSME05.MMME;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbna_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbnaVorhanden => this.sozialversicherungsmeldungDSME05.MMNA;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbgb_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbgbVorhanden => this.sozialversicherungsmeldungDSME05.MMGB;

        /// <summary>
        /// Ruft IstDatenbaustein_Dban_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbanVorhanden => this.sozialversicherungsmeldungDSME05.MMAN;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbeu_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbeuVorhanden => this.sozialversicherungsmeldungDSME05.MMEU;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbuv_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbuvVorhanden => this.sozialversicherungsmeldungDSME05.MMUV;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbks_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbksVorhanden => this.sozialversicherungsmeldungDSME05.MMKS;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbsv_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbsvVorhanden => this.sozialversicherungsmeldungDSME05.MMSV;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbvr_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbvrVorhanden => this.sozialversicherungsmeldungDSME05.MMVR;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbrg_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbrgVorhanden => this.sozialversicherungsmeldungDSME05.MMRG;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbso_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbsoVorhanden => this.sozialversicherungsmeldungDSME05.MMSO;

        /// <summary>
        /// Ruft StatusFamilienangehoerige ab
        /// </summary>
        public string StatusFamilienangehoerige => this.sozialversicherungsmeldungDSME05.KENNZSTA;

        /// <summary>
        /// Ruft die VersionsNrKernpruefung ab
        /// </summary>
        public int? VersionsNrKernpruefung => this.sozialversicherungsmeldungDSME05.VERNRKP;

        /// <summary>
        /// Ruft IstDatenbaustein_Dbkv_Vorhanden ab
        /// </summary>
        public bool IstDatenbausteinDbkvVorhanden => this.sozialversicherungsmeldungDSME05.MMKV;

        /// <summary>
        /// Ruft die SoftwareProduktId ab
        /// </summary>
        public int? SoftwareProduktId => this.sozialversicherungsmeldungDSME05.PRODID;

        /// <summary>
        /// Ruft die SoftwareModifikationStandId ab
        /// </summary>
        public int? SoftwareModifikationStandId => this.sozialversicherungsmeldungDSME05.MODID;

        /// <summary>
        /// Ruft die AbsenderNrRentenversicherung ab
        /// </summary>
        public string AbsenderNrRentenversicherung => this.sozialversicherungsmeldungDSME05.ABSNRV;

        #region Blöcke

        /// <summary>
        /// Ruft den Datenbaustein Me ab
        /// </summary>
        public Dbme05 DbmeBlock { get; private set; }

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
