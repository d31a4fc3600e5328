using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using QUANEDEX.Olump.Data.Classes.Block;
using QUANEDEX.Olump.Data.Classes.Record;

using Quanedex.Entities;
using SocialInsurance.Germany.Messages.Pocos;
using Eve.MeldeDaten;
using NHibernate;
using System.Linq;

namespace QUANEDEX.Olump.Data.Classes.SV.V201701
{
    /// <summary>
    /// Report object for DSBD and DSME (since they're so similar)
    /// </summary>
    [SuppressMessage("xamarinanalyzer", "DoNotUseHardMathDecimals", Justification = "This is fully specced, so it's OK here.")]
    [SuppressMessage("xamarinanalyzer", "DatesShouldUseCultureInfo", Justification = "This is fully specced, so it's OK here.")]
    public class DsbdDsmeReport : IReport
    {
        /// <summary>
        /// The error invalid message.
        /// </summary>
        private const string ErrorInvalidMessage = "Unerwarteter Meldesatz! DEUEV-Meldung nicht plausibel!";

        /// <summary>
        /// Initializes a new instance of the <see cref="DsbdDsmeReport"/> class.
        /// </summary>
        public DsbdDsmeReport(ISession session, SocialInsurance.Germany.Messages.Pocos.IDatensatz message)
        {
            // Füllen der DBKA und DBTN nur für DSBD

            // Get the reference number
            KE = message.KE;

            // DbfeBlocks is copied into a new list here, so later changes to message.DBFE do not
            // show through. ToList throws if DBFE is null.
            DbfeBlocks = message.DBFE.ToList();

            // Exactly one of DsmeData and DsbdData is set; the other stays null. Every getter
            // below relies on this.
            if (message is DSME0301)
            {
                this.DsmeData = new Data.Classes.Record.Dsme0301(message as SocialInsurance.Germany.Messages.Pocos.DSME0301, session);
            }
            else if (message is DSBD01)
            {
                this.DsbdData = new Data.Classes.Record.Dsbd(message as SocialInsurance.Germany.Messages.Pocos.DSBD01, session);
            }
            else
            {
                // Any message that is neither DSME0301 nor DSBD01 is rejected, and the exception
                // carries that message in a one-element list.
                throw new CreateMessageException(ErrorInvalidMessage, new List<IDatensatz> { message }, null);
            }

            // The lookup key depends on the message type. DSME uses DatensatzId,
            // VersicherungsNummer and the fixed VerfahrensKuerzel DUA, while DSBD uses only
            // BetriebsNrBetriebsstaette. This must run after the record is built, because IsDsme
            // is derived from DsmeData.
            CompanyClientNumber = IsDsme ?
                Utils.GetCompanyClientNumber(session, DsmeData.DatensatzId, DsmeData.VersicherungsNummer, VerfahrensKuerzel) :
                Utils.GetCompanyClientNumberDsbd(session, DsbdData.BetriebsNrBetriebsstaette);

            // Both the nullable number and the IsClientNumber flag must hold, so the Value access
            // on the next line only runs when a number is present.
            this.IsClientNumber = this.CompanyClientNumber.ClientNumber.HasValue && this.CompanyClientNumber.IsClientNumber;

            // The number is formatted with Utils.CultureDE. ClientNumber stays null whenever
            // IsClientNumber is false.
            this.ClientNumber = this.IsClientNumber ? this.CompanyClientNumber.ClientNumber.Value.ToString(Utils.CultureDE) : null;

            // SetBlocks must come last. It reads IsDsme and the Ist...Vorhanden getters, which
            // dereference DsmeData or DsbdData. Every block property ends up non-null, and an
            // absent block becomes an instance constructed with null.
            this.SetBlocks();
        }

        #region Properties
        /// <summary>
        /// This is the single switch for every getter. False means DsbdData is set, because the
        /// constructor throws before reaching this point when neither record was created.
        /// </summary>
        public bool IsDsme => this.DsmeData != null;

