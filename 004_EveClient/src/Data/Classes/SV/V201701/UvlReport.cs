/*
 * Turns a DSLN0101 wage-report message into read-only display values. The constructor wraps the
 * message, resolves the company or client number through Utils for the UV procedure, and then
 * calls SetBlocks. SetBlocks formats the header counts, maps the reason code to a label, reads the
 * optional contact block and builds one UvlGtstReportObject per risk-tariff entry. Most values are
 * stored as preformatted strings, while the sender and receiver numbers and the version fields are
 * read from the wrapped data each time they are accessed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Quanedex.Entities;
using NHibernate;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.UV;
using QUANEDEX.Olump.Data.Classes.Block;
using QUANEDEX.Olump.Data.Classes.Record;

namespace QUANEDEX.Olump.Data.Classes.SV.V201701
{
  /// <summary>
  /// Holds all relevant information for a UV-Abrechnung, it's records and specific fields.
  /// </summary>
  public class UvlReport : IReport
  {
    #region Constants

    private const string ErrorInvalidMessage =
      "Unerwarteter Meldesatz! Lohnnachweis nicht plausibel!";

    #endregion

    #region Static Fields

    /// <summary>
    /// Keys match case-insensitively, so "uv01" also becomes "UV01 - Umlagelohnnachweis"; SetBlocks
    /// leaves any code not listed here unchanged.
    /// </summary>
    private static readonly Dictionary<string, string> _messageReasons =
      new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
      {
        { "UV01", "UV01 - Umlagelohnnachweis" },
        { "UV05", "UV05 - Lohnnachweis bei Einstellung des gesamten Unternehmens oder Änderung der formellen Zuständigkeit für selbiges" },
        { "UV06", "UV06 - Lohnnachweis bei Beendigung einer meldenden Stelle" },
        { "UV08", "UV08 - Lohnnachweis bei Insolvenzverfahren" },
        { "UV10", "UV10 - Abfrage der Stammdaten / Anzeige der Abgabe des Lohnnachweises" }
      };

    /// <summary>
    /// Salutation codes used by SetApBlock; a missing or unknown code yields no salutation at all.
    /// </summary>
    private static readonly Dictionary<string, string> _personAdress =
      new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
      {
        { "M", "Herr" },
        { "W", "Frau" }
      };

    #endregion

    #region Private Properties

    /// <summary>
    /// Wrapped message that SetBlocks and the public getters derive all report values from.
    /// </summary>
    private Dsln0101 DslnData { get; set; }

    private CompanyClientNumber CompanyClientNumber { get; set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="UvlReport"/> class.
    /// </summary>
    /// <param name="session">The session.</param>
    /// <param name="message">The message.</param>
    /// <exception cref="CreateMessageException"></exception>
    public UvlReport(ISession session, DSLN0101 message)
    {
      DslnData = new Dsln0101(message);
      if (DslnData == null)
      {
        throw new CreateMessageException(
          ErrorInvalidMessage,
          new List<IDatensatz> { message }
        );
      }

      KE = message.KE;

      // The lookup uses the message's DSID and BBNRLB together with the UV procedure code, which
      // is a constant and therefore already available here.
      CompanyClientNumber = Utils.GetCompanyClientNumber(
        session,
        message.DSID,
        message.BBNRLB, 
        VerfahrensKuerzel
      );

      IsClientNumber =  CompanyClientNumber.IsClientNumber;

      // ClientNumber.Value is read only when IsClientNumber is true; for company numbers
      // ClientNumber stays null.
      ClientNumber = 
        IsClientNumber 
        ? CompanyClientNumber.ClientNumber.Value.ToString(Utils.CultureDE) 
        : null;

      // SetBlocks runs last, after the wrapper and client number are in place, so every formatted
      // field is filled once construction returns.
      SetBlocks();
    }
    #endregion

    #region Public Properties

    public string KE { get; private set; }

    public bool IsDsme => false;

    public EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel => EveMeldeDatenVerfahrensKuerzel.UV;

    /// <summary>
    /// Set by SetBlocks; while false, IstStorno is false and the Betriebsnr, VorgangsId and
    /// Mitgliedsnummer getters return null.
    /// </summary>
    private bool IsData { get; set; }

    public bool IsClientNumber { get; private set; }

    public string ClientNumber { get; private set; }

    #endregion

    #region Private Methods

    private void SetBlocks()
    {
      IsData = DslnData != null;
      if (!IsData)
      {
        return;
      }

      // The creation timestamp is rendered day first, with a 24-hour clock and seconds.
      DatumErstellung = DslnData.DatumErstellung.ToString("dd.MM.yyyy HH:mm:ss", Utils.CultureDE);
      Meldejahr = DslnData.Meldejahr.ToString(Utils.CultureDE);
      // A missing sequence number stays null instead of becoming an empty string.
      LaufendeNummer = DslnData.LaufendeNummer?.ToString(Utils.CultureDE);
      Pin = DslnData.Pin.ToString(Utils.CultureDE);

      AnzahlGefahrentarife = DslnData.AnzahlGefahrentarife.ToString(Utils.CultureDE);
      AnzahlVersicherte = DslnData.AnzahlVersicherte.ToString(Utils.CultureDE);

      AnzahlFehler = DslnData.FehlerAnzahl.ToString(Utils.CultureDE);
      Fehlerkenzeichen = DslnData.FehlerKennzeichen.ToString();
      // Without a DBFU block, the master-data error count shows "0" rather than null.
      AnzahlStammdatenFehler =
        DslnData.DbfuBlock != null
        ? DslnData.DbfuBlock.AnzahlFehler.ToString(Utils.CultureDE)
        : "0";

      Abgabegrund = DslnData.Abgabegrund;
      Meldegrund = DslnData.Meldegrund;

      // A known code is replaced by its full label, for example "UV06" becomes "UV06 -
      // Lohnnachweis bei Beendigung einer meldenden Stelle"; other codes are kept as received.
      if (_messageReasons.ContainsKey(Meldegrund))
      {
        Meldegrund = _messageReasons[DslnData.Meldegrund];
      }

      // The catch takes every exception, so text that cannot be parsed as an integer leaves
      // DatensatzId null instead of aborting the report.
      try
      {
        DatensatzId = XmlConvert.ToInt32(DslnData.DatensatzId);
      }
      catch
      {
        DatensatzId = null;
      }

        // The contact block is optional; SetApBlock fills the contact fields only when the block
        // is present.
        SetApBlock(DslnData.DbapBlock);

      // Collects the risk-tariff lines; null entries are skipped, and an absent list still yields
      // an empty collection rather than null.
      var meldegrund = new List<UvlGtstReportObject>();
      
      if (DslnData.Gefahrentarifstellen != null)
      {
        foreach (var gt in DslnData.Gefahrentarifstellen)
        {
          var report = SetRiskClass(gt);
          if (report != null)
          {
            meldegrund.Add(report);
          }
        }
      }

      Gefahrentarife = meldegrund;
    }

    private void SetApBlock(Dbap01 block)
    {
      // When there is no usable block, IstAnsprechpartner stays false and every contact field
      // stays null.
      if ((block == null) || (!block.IsBlock))
      {
        return;
      }

      IstAnsprechpartner = true;

      // Trim drops the separator when one part is missing: Name1 "A" with an empty Name2 gives "A
      // " and then "A".
      NameMeldestelle = string.Format("{0} {1}",
        block.Name1,
        block.Name2).Trim();

      // An Anrede of "w" gives "Frau" followed by the contact name; with an unknown code the
      // leading space is trimmed away, so only the name remains.
      AnredeNameAnsprechpartner = string.Format("{0} {1}",
        _personAdress.ContainsKey(block.Anrede ?? string.Empty)
        ? _personAdress[block.Anrede]
        : string.Empty,
        block.Ansprechpartner).Trim();

      StrasseHnr = string.Format("{0} {1}",
        block.Strasse,
        block.Hausnummer).Trim();

      PlzOrt = string.Format("{0} {1}",
        block.Postleitzahl,
        block.Wohnort).Trim();

      Telefon = block.Telefon;
      Fax = block.Fax;
      EMail = block.EMail;
    }

    private UvlGtstReportObject SetRiskClass(DbUvGtInfo0101 gt)
    {
      if (gt == null)
      {
        return null;
      }

      // Hours and wages always get two decimals with group separators from Utils.CultureDE, so a
      // value of 1234.5 is shown grouped with the decimal part "50".
      return new UvlGtstReportObject
      {
        Betriebsnummer = gt.BetriebsnummerGefahrenstelle,
        Gtst = gt.KennungGefahrenstelle,
        AnzahlVersicherte = gt.AnzahlVersicherteGefahrenstelle.ToString(Utils.CultureDE),
        SummeStunden = Convert.ToDecimal(gt.SummeStundenGefahrenstelle)
          .ToString("#,##0.00", Utils.CultureDE),
        SummeEntgelt = Convert.ToDecimal(gt.SummeEntgeltGefahrenstelle)
          .ToString("#,##0.00", Utils.CultureDE)
      };
    }

    #endregion

    #region Public Properties

    public string DatumErstellung { get; private set; }
    public string Meldejahr { get; private set; }
    public string LaufendeNummer { get; private set; }
    public string Pin { get; private set; }
    public string Abgabegrund { get; private set; }
    public string Meldegrund { get; private set; }
    public string AnzahlGefahrentarife { get; private set; }
    public string AnzahlVersicherte { get; private set; }
    public string AnzahlFehler { get; private set; }
    public string Fehlerkenzeichen { get; private set; }
    public string AnzahlStammdatenFehler { get; private set; }
    private int? DatensatzId { get; set; }

    /// <summary>
    /// Reports no cancellation when no data was wrapped.
    /// </summary>
    public bool IstStorno => IsData && DslnData.IstStorno;

    public string BetriebsnrEmpfaenger => IsData ? DslnData.BetriebsnrEmpfaenger : null;
    public string BetriebsnrAbsender => IsData ? DslnData.BetriebsNrAbsender : null;
    public string BetriebsnrArbeitgeber => IsData ? DslnData.BetriebsnrLohnbetrieb : null;
    public string BetriebsnrAbrechner => IsData ? DslnData.BetriebsnrAbrechnungsstelle : null;
    public string BetriebsnrVersicherer => IsData ? DslnData.BetriebsnrUVTraeger : null;
    public string VorgangsId => IsData ? DslnData.VorgangsId : null;
    public string Mitgliedsnummer => IsData ? DslnData.Mitgliedsnummer : null;
    public bool IstAnsprechpartner { get; private set; }
    public string NameMeldestelle { get; private set; }
    public string AnredeNameAnsprechpartner { get; private set; }
    public string StrasseHnr { get; private set; }
    public string PlzOrt { get; private set; }
    public string Telefon { get; private set; }
    public string Fax { get; private set; }
    public string EMail { get; private set; }
    public string Verfahren { get { return DslnData.Verfahren; } }
    public int? Versionsnummer { get { return DslnData.Version; } }
    public int? Nebenversionsnummer { get { return DslnData.NebenVersion; } }
    public int? VersionsnummerKernpruefung { get {return DslnData.VersionsNrKernPruefung; } }
    public IReadOnlyCollection<UvlGtstReportObject> Gefahrentarife { get; private set; }
    #endregion
  }
}
