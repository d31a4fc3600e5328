/*
 * Wraps one incoming record that is either a DSME0301 or a DSBD01 message, so callers can read
 * either kind through one set of properties. The constructor builds the matching record wrapper
 * with the NHibernate session, and each property then branches on IsDsme to forward to it. Fields
 * that belong only to the other kind come back as null, false or a null int. SetBlocks runs last
 * and fills every block property, either with the wrapper's block or with a new block built from
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using Quanedex.Entities;
using SocialInsurance.Germany.Messages.Pocos;

using QUANEDEX.Olump.Data.Classes.Block;
using QUANEDEX.Olump.Data.Classes.Record;

using DsbdRecord = QUANEDEX.Olump.Data.Classes.Record.Dsbd;
using DsmeRecord = QUANEDEX.Olump.Data.Classes.Record.Dsme0301;

namespace QUANEDEX.Olump.Data.Classes.SV.V201601
{
  /// <summary>
  /// Holds all relevant information for a DEUEV-Abrechnung, it's records and specific fields.
  /// </summary>
  public class DsbdDsmeReport : IReport
  {
    #region Constants

    /// <summary>
    /// Text of the exception thrown when the message is of neither supported type.
    /// </summary>
    private const string ErrorInvalidMessage =
      "Unerwarteter Meldesatz! DEUEV-Meldung nicht plausibel!";

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="DsbdDsmeReport"/> class.
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="message">The message.</param>
    /// <exception cref="CreateMessageException"></exception>
    public DsbdDsmeReport(ISession session, IDatensatz message)
    {
      // KE and the DBFE blocks are read before the type check, so both kinds expose them the same
      // way; ToList puts the blocks into a new list that is exposed read-only.
      KE = message.KE;
      DbfeBlocks = message.DBFE
        .ToList();

      // Only one of DsmeData and DsbdData is ever assigned, and IsDsme is derived from DsmeData
      // alone.
      if (message is DSME0301)
      {
        DsmeData = new DsmeRecord(message as DSME0301, session);
      }
      else if (message is DSBD01)
      {
        DsbdData = new DsbdRecord(message as DSBD01, session);
      }
      else
      {
        // Any other IDatensatz type aborts construction, and the offending message is handed to
        // the exception in a one-element list.
        throw new CreateMessageException(
          ErrorInvalidMessage,
          new List<IDatensatz> {message}
        );
      }

      // Must come after the record assignment, because SetBlocks reads IsDsme and the presence
      // flags, which dereference the chosen record.
      SetBlocks();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// False means DSBD, because the constructor throws for every other message type.
    /// </summary>
    public bool IsDsme => DsmeData != null;

    public string AktenzeichenVerursacher =>
      IsDsme ? DsmeData.AktenzeichenVerursacher : DsbdData.AktenzeichenVerursacher;

    public string BetriebsNrAbsender =>
      IsDsme ? DsmeData.BetriebsNrAbsender : DsbdData.BetriebsNrAbsender;

    public string BetriebsNrAbrechnungsStelle =>
      IsDsme ? DsmeData.BetriebsNrAbrechnungsStelle : DsbdData.BetriebsNrAbrechnungsStelle;

    public string BetriebsNrEmpfaenger =>
      IsDsme ? DsmeData.BetriebsNrEmpfaenger : DsbdData.BetriebsNrEmpfaenger;

    /// <summary>
    /// Each kind fills this from a differently named source field:
    /// BetriebsNrKrankenkasseBeschaeftigter for DSME and BetriebsNrVersorgEinrichtBeschaeft for
    /// DSBD.
    /// </summary>
    public string BetriebsNrKrankenkasseVersorger =>
        IsDsme ? DsmeData.BetriebsNrKrankenkasseBeschaeftigter : DsbdData.BetriebsNrVersorgEinrichtBeschaeft;

    /// <summary>
    /// Constant DUA for both kinds; it does not depend on the record.
    /// </summary>
    public EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel =>
      EveMeldeDatenVerfahrensKuerzel.DUA;

    public int Abgabegrund => IsDsme ? DsmeData.Abgabegrund : DsbdData.Abgabegrund;

    /// <summary>
    /// A DSBD report yields string.Empty here, not null as the other single-kind fields do.
    /// </summary>
    public string AbgabegrundBeschreibung =>
      IsDsme ? DsmeData.AbgabegrundBeschreibung : string.Empty;

    public DateTime DatumErstellung =>
      IsDsme ? DsmeData.DatumErstellung : DsbdData.DatumErstellung;

    public int FehlerAnzahl => IsDsme ? DsmeData.FehlerAnzahl : DsbdData.FehlerAnzahl;

    public FehlerKennzeichen FEKZ => IsDsme ? DsmeData.FehlerKennzeichen : DsbdData.FehlerKennzeichen;

    public int? Version => IsDsme ? DsmeData.Version : DsbdData.Version;

    public string Verfahren => IsDsme ? DsmeData.Verfahren : DsbdData.Verfahren;

    #endregion

    #region Virtual Dsbd-Properties

    /// <summary>
    /// Each property in this group returns null for a DSME report, so only DSBD reports supply
    /// company and contact data.
    /// </summary>
    public string BetriebsName1 => IsDsme ? null : DsbdData.BetriebsName1;
    public string BetriebsName2 => IsDsme ? null : DsbdData.BetriebsName2;
    public string BetriebsName3 => IsDsme ? null : DsbdData.BetriebsName3;
    public string Strasse => IsDsme ? null : DsbdData.Strasse;
    public string Hausnummer => IsDsme ? null : DsbdData.Hausnummer;
    public string Postleitzahl => IsDsme ? null : DsbdData.Postleitzahl;
    public string Ort => IsDsme ? null : DsbdData.Ort;
    public string Postfach => IsDsme ? null : DsbdData.Postfach;
    public string PostleitzahlPostfach => IsDsme ? null : DsbdData.PostleitzahlPostfach;
    public string RuhendKennzeichen => IsDsme ? null : DsbdData.RuhendKennzeichen;
    public string AnsprechparterName => IsDsme ? null : DsbdData.AnsprechparterName;
    public string AnsprechpartnerAnrede => IsDsme ? null : DsbdData.AnsprechpartnerAnrede;
    public string AnsprechpartnerTelefon => IsDsme ? null : DsbdData.AnsprechpartnerTelefon;
    [Obsolete]
    public string WirtschaftsunterklasseWZ2008 => IsDsme ? null : DsbdData.WirtschaftsunterklasseWZ2008;
    public string BetriebsNrMeldendeStelle => IsDsme ? null : DsbdData.BetriebsNrMeldendeStelle;
    public string BetriebsNrBetriebsstaette => IsDsme ? null : DsbdData.BetriebsNrBetriebsstaette;
    public string DatensatzId => IsDsme ? null : DsbdData.DatensatzId;

    /// <summary>
    /// The &amp;&amp; short-circuits for DSME, so the null DsbdData is never touched.
    /// </summary>
    public bool IstDbkaVorhanden => !IsDsme && DsbdData.IstDbkaVorhanden;

    #endregion

    #region Public Properties Dsme

    /// <summary>
    /// These mirror the DSBD group: a DSBD report gets null, and a DSME report reads from DsmeData.
    /// </summary>
    public string AktenzeichenKrankenkasse => IsDsme ? DsmeData.AktenzeichenKrankenkasse : null;
    public string BetriebsNrVerursacher => IsDsme ? DsmeData.BetriebsNrVerursacher : null;
    public string StatusFamilienangehoerige => IsDsme ? DsmeData.StatusFamilienangehoerige : null;

    /// <summary>
    /// Each flag is false for DSBD, and short-circuiting keeps the null DsmeData from being
    /// dereferenced.
    /// </summary>
    public bool IstDatenbausteinDbanVorhanden => IsDsme && DsmeData.IstDatenbausteinDbanVorhanden;
    public bool IstDatenbausteinDbeuVorhanden => IsDsme && DsmeData.IstDatenbausteinDbeuVorhanden;
    public bool IstDatenbausteinDbgbVorhanden => IsDsme && DsmeData.IstDatenbausteinDbgbVorhanden;
    public bool IstDatenbausteinDbksVorhanden => IsDsme && DsmeData.IstDatenbausteinDbksVorhanden;
    public bool IstDatenbausteinDbkvVorhanden => IsDsme && DsmeData.IstDatenbausteinDbkvVorhanden;
    public bool IstDatenbausteinDbmeVorhanden => IsDsme && DsmeData.IstDatenbausteinDbmeVorhanden;
    public bool IstDatenbausteinDbnaVorhanden => IsDsme && DsmeData.IstDatenbausteinDbnaVorhanden;
    public bool IstDatenbausteinDbrgVorhanden => IsDsme && DsmeData.IstDatenbausteinDbrgVorhanden;
    public bool IstDatenbausteinDbsoVorhanden => IsDsme && DsmeData.IstDatenbausteinDbsoVorhanden;
    public bool IstDatenbausteinDbsvVorhanden => IsDsme && DsmeData.IstDatenbausteinDbsvVorhanden;
    public bool IstDatenbausteinDbuvVorhanden => IsDsme && DsmeData.IstDatenbausteinDbuvVorhanden;
    public bool IstDatenbausteinDbvrVorhanden => IsDsme && DsmeData.IstDatenbausteinDbvrVorhanden;

    /// <summary>
    /// Although it sits among the DSME members, this reads DsbdData and is false for every DSME
    /// report.
    /// </summary>
    public bool IstDbtnVorhanden => !IsDsme && DsbdData.IstDbtnVorhanden;

    /// <summary>
    /// default(int?) is null, so a DSBD report has no person group and no check version.
    /// </summary>
    public int? PersonenGruppeAnlage2 => IsDsme ? DsmeData.PersonenGruppeAnlage2 : default(int?);
    public string PersonenGruppeBeschreibung => IsDsme ? DsmeData.PersonenGruppeBeschreibung : null;
    public string StaatsangehoerigkeitAnlage8 => IsDsme ? DsmeData.StaatsangehoerigkeitAnlage8 : null;
    public string StaatsangehoerigkeitBeschreibung => IsDsme ? DsmeData.StaatsangehoerigkeitBeschreibung : null;
    public int? VersionsNrKernpruefung => IsDsme ? DsmeData.VersionsNrKernpruefung : default(int?);
    public string VersicherungsNummer => IsDsme ? DsmeData.VersicherungsNummer : null;

    #endregion

    #region Public Properties Blocks

    public string KE { get; private set; }
    public Dbka DbkaBlock { get; private set; }
    public Dbtn DbtnBlock { get; private set; }
    public Dban DbanBlock { get; private set; }
    public Dbeu DbeuBlock { get; private set; }
    public Dbgb DbgbBlock { get; private set; }
    public Dbks DbksBlock { get; private set; }
    public Dbkv03 DbkvBlock { get; private set; }
    public Dbme03 DbmeBlock { get; private set; }
    public Dbna DbnaBlock { get; private set; }
    public Dbrg DbrgBlock { get; private set; }
    public Dbso DbsoBlock { get; private set; }
    public Dbsv DbsvBlock { get; private set; }
    public Dbuv0301 DbuvBlock { get; private set; }
    public Dbvr DbvrBlock { get; private set; }

    /// <summary>
    /// Set once in the constructor from the message's DBFE entries, for both kinds.
    /// </summary>
    public IReadOnlyCollection<DBFE> DbfeBlocks { get; private set; }

    #endregion

    #region Private Properties

    /// <summary>
    /// After construction exactly one of these two is non-null, and every public property relies on
    /// that.
    /// </summary>
    private DsmeRecord DsmeData { get; set; }
    private DsbdRecord DsbdData { get; set; }

    #endregion

    #region Private Methods

    /// <summary>
    /// Two blocks (Dbka, Dbtn) come only from DSBD, and twelve come only from DSME. For example, a
    /// DSBD report with DBKA present gets DsbdData.DbkaBlock, while all twelve DSME blocks become
    /// new instances built from null.
    /// </summary>
    private void SetBlocks()
    {
      // For DSME the presence flag is already false, so either test alone sends it to the new
      // empty block.
      DbkaBlock = IsDsme || !IstDbkaVorhanden ? new Dbka(null) : DsbdData.DbkaBlock;
      DbtnBlock = IsDsme || !IstDbtnVorhanden ? new Dbtn(null) : DsbdData.DbtnBlock;
      // A DSME block is taken from the record only when its matching IstDatenbaustein…Vorhanden
      // flag is true.
      DbanBlock = IsDsme && IstDatenbausteinDbanVorhanden ? DsmeData.DbanBlock : new Dban(null);
      DbeuBlock = IsDsme && IstDatenbausteinDbeuVorhanden ? DsmeData.DbeuBlock : new Dbeu(null);
      DbgbBlock = IsDsme && IstDatenbausteinDbgbVorhanden ? DsmeData.DbgbBlock : new Dbgb(null);
      DbksBlock = IsDsme && IstDatenbausteinDbksVorhanden ? DsmeData.DbksBlock : new Dbks(null);
      DbkvBlock = IsDsme && IstDatenbausteinDbkvVorhanden ? DsmeData.DbkvBlock : new Dbkv03(null);
      DbmeBlock = IsDsme && IstDatenbausteinDbmeVorhanden ? DsmeData.DbmeBlock : new Dbme03(null);
      DbnaBlock = IsDsme && IstDatenbausteinDbnaVorhanden ? DsmeData.DbnaBlock : new Dbna(null);
      DbrgBlock = IsDsme && IstDatenbausteinDbrgVorhanden ? DsmeData.DbrgBlock : new Dbrg(null);
      DbsoBlock = IsDsme && IstDatenbausteinDbsoVorhanden ? DsmeData.DbsoBlock : new Dbso(null);
      DbsvBlock = IsDsme && IstDatenbausteinDbsvVorhanden ? DsmeData.DbsvBlock : new Dbsv(null);
      DbuvBlock = IsDsme && IstDatenbausteinDbuvVorhanden ? DsmeData.DbuvBlock : new Dbuv0301(null);
      DbvrBlock = IsDsme && IstDatenbausteinDbvrVorhanden ? DsmeData.DbvrBlock : new Dbvr(null);
    }

    #endregion
  }

}