        /// <summary>
        /// The Verfahrenskürzel used to look up the client number
        /// </summary>
        public EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel => EveMeldeDatenVerfahrensKuerzel.DUA;

        /// <summary>
        /// Non-null only for DSME messages, and set only in the constructor.
        /// </summary>
        private Record.Dsme0301 DsmeData { get; set; }

        /// <summary>
        /// Non-null only for DSBD messages, and set only in the constructor.
        /// </summary>
        private Record.Dsbd DsbdData { get; set; }

        /// <summary>
        /// Result of the lookup in the constructor. Only IsClientNumber and ClientNumber expose it.
        /// </summary>
        private CompanyClientNumber CompanyClientNumber { get; set; }
        #endregion

        /// <summary>
        /// Sets the blocks from the nested quanedexs.
        /// </summary>
        [SuppressMessage("ReSharper", "ComplexConditionExpression", Justification = "This structure is fully specced, and so this method will stay mostly unchanged because of this.")]
        private void SetBlocks()
        {
            // DBKA
            this.DbkaBlock = (this.IsDsme || !this.IstDbkaVorhanden) ?
                new Block.Dbka(null) :
                this.DsbdData.DbkaBlock;

            // DBTN
            this.DbtnBlock = (this.IsDsme || !this.IstDbtnVorhanden) ?
                new Block.Dbtn(null) :
                this.DsbdData.DbtnBlock;

            // DBAN
            this.DbanBlock = (this.IsDsme && this.IstDatenbausteinDbanVorhanden) ?
                this.DsmeData.DbanBlock :
                new Block.Dban(null);

            // DBEU
            this.DbeuBlock = (this.IsDsme && this.IstDatenbausteinDbeuVorhanden) ?
                this.DsmeData.DbeuBlock :
                new Block.Dbeu(null);

            // DBGB
            this.DbgbBlock = (this.IsDsme && this.IstDatenbausteinDbgbVorhanden) ?
                this.DsmeData.DbgbBlock :
                new Block.Dbgb(null);

            // DBKS
            this.DbksBlock = (this.IsDsme && this.IstDatenbausteinDbksVorhanden) ?
                this.DsmeData.DbksBlock :
                new Block.Dbks(null);

            // DBKV
            this.DbkvBlock = (this.IsDsme && this.IstDatenbausteinDbkvVorhanden) ?
                this.DsmeData.DbkvBlock :
                new Block.Dbkv03(null);

            // DBME
            this.DbmeBlock = (this.IsDsme && this.IstDatenbausteinDbmeVorhanden) ?
                this.DsmeData.DbmeBlock :
                new Block.Dbme03(null);

            // DBNA
            this.DbnaBlock = (this.IsDsme && this.IstDatenbausteinDbnaVorhanden) ?
                this.DsmeData.DbnaBlock :
                new Block.Dbna(null);

            // DBRG
            this.DbrgBlock = (this.IsDsme && this.IstDatenbausteinDbrgVorhanden) ?
                this.DsmeData.DbrgBlock :
                new Block.Dbrg(null);

            // DBSO
            this.DbsoBlock = (this.IsDsme && this.IstDatenbausteinDbsoVorhanden) ?
                this.DsmeData.DbsoBlock :
                new Block.Dbso(null);

            // DBSV
            this.DbsvBlock = (this.IsDsme && this.IstDatenbausteinDbsvVorhanden) ?
                this.DsmeData.DbsvBlock :
                new Block.Dbsv(null);

            // DBUV
            this.DbuvBlock = (this.IsDsme && this.IstDatenbausteinDbuvVorhanden) ?
                this.DsmeData.DbuvBlock :
                new Block.Dbuv0301(null);

            // DBVR
            this.DbvrBlock = (this.IsDsme && this.IstDatenbausteinDbvrVorhanden) ?
                this.DsmeData.DbvrBlock :
                new Block.Dbvr(null);
        }

        #region IReport
        /// <summary>
        /// True if client number found
        /// </summary>
        public bool IsClientNumber { get; private set; }

