/*
 * Turns one BEA record in the 201907 layout (DSBE04) into display strings for a report. The
 * constructor wraps the record and resolves the company client number through Utils. It then fills
 * the derived fields in SetBlocks and finally looks up the receiver name in the database. Most
 * getters read straight from the wrapped record, guarded by IsData, while dates, gender, days and
 * amounts are formatted once in SetBlocks with Utils.CultureDE.
 */
using QUANEDEX.Olump.Data.Classes.Record;
using Quanedex.Entities;
using Eve.MeldeDaten;
using NHibernate;
using NHibernate.Linq;
using SocialInsurance.Germany.Messages.Pocos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QUANEDEX.Olump.Data.Classes.SV.V201907
{
  public class BeaReport : IReport
  {
    private const string ErrorInvalidMessage = "Unerwarteter Meldesatz! Beitragserhebung nicht plausibel!";

    private Dsbe04 DsbeData { get; set; }

    private CompanyClientNumber CompanyClientNumber { get; set; }

    public BeaReport(ISession session, DSBE04 message)
    {
      DsbeData = new Dsbe04(message);
      if (DsbeData == null) { throw new CreateMessageException(ErrorInvalidMessage, new List<IDatensatz>() { message }); }

      KE = message.KE;

      // The procedure passed here is this class's fixed BEA value. IsClientNumber decides whether
      // ClientNumber is filled, and when it is, ClientNumber.Value must hold a value.
      CompanyClientNumber = Utils.GetCompanyClientNumber(session, message.DSID, message.MNRBV, VerfahrensKuerzel);
      IsClientNumber = CompanyClientNumber.IsClientNumber;
      ClientNumber = IsClientNumber ? CompanyClientNumber.ClientNumber.Value.ToString(Utils.CultureDE) : null;

      // SetBlocks must run before GetNameEmpfaenger: it sets IsData, and until then
      // BetriebsNrEmpfaenger returns null, so the receiver lookup would search for a null number.
      SetBlocks();
      NameEmpfaenger = GetNameEmpfaenger(session);
    }

    public bool IsDsme => false;

    public EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel => EveMeldeDatenVerfahrensKuerzel.BEA;

    private bool IsData { get; set; }

    private void SetBlocks()
    {
      IsData = DsbeData != null;
      if (!IsData) { return; }

      var datum = DsbeData.Abrechnungsmonat;
      // Months print as month and year, e.g. March 2020 becomes "03.2020".
      Abrechnungsmonat = datum.ToString("MM.yyyy", Utils.CultureDE);

      datum = DsbeData.Verarbeitungsmonat;
      Meldungsmonat = datum.ToString("MM.yyyy", Utils.CultureDE);

      // A null Meldevorgang counts as empty; only "K" after trimming marks a correction.
      IstKorrektur = (DsbeData.Meldevorgang??string.Empty).Trim() == "K";

      // Personendaten
      if (DsbeData.IstBausteinMitgliedsIdentVorhanden)
      {
        // Geburtsdatum stays null when the block carries no birth date.
        if (DsbeData.DbmiBlock.Geburtsdatum != null)
        {
          datum = DsbeData.DbmiBlock.Geburtsdatum.Value;
          Geburtsdatum = datum.ToString("dd.MM.yyyy", Utils.CultureDE);
        }
        // Only "M" maps to male; any other value, including empty or null, is shown as female.
        Geschlecht = (DsbeData.DbmiBlock.Geschlecht??string.Empty).Trim() == "M" ? "männlich" : "weiblich";
      }

      // SV Lohn
      var svt = DsbeData.SvTage * (string.IsNullOrWhiteSpace(DsbeData.VorzeichenSvTage) || DsbeData.VorzeichenSvTage == "+" ? 1 : -1);
      // The day count is negated only when its sign is set and is not "+", e.g. 30 days with sign
      // "-" gives "-30".
      SvTage = svt.ToString(Utils.CultureDE);
      LaufendesEntgeltImArbeitsMonat = GetFormatedCurrency(DsbeData.VorzeichenLaufendesEntgelt, DsbeData.LaufendesEntgelt);
      EinmalzahlungImArbeitsMonat = GetFormatedCurrency(DsbeData.VorzeichenEinmalEntgelt, DsbeData.EinmalEntgelt);
      BemessGrundlgeImArbeitsMonat = GetFormatedCurrency(DsbeData.VorzeichenBemessungEinmalEntgelt, DsbeData.BemessungEinmalEntgelt);
      PflichtBeitrgImArbeitsMonat = GetFormatedCurrency(DsbeData.VorzeichenPflichtbeitrag, DsbeData.Pflichtbeitrag);
      // Without a DbhbBlock the higher-insurance amount is shown as zero, and a null amount inside
      // the block also counts as zero.
      if (DsbeData.DbhbBlock == null) { HoeherVsBeitragImArbeitsMonat = GetFormatedCurrency("+", 0); }
      else { HoeherVsBeitragImArbeitsMonat = GetFormatedCurrency(DsbeData.DbhbBlock.VorzeichenHoeherversicherung, DsbeData.DbhbBlock.Hoeherversicherung ?? 0); }
    }

    /// <summary>
    /// Amounts arrive in cents. The value is converted to decimal before dividing so cents are not
    /// lost to integer division, then signed and formatted with the N pattern of Utils.CultureDE.
    /// Example: 123456 with sign "-" gives -1234.56 before formatting, while an empty or "+" sign
    /// keeps the value positive.
    /// </summary>
    private string GetFormatedCurrency(string sign, int value)
    {
      var factor = string.IsNullOrWhiteSpace(sign) || sign == "+" ? 1 : -1;
      return (Convert.ToDecimal(value) / 100 * factor).ToString("N", Utils.CultureDE);
    }

    public bool IsClientNumber { get; private set; }
    public string ClientNumber { get; private set; }

    public string Abrechnungsmonat { get; private set; }
    public string Meldungsmonat { get; private set; }
    public bool IstKorrektur { get; private set; }

    public string BetriebsNrEmpfaenger => IsData ? DsbeData.EmpfaengerNr : null;
    public string BetriebsNrVerursacher => IsData ? DsbeData.BetriebsnummerVerursacher : null;
    public string ArbeitgeberName => IsData ? DsbeData.Name1Arbeitgeber : null;
    public string ArbeitgeberName2 => IsData ? DsbeData.Name2Arbeitgeber : null;
    public string ArbeitgeberName3 => IsData ? DsbeData.Name3Arbeitgeber : null;

    /// <summary>
    /// Trim drops the separating space when one of the two parts is empty.
    /// </summary>
    public string StrasseHnr => IsData ? $"{DsbeData.StrasseDesBetriebes} {DsbeData.HausnummerDesBetriebes}".Trim() : null;
    public string PlzOrt => IsData ? $"{DsbeData.PostleitzahlDesBetriebes} {DsbeData.OrtDesBetriebes}".Trim() : null;

    /// <summary>
    /// Person fields need both a record and the member-identification block; otherwise they return
    /// null.
    /// </summary>
    public string Personalnummer => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.KennungArbeitnehmer : null;
    public string MitgliedsNrVersicherten => IsData ? DsbeData.MitgliedsnummerVersicherter : null;

    public string Familienname => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.Familienname : null;
    public string Vorname => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.Vorname : null;
    public string Vorsatzwort => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.Vorsatzwort : null;
    public string Namenszusatz => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.Namenszusatz : null;
    public string Titel => IsData && DsbeData.IstBausteinMitgliedsIdentVorhanden ? DsbeData.DbmiBlock.Titel : null;

    // Personendaten:
    public string Geburtsdatum { get; private set; }
    public string Geschlecht { get; private set; }

    // SV Lohn
    public string SvTage { get; private set; }
    public string LaufendesEntgeltImArbeitsMonat { get; private set; }
    public string EinmalzahlungImArbeitsMonat { get; private set; }
    public string BemessGrundlgeImArbeitsMonat { get; private set; }
    public int KennzeichenBeitragsZahler => DsbeData.KennzeichenBeitragzahlung;
    public string PflichtBeitrgImArbeitsMonat { get; private set; }
    public string HoeherVsBeitragImArbeitsMonat { get; private set; }

    public string KE { get; private set; }

    public string Verfahren => DsbeData.Verfahren;
    public int? Versionsnummer => DsbeData.Version;
    public int? VersionsnummerKernpruefung => DsbeData.VersionsNrKernPruefung;
    public DateTime? DatumErstellung => DsbeData.DatumErstellung;


    public string NameEmpfaenger { get; private set;}  

    /// <summary>
    /// Queries pension insurers by the receiver's company number through NHibernate LINQ. Exactly
    /// one match gives Name1 and Name2 joined by a space; none or several give an empty string.
    /// </summary>
    private string GetNameEmpfaenger(ISession session)
    {
      var query = from x in session.Query<Rentenversicherungskasse>() where x.Betriebsnummer == BetriebsNrEmpfaenger select x;
      var rvTraeger = query.ToList();
      if ((rvTraeger != null) && (rvTraeger.Count() == 1))
      {
        return rvTraeger[0].Name1 + " " + rvTraeger[0].Name2;
      }
      else
      {
        return "";
      }
    }
  }
}
