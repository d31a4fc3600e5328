using QUANEDEX.Olump.Data.Classes.Block;
using Quanedex.Entities;
using NHibernate.Linq;
using SocialInsurance.Germany.Messages.Pocos;
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;

namespace QUANEDEX.Olump.Data.Classes.Record
{
    /// <summary>
    /// Der DSME 02 Satz
    /// </summary>
    public class Dsme02 : IRecord
    {
        #region Private methodse

        /// <summary>
        /// Gets the name of the person group.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        private static string GetPersonGroup(ISession session, int key)
        {
            // Any exception from the query, including a failed database access, is swallowed and
            // returned as null. A caller cannot tell it apart from "no matching row".
            try
            {
                // OrderBy Id makes the result deterministic when several rows share the key: the
                // row with the lowest Id wins. Rows with a null Schluessel are excluded before the
                // equality test.
                return session.Query<StandardMeldungPersonengruppe>()
                     .Where(x => x.Schluessel.HasValue)
                     .Where(x => x.Schluessel == key)
                     .OrderBy(x => x.Id)
                     .Select(x => x.Bezeichnung)
                     .FirstOrDefault();
            }
            catch
            {
                // A null here leaves PersonenGruppeBeschreibung null, but construction continues.
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the reason.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        private static string GetMessageReasons(ISession session, int key)
        {
            // Same catch-all pattern as GetPersonGroup: a failure and a miss both yield null.
            try
            {
                // When several rows carry the same key, the lowest Id wins.
                return session.Query<MeldungAbgabegrund>()
                     .Where(x => x.Schluessel.HasValue)
                     .Where(x => x.Schluessel == key)
                     .OrderBy(x => x.Id)
                     .Select(x => x.Bezeichnung)
                     .FirstOrDefault();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the nationality.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        private static string GetNationality(ISession session, string key)
        {
            // Errors yield null, exactly like a missing entry.
            try
            {
                // The key is compared as a string, so its format must match the stored Schluessel
                // exactly; the caller pads it to three digits. Rows without Angehoerigkeit text
                // are filtered out first, so the first row that has text is returned, even if a
                // lower Id with null text exists.
                return session.Query<Staat>()
                     .Where(x => x.Angehoerigkeit != null)
                     .Where(x => x.Schluessel == key)
                     .OrderBy(x => x.Id)
                     .Select(x => x.Angehoerigkeit)
                     .FirstOrDefault();
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// DSME02 Klasse
        /// </summary>
        private DSME02 BaseValue { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Dsme02"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public Dsme02(DSME02 value, ISession session)
        {
            // BaseValue must be set before the lookups below, because PersonenGruppeAnlage2,
            // Abgabegrund and StaatsangehoerigkeitAnlage8 all read through it.
            BaseValue = value;
            var dbfeList = new List<Dbfe>();
            // A null or an empty DBFE both leave Fehler as an empty list, never null.
            if (BaseValue.DBFE?.Any() == true)
                dbfeList.AddRange(BaseValue.DBFE.Select(x => new Dbfe(x)).ToList());
            Fehler = dbfeList;

            // Each lookup is a separate query on the passed session. One Dsme02 therefore issues
            // two queries here, plus a third when the nationality key is numeric. A failed query
            // leaves its description null instead of aborting construction.
            PersonenGruppeBeschreibung = GetPersonGroup(session, PersonenGruppeAnlage2);
            AbgabegrundBeschreibung = GetMessageReasons(session, Abgabegrund);

            // A null or non-numeric SASC skips the nationality lookup, and
            // StaatsangehoerigkeitBeschreibung stays null.
            if (int.TryParse(StaatsangehoerigkeitAnlage8, out var intValue))
            {
                // D3 pads the key to at least three digits: "7" and "07" both become "007", while
                // "123" stays "123". int.TryParse also accepts surrounding whitespace, so " 7"
                // maps to "007" as well.
                StaatsangehoerigkeitBeschreibung = GetNationality(session, intValue.ToString("D3"));
            }

            // Every block wrapper is built unconditionally, regardless of the Ist...Vorhanden
            // flags, so none of these properties is null after construction.
            DbanBlock = new Dban(BaseValue.DBAN);
            DbeuBlock = new Dbeu(BaseValue.DBEU);
            DbgbBlock = new Dbgb(BaseValue.DBGB);
            DbksBlock = new Dbks(BaseValue.DBKS);
            DbkvBlock = new Dbkv02(BaseValue.DBKV);
            DbmeBlock = new Dbme02(BaseValue.DBME);
            DbnaBlock = new Dbna(BaseValue.DBNA);
            // This check reads DbmeBlock, so it must stay after that block is constructed.
            // Descriptions are only looked up when IsBlock is true.
            if (DbmeBlock.IsBlock)
            {
                // The Dbme02 instance is modified in place: the descriptions end up on the block,
                // not on this record.
                SetDbmeDbValues(DbmeBlock, session);
            }
            // These remaining blocks do not depend on the DBME lookup, so their position after it
            // is not required.
            DbrgBlock = new Dbrg(BaseValue.DBRG);
            DbsoBlock = new Dbso(BaseValue.DBSO);
            DbsvBlock = new Dbsv(BaseValue.DBSV);
            DbuvBlock = new Dbuv02(BaseValue.DBUV);
            DbvrBlock = new Dbvr(BaseValue.DBVR);
        }

        /// <summary>
        /// Sets the database values.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="session">The session.</param>
        private void SetDbmeDbValues(Dbme02 block, ISession session)
        {
            // Each Set call is made only when its flag is true, so a block without a
            // Beitragsgruppe skips that call entirely.
            if (block.IstBeitragsGruppe)
            {
                block.SetBeitragsGruppenBeschreibung(session);
            }

            // Independent of the Beitragsgruppe step; either, both or neither may run.
            if (block.IstTaetigkeitsSchluessel)
            {
                block.SetTaetigkeitsSchluesselBeschreibung(session);
            }
        }
        #endregion

        #region IBase implementation

        /// <summary>
        /// Kennung
        /// </summary>
        public string Kennung => BaseValue.KE;

        /// <summary>
        /// Verfahren
        /// </summary>
        public string Verfahren => BaseValue.VF;

        /// <summary>
        /// Betriebsnummer des Absenders
        /// </summary>
        public string BetriebsNrAbsender => BaseValue.BBNRAB;

        /// <summary>
        /// Betriebsnummer des Empfaengers
        /// </summary>
        public string BetriebsNrEmpfaenger => BaseValue.BBNREP;

        /// <summary>
        /// Versnr
        /// </summary>
        public int? Version => BaseValue.VERNR;

        /// <summary>
        /// Erstellungsdatum
        /// </summary>
        public DateTime DatumErstellung => BaseValue.ED;

        /// <summary>
        /// Fehlerkennzeichen
        /// </summary>
        public FehlerKennzeichen FehlerKennzeichen => BaseValue.FEKZ;

        /// <summary>
        /// Fehleranzahl
        /// </summary>
        public int FehlerAnzahl => BaseValue.FEAN;

        /// <summary>
        /// Versicherungsnummer
        /// </summary>
        public string VersicherungsNummer => BaseValue.VSNR;

        /// <summary>
        /// Versicherungstraeger
        /// </summary>
        public string VersicherungsTraeger => BaseValue.VSTR;

        /// <summary>
        /// Betriebsnummer des Verursachers
        /// </summary>
        public string BetriebsNrVerursacher => BaseValue.BBNRVU;

        /// <summary>
        /// Aktenzeichen des Verursachers
        /// </summary>
        public string AktenzeichenVerursacher => BaseValue.AZVU;

        /// <summary>
        /// Betriebsnummer der Krankenkasse des Beschäftigten
        /// </summary>
        public string BetriebsNrKrankenkasseBeschaeftigter => BaseValue.BBNRKK;

        /// <summary>
        /// Aktenzeichen Krankenkasse
        /// </summary>
        public string AktenzeichenKrankenkasse => BaseValue.AZKK;

        /// <summary>
        /// Betriebsnummer der abrechnungsstelle
        /// </summary>
        public string BetriebsNrAbrechnungsStelle => BaseValue.BBNRAS;

        /// <summary>
        /// Personen Gruppe Anlage 2
        /// </summary>
        public int PersonenGruppeAnlage2 => BaseValue.PERSGR;
        /// <summary>
        /// Personen Gruppe Beschreibung
        /// </summary>
        public string PersonenGruppeBeschreibung { get; private set; }

        /// <summary>
        /// Abgabegrund
        /// </summary>
        public int Abgabegrund => BaseValue.GD;
        /// <summary>
        /// Abgabegrund Beschreibung
        /// </summary>
        public string AbgabegrundBeschreibung { get; private set; }

        /// <summary>
        /// Staatsangehoerigkeit nach Anlage 8 des EFEK
        /// </summary>
        public string StaatsangehoerigkeitAnlage8 => BaseValue.SASC;
        /// <summary>
        /// Staatsangehoerigkeit Beschreibung
        /// </summary>
        public string StaatsangehoerigkeitBeschreibung { get; private set; }

        /// <summary>
        /// Ist der Datenbaustein DBME vorhanden
        /// </summary>
        public bool IstDatenbausteinDbmeVorhanden => BaseValue.MMME;

        /// <summary>
        /// Ist der Datenbaustein DBNA vorhanden
        /// </summary>
        public bool IstDatenbausteinDbnaVorhanden => BaseValue.MMNA;

        /// <summary>
        /// Ist der Datenbaustein DBGB vorhanden
        /// </summary>
        public bool IstDatenbausteinDbgbVorhanden => BaseValue.MMGB;

        /// <summary>
        /// Ist der Datenbaustein DBAN vorhanden
        /// </summary>
        public bool IstDatenbausteinDbanVorhanden => BaseValue.MMAN;

        /// <summary>
        /// Ist der Datenbaustein DBEU vorhanden
        /// </summary>
        public bool IstDatenbausteinDbeuVorhanden => BaseValue.MMEU;

        /// <summary>
        /// Ist der Datenbaustein DBUV vorhanden
        /// </summary>
        public bool IstDatenbausteinDbuvVorhanden => BaseValue.MMUV;

        /// <summary>
        /// Ist der Datenbaustein DBKS vorhanden
        /// </summary>
        public bool IstDatenbausteinDbksVorhanden => BaseValue.MMKS;

        /// <summary>
        /// Ist der Datenbaustein DBSV vorhanden
        /// </summary>
        public bool IstDatenbausteinDbsvVorhanden => BaseValue.MMSV;

        /// <summary>
        /// Ist der Datenbaustein DBVR vorhanden
        /// </summary>
        public bool IstDatenbausteinDbvrVorhanden => BaseValue.MMVR;

        /// <summary>
        /// Ist der Datenbaustein DBRG vorhanden
        /// </summary>
        public bool IstDatenbausteinDbrgVorhanden => BaseValue.MMRG;

        /// <summary>
        /// Ist der Datenbaustein DBSO vorhanden
        /// </summary>
        public bool IstDatenbausteinDbsoVorhanden => BaseValue.MMSO;

        /// <summary>
        /// Ist der Datenbaustein DBUE am DSME02 vorhanden
        /// </summary>
        public bool? IstDatenbausteinDbueVorhanden => BaseValue.MMUE;

        /// <summary>
        /// Ist der Datenbaustein DBKV vorhanden
        /// </summary>
        public bool IstDatenbausteinDbkvVorhanden => BaseValue.MMKV;

        /// <summary>
        /// Meldung von Bundesagentur für Arbeit
        /// </summary>
        public string MeldungBundesagenturArbeit => BaseValue.KENNZUE;
        /// <summary>
        /// Übermittlungsweg Meldung von Bundesagentur für Arbeit Unipost
        /// </summary>
        public string UebermittlungswegMeldung => BaseValue.MMUEB;
        /// <summary>
        /// Kennzeichen Unipost
        /// </summary>
        public string KennzeichenUnipost => BaseValue.KENNZUP;
        /// <summary>
        /// Status Familienangehörige
        /// </summary>
        public string StatusFamilienangehoerige => BaseValue.KENNZSTA;
        /// <summary>
        /// Versionsnummer der dem Absender vorliegenden Kernprüfung
        /// </summary>
        public int? VersionsNrKernpruefung => BaseValue.VERNRKP;

        /// <summary>
        /// Das DBAN Objekt
        /// </summary>
        public Dban DbanBlock { get; private set; }
        /// <summary>
        /// Das DBEU Objekt
        /// </summary>
        public Dbeu DbeuBlock { get; private set; }
        /// <summary>
        /// Das DBGB Objekt
        /// </summary>
        public Dbgb DbgbBlock { get; private set; }
        /// <summary>
        /// Das DBKS Objekt
        /// </summary>
        public Dbks DbksBlock { get; private set; }

        /// <summary>
        /// Das DBKV Objekt
        /// </summary>
        public Dbkv02 DbkvBlock { get; private set; }

        /// <summary>
        /// Das DBME Objekt
        /// </summary>
        public Dbme02 DbmeBlock { get; private set; }

        /// <summary>
        /// Das DBNA Objekt
        /// </summary>
        public Dbna DbnaBlock { get; private set; }

        /// <summary>
        ///DBRG Objekt
        /// </summary>
        public Dbrg DbrgBlock { get; private set; }

        /// <summary>
        ///DBSO Objekt
        /// </summary>
        public Dbso DbsoBlock { get; private set; }

        /// <summary>
        ///DBSV Objekt
        /// </summary>
        public Dbsv DbsvBlock { get; private set; }

        /// <summary>
        ///DBUV Objekt
        /// </summary>
        public Dbuv02 DbuvBlock { get; private set; }

        /// <summary>
        ///DBVR Objekt
        /// </summary>
        public Dbvr DbvrBlock { get; private set; }
        /// <summary>
        /// Fehler
        /// </summary>
        public IReadOnlyCollection<Dbfe> Fehler { get; private set; }

        #endregion
    }
}