        /// <summary>
        /// Clientnumber found else null
        /// </summary>
        public string ClientNumber { get; private set; }

        /// <summary>
        /// the reference number
        /// </summary>
        public string KE { get; private set; }

        /// <summary>
        /// Gets the DBKA Block (nur DSBD).
        /// </summary>
        public Dbka DbkaBlock { get; private set; }

        /// <summary>
        /// Gets the DBTN Block (nur DSBD).
        /// </summary>
        public Dbtn DbtnBlock { get; private set; }

        #region DSME
        /// <summary>
        /// Gets the DBAN (nur DSME).
        /// </summary>
        public Dban DbanBlock { get; private set; }

        /// <summary>
        /// Gets the DBEU Block.
        /// </summary>
        public Dbeu DbeuBlock { get; private set; }

        /// <summary>
        /// Gets the DBGB Block.
        /// </summary>
        public Dbgb DbgbBlock { get; private set; }

        /// <summary>
        /// Gets the DBKS Block.
        /// </summary>
        public Dbks DbksBlock { get; private set; }

        /// <summary>
        /// Gets the DBKV Block.
        /// </summary>
        public Dbkv03 DbkvBlock { get; private set; }

        /// <summary>
        /// Gets the DBME Block.
        /// </summary>
        public Dbme03 DbmeBlock { get; private set; }

        /// <summary>
        /// Gets the DBNA Block.
        /// </summary>
        public Dbna DbnaBlock { get; private set; }

        /// <summary>
        /// Gets the DBRG Block.
        /// </summary>
        public Dbrg DbrgBlock { get; private set; }

        /// <summary>
        /// Gets the DBSO Block.
        /// </summary>
        public Dbso DbsoBlock { get; private set; }

        /// <summary>
        /// Gets the DBSV Block.
        /// </summary>
        public Dbsv DbsvBlock { get; private set; }

        /// <summary>
        /// Gets the DBUV Block.
        /// </summary>
        public Dbuv0301 DbuvBlock { get; private set; }

        /// <summary>
        /// Gets the DBVR Block.
        /// </summary>
        public Dbvr DbvrBlock { get; private set; }
        #endregion

        /// <summary>
        /// Das gemeinsame Datenfeld <b>Fehleranzahl im Datensatz</b> gibt an, wie viele DBFE-Bausteine
        /// im Meldesatz enthalten sind. Es gibt an, wie viele Bausteine mit den Fehlerdetails das
        /// Meldeprogramm für diesen Datensatz an das Programm zurückgegeben hat.
        /// </summary>
        public IReadOnlyCollection<DBFE> DbfeBlocks { get; private set; }

        /// <summary>
        /// Das Aktenzeichen des Verursachers.
        /// </summary>
        public string AktenzeichenVerursacher
        {
            get
            {
                // Shared fields take the DSBD branch whenever IsDsme is false. This is safe only
                // because the constructor guarantees DsbdData is set in that case.
                return IsDsme ? this.DsmeData.AktenzeichenVerursacher : this.DsbdData.AktenzeichenVerursacher;
            }
        }

        /// <summary>
        /// Die Betriebsnummer des Absenders.
        /// </summary>
        public string BetriebsNrAbsender
        {
            get
            {
                return IsDsme ? this.DsmeData.BetriebsNrAbsender : this.DsbdData.BetriebsNrAbsender;
            }
        }

        /// <summary>
        /// Die Betriebsnummer der Abrechnungsstelle.
        /// </summary>
        public string BetriebsNrAbrechnungsStelle
        {
            get
            {
                return IsDsme ? this.DsmeData.BetriebsNrAbrechnungsStelle : this.DsbdData.BetriebsNrAbrechnungsStelle;
            }
        }

        /// <summary>
        /// Die Betriebsnummer des Empfängers.
        /// </summary>
        public string BetriebsNrEmpfaenger
        {
            get
            {
                return IsDsme ? this.DsmeData.BetriebsNrEmpfaenger : this.DsbdData.BetriebsNrEmpfaenger;
            }
        }

        /// <summary>
        /// Betriebsnummer der zuständigen Krankenkasse/der versorgungsbezüge-/einnahmen zahlenden Einrichtung/des Versicherungsunternehmens
        /// </summary>
        public string BetriebsNrKrankenkasseVersorger
        {
            // The two record types name this field differently. DSME supplies
            // BetriebsNrKrankenkasseBeschaeftigter and DSBD supplies
            // BetriebsNrVersorgEinrichtBeschaeft, and both map to this one property.
            get { return IsDsme ? this.DsmeData.BetriebsNrKrankenkasseBeschaeftigter : this.DsbdData.BetriebsNrVersorgEinrichtBeschaeft; }
        }

        /// <summary>
        /// Der Abgabegrund der Meldung.
        /// </summary>
        public int Abgabegrund
        {
            get
            {
                return IsDsme ? this.DsmeData.Abgabegrund : this.DsbdData.Abgabegrund;
            }
        }
        /// <summary>
        /// Wird nur bei DSME benutzt.
        /// </summary>
        public string AbgabegrundBeschreibung
        {
            get
            {
                // DSBD gives string.Empty here, not null as the other type-specific fields do.
                // Callers can therefore use the value without a null check.
                return IsDsme ? this.DsmeData.AbgabegrundBeschreibung : string.Empty;
            }
        }

        /// <summary>
        /// Datum der Erstellung des Datensatzes.
        /// </summary>
        public DateTime DatumErstellung
        {
            get
            {
                return IsDsme ? this.DsmeData.DatumErstellung : this.DsbdData.DatumErstellung;
            }
        }

        /// <summary>
        /// Die Anzahl der in dieser Meldung enthaltenen DBFE-Fehlerbausteine.
        /// </summary>
        public int FehlerAnzahl
        {
            get
            {
                // This is the count stated in the record itself, not the number of entries in
                // DbfeBlocks. The two are read separately.
                return IsDsme ? this.DsmeData.FehlerAnzahl : this.DsbdData.FehlerAnzahl;
            }
        }

        /// <summary>
        /// Datenfeld <b>Maximale Fehlerklasse</b>.
        /// Fehlerkennzeichen (kennzeichnet den Datensatz als fehlerhaft/unvollständig).
        /// </summary>
        public FehlerKennzeichen FEKZ
        {
            get
            {
                // Taken from the record's FehlerKennzeichen field.
                return IsDsme ? this.DsmeData.FehlerKennzeichen : this.DsbdData.FehlerKennzeichen;
            }
        }

        /// <summary>
        /// Datenfeld <b>Spezifikationsversion</b>.
        /// </summary>
        public int? Version
        {
            get
            {
                // Nullable for both record types, so a missing version passes through as null.
                return IsDsme ? this.DsmeData.Version : this.DsbdData.Version;
            }
        }

        /// <summary>
        /// Diese Kennzeichnung der Meldung ist 1-stellig.
        /// Die Bedeutung der einzelnen Kennzeichnung ist in <a href="https://www.datenaustauschverfahren.de/knappschaft/> Sozialversicherung > Allgemeine Informationen > Verzeichnis der Verfahrenskennzeichen
        /// http://www2.deutsche-rentenversicherung.de/RVKnappschaft/DRVKads.nsf/hlst/FA47FE94687E7BDAC1256F9F0032951E?opendocument
        /// http://www2.deutsche-rentenversicherung.de/RVKnappschaft/DRVKads.nsf/search/6319E17DB8BF8E3EC1257166003E1BDD/FA47FE94687E7BDAC1256F9F0032951E/FA47FE94687E7BDAC1256F9F0032951E/FA47FE94687E7BDAC1256F9F0032951E?NavNo=3
        /// </summary>
        /// <remarks>aus deuevscript.lst</remarks>
        public string Verfahren
        {
            get
            {
                return IsDsme ? this.DsmeData.Verfahren : this.DsbdData.Verfahren;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Zeile 1 des Namens des Betriebes</b>.
        /// </summary>
        public string BetriebsName1
        {
            get
            {
                // All DSBD-only fields give null for DSME, so a null value means either a DSME
                // message or an empty DSBD field.
                return IsDsme ? null : this.DsbdData.BetriebsName1;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Zeile 2 des Namens des Betriebes</b>
        /// </summary>
        public string BetriebsName2
        {
            get
            {
                return IsDsme ? null : this.DsbdData.BetriebsName2;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Zeile 3 des Namens des Betriebes</b>
        /// </summary>
        public string BetriebsName3
        {
            get
            {
                return IsDsme ? null : this.DsbdData.BetriebsName3;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Straße des Betriebes</b>.
        /// </summary>
        public string Strasse
        {
            get
            {
                return IsDsme ? null : this.DsbdData.Strasse;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Hausnummer</b>.
        /// </summary>
        public string Hausnummer
        {
            get
            {
                return IsDsme ? null : this.DsbdData.Hausnummer;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Postleitzahl</b> (Hinweis: Entfällt bei Postfach).
        /// </summary>
        public string Postleitzahl
        {
            get
            {
                return IsDsme ? null : this.DsbdData.Postleitzahl;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Ortsbezeichnung</b>.
        /// </summary>
        public string Ort
        {
            get
            {
                return IsDsme ? null : this.DsbdData.Ort;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Postfach</b>.
        /// </summary>
        public string Postfach
        {
            get
            {
                return IsDsme ? null : this.DsbdData.Postfach;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Postleitzahl des Postfachs</b>.
        /// </summary>
        public string PostleitzahlPostfach
        {
            get
            {
                return IsDsme ? null : this.DsbdData.PostleitzahlPostfach;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Ruhend-Kennzeichen</b>
        /// </summary>
        public string RuhendKennzeichen
        {
            get
            {
                return IsDsme ? null : this.DsbdData.RuhendKennzeichen;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Name des Sachbearbeiters</b>.
        ///
        /// Name des für Meldungen verantwortlichen Sachbearbeiters des Arbeitgebers.
        /// Name und Telefonnummer des Sachbearbeiters ermöglichen im Einzelfall eine schnelle Klärung etwaiger Rückfragen.
        /// </summary>
        public string AnsprechparterName
        {
            get
            {
                return IsDsme ? null : this.DsbdData.AnsprechparterName;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Anrede des Sachbearbeiters</b>.
        /// </summary>
        public string AnsprechpartnerAnrede
        {
            get
            {
                return IsDsme ? null : this.DsbdData.AnsprechpartnerAnrede;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Telefonnummer des Sachbearbeiters</b>.
        ///
        /// Name und Telefonnummer des Sachbearbeiters ermöglichen im Einzelfall eine schnelle Klärung etwaiger Rückfragen.
        /// </summary>
        public string AnsprechpartnerTelefon
        {
            get
            {
                return IsDsme ? null : this.DsbdData.AnsprechpartnerTelefon;
            }
        }

        [Obsolete()]
        public string WirtschaftsunterklasseWZ2008
        {
            get
            {
                return IsDsme ? null : this.DsbdData.WirtschaftsunterklasseWZ2008;
            }
        }

        /// <summary>
        /// DSBD - Die Betriebsnummer der meldenden Stelle
        /// </summary>
        public string BetriebsNrMeldendeStelle
        {
            get
            {
                return IsDsme ? null : this.DsbdData.BetriebsNrMeldendeStelle;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>Betriebsnummer der Betriebsstätte</b>
        /// </summary>
        public string BetriebsNrBetriebsstaette
        {
            get
            {
                // For DSBD this value is also the key for the client number lookup in the
                // constructor.
                return IsDsme ? null : this.DsbdData.BetriebsNrBetriebsstaette;
            }
        }

        /// <summary>
        /// DSBD - Datenfeld <b>DSID (Datensatz-Identifikationsnummer)</b>
        /// </summary>
        public string DatensatzId
        {
            get
            {
                // This is null for DSME, even though the constructor passes DsmeData.DatensatzId
                // to the client number lookup. Callers cannot read the DSME value through this
                // property.
                return IsDsme ? null : this.DsbdData.DatensatzId;
            }
        }

        /// <summary>
        /// DBKA - Enthalten, wenn DSBD-Meldung zusätzlich als Meldung DBKA für andere MK-Träger versendet werden soll
        /// </summary>
        public bool IstDbkaVorhanden
        {
            get
            {
                // Always false for DSME. SetBlocks then assigns an empty Dbka instead of reading
                // DsbdData.
                return !IsDsme && this.DsbdData.IstDbkaVorhanden;
            }
        }

        /// <summary>
        /// DBTN - Enthalten, wenn DSBD-Meldung zusätzlich als Meldung DBTN für andere MK-Träger versendet werden soll
        /// </summary>
        public bool IstDbtnVorhanden
        {
            get
            {
                // Always false for DSME. SetBlocks then assigns an empty Dbtn.
                return !IsDsme && this.DsbdData.IstDbtnVorhanden;
            }
        }

        #region DSME
        public string AktenzeichenKrankenkasse
        {
            get { return IsDsme ? DsmeData.AktenzeichenKrankenkasse : null; }
        }

        public string BetriebsNrVerursacher
        {
            get { return IsDsme ? DsmeData.BetriebsNrVerursacher : null; }
        }

        public string StatusFamilienangehoerige
        {
            get { return IsDsme ? DsmeData.StatusFamilienangehoerige : null; }
        }

        /// <summary>
        /// The short-circuit keeps DsmeData from being dereferenced for DSBD messages. The result
        /// is always false there, so SetBlocks uses an empty block.
        /// </summary>
        public bool IstDatenbausteinDbanVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbanVorhanden; }
        }

        /// <summary>
        /// Same pattern as DBAN: false for DSBD, and the record flag for DSME.
        /// </summary>
        public bool IstDatenbausteinDbeuVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbeuVorhanden; }
        }

        public bool IstDatenbausteinDbgbVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbgbVorhanden; }
        }

        public bool IstDatenbausteinDbksVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbksVorhanden; }
        }

        public bool IstDatenbausteinDbkvVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbkvVorhanden; }
        }

        public bool IstDatenbausteinDbmeVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbmeVorhanden; }
        }

        public bool IstDatenbausteinDbnaVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbnaVorhanden; }
        }

        public bool IstDatenbausteinDbrgVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbrgVorhanden; }
        }

        public bool IstDatenbausteinDbsoVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbsoVorhanden; }
        }

        public bool IstDatenbausteinDbsvVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbsvVorhanden; }
        }

        public bool IstDatenbausteinDbuvVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbuvVorhanden; }
        }

        public bool IstDatenbausteinDbvrVorhanden
        {
            get { return IsDsme && DsmeData.IstDatenbausteinDbvrVorhanden; }
        }

        public int? PersonenGruppeAnlage2
        {
            // The cast gives both branches of the conditional the common type int?, so null can be
            // returned for DSBD.
            get { return IsDsme ? (int?)DsmeData.PersonenGruppeAnlage2 : null; }
        }

        public string PersonenGruppeBeschreibung
        {
            get { return IsDsme ? DsmeData.PersonenGruppeBeschreibung : null; }
        }

        public string StaatsangehoerigkeitAnlage8
        {
            get { return IsDsme ? DsmeData.StaatsangehoerigkeitAnlage8 : null; }
        }

        public string StaatsangehoerigkeitBeschreibung
        {
            get { return IsDsme ? DsmeData.StaatsangehoerigkeitBeschreibung : null; }
        }

        public int? VersionsNrKernpruefung
        {
            get { return IsDsme ? DsmeData.VersionsNrKernpruefung : null; }
        }

        public string VersicherungsNummer
        {
            // For DSME this value is also part of the client number lookup key used in the
            // constructor.
            get { return IsDsme ? DsmeData.VersicherungsNummer : null; }
        }

        #endregion

        #endregion
    }
}
