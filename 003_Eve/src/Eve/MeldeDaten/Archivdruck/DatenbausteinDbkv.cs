/*
 * Reads one fixed-width data block out of the owning record's text, starting at a caller-given
 * offset, and exposes each field as a typed property. Which layout applies is set by a version
 * taken from the creation date of the last VOSZ record held by the owner's owner. Dates before
 * 2013 select layout 1, which ends at position 82, and later dates select layout 2, which ends at
 * position 150. Each property looks up its field's positions in the lazily built layout table,
 * cuts the substring through getField and converts it. Failures are logged and rethrown as
 * EveException. The date, the version and the layout table are each computed once per instance and
 * then cached.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
  using Exception = System.Exception;
  public class DatenbausteinDbkv : IDatenbaustein
  {
    private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Maps the trimmed two-digit KVGD value to its display text; KvGrundBeschreibung returns an
    /// empty string for any code not listed here.
    /// </summary>
    private static Dictionary<string, string> _kvGrundBeschreibungen = new Dictionary<string, string>
    {
      { "00", "ohne Besonderheiten" },
      { "01", "GKV-Monatsmeldung für unständig Beschäftigte" },
      { "02", "GKV-Monatsmeldung bei nicht vollständigem Sozialausgleich" }
    };

    /// <summary>
    /// Keyed by the integer parsed from the one-character KENNZGLE-SV field, so "0", "1" and "2"
    /// hit entries and any other digit yields an empty description.
    /// </summary>
    private static Dictionary<int, string> _kennzeichenGleitzoneBeschreibungen = new Dictionary<int, string>
    {
      { 0, "kein Arbeitsentgelt innerhalb der Gleitzone" },
      { 1, "Arbeitsentgelt innerhalb der Gleitzone" },
      { 2, "Arbeitsentgelt innerhalb der Gleitzone mit Verzicht auf die Gleitzonenregelung in der Rentenversicherung" }
    };

    /// <summary>
    /// Caches for DatumErstellungMeldung, Version and the layout table; null means not yet
    /// computed.
    /// </summary>
    private DateTime? _datumErstellungMeldung;
    private int? _version;
    private Dictionary<string, FeldSpec> _fieldSpec;

    /// <summary>
    /// The offset shifts every 1-based field position, so a block that starts after other data in
    /// the same record is read in place without copying it out.
    /// </summary>
    public DatenbausteinDbkv(IDatensatz owner, int offset)
    {
      Owner = owner;
      Offset = offset;

      // Owner is assigned first but only dereferenced through Satz below, so this check must stay
      // ahead of the Satz test or a null owner would fail with a NullReferenceException instead.
      if (owner == null)
      {
        throw new ArgumentNullException("owner");
      }


      // A record that is null, empty or only whitespace is rejected here, before any field is ever
      // accessed.
      if (String.IsNullOrWhiteSpace(Satz))
      {
        throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
      }
    }

    private string Satz
    {
      get { return Owner.Satz; }
    }


    /// <summary>
    /// Parsed with format yyyyMMdd from the DatumErstellung string of the last entry in
    /// DatensaetzeVosz; a malformed date surfaces as a FormatException on first use, inside
    /// whichever property triggered it.
    /// </summary>
    private DateTime DatumErstellungMeldung
    {
      get
      {
        if (_datumErstellungMeldung != null)
        {
          return _datumErstellungMeldung.Value;
        }

        // When the owner chain is missing or holds no VOSZ records, 1 January 2012 is used, which
        // makes Version resolve to 1.
        if (Owner != null && Owner.Owner != null && Owner.Owner.AnzahlVoszDatensaetze != 0)
        {
          _datumErstellungMeldung = DateTime.ParseExact(Owner.Owner.DatensaetzeVosz.Last().DatumErstellung, "yyyyMMdd", CultureInfo.CurrentCulture);
        }
        else
        {
          _datumErstellungMeldung = new DateTime(2012, 01, 01);
        }

        return _datumErstellungMeldung.Value;
      }
    }


    public int Version
    {
      get
      {
        if (_version != null)
        {
          return _version.Value;
        }

        // Example: a last VOSZ creation date of 20121231 gives 1 and 20130101 gives 2; the result
        // decides which fields GetFieldSpecifications adds.
        _version = (DatumErstellungMeldung < new DateTime(2013, 1, 1)) ? 1 : 2;
        return _version.Value;
      }
    }

    public int Offset { get; private set; }

    /// <summary>
    /// Builds the key-to-position table; positions are 1-based and inclusive, and the first ten
    /// fields, covering positions 1 to 50, are the same in both layouts.
    /// </summary>
    private Dictionary<string, FeldSpec> GetFieldSpecifications()
    {
      var retVal = new Dictionary<string, FeldSpec>();
      retVal.Add("KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG"));
      retVal.Add("KENNZST", new FeldSpec(5, 5, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZST", "KENNZ-STORNO"));
      retVal.Add("KVGD", new FeldSpec(6, 7, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KVGD", "KV-GRUND"));
      retVal.Add("SVTG", new FeldSpec(8, 9, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "SVTG", "SV-TAGE"));
      retVal.Add("ZRBG-KV", new FeldSpec(10, 17, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZRBG-KV", "ZEITRAUM-BEGINN"));
      retVal.Add("ZREN-KV", new FeldSpec(18, 25, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZREN-KV", "ZEITRAUM-ENDE"));
      retVal.Add("LFDEG", new FeldSpec(26, 33, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "LFDEG", "LAUFENDES-ENTGELT"));
      retVal.Add("EZEG", new FeldSpec(34, 41, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EZEG", "EINMALIGES-ENTGELT"));
      retVal.Add("BBGRU-KUG", new FeldSpec(42, 49, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "BBGRU-KUG", "BEITRAGSBEMESSUNGSGRUNDLAGE-KURZARBEITERGELD"));
      retVal.Add("KENNZGLE-SV", new FeldSpec(50, 50, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KENNZGLE-SV", "KENNZ-GLEITZONE"));

      // In layout 2 positions 51 and 52 become reserve fields, so EENW and SOSA exist only in
      // layout 1 and RJEG through LFDAV only in layout 2; "RESERVE" is present in both but at
      // different positions.
      switch (Version)
      {
        case 1:
          retVal.Add("EENW", new FeldSpec(51, 51, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "EENW", "ELTERNEIGENSCHAFT-NACHGEWIESEN"));
          retVal.Add("SOSA", new FeldSpec(52, 52, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "SOSA", "SONDERREGELUNG-PV"));
          retVal.Add("RESERVE", new FeldSpec(53, 82, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE"));
          break;
        case 2:
          retVal.Add("RESERVE-1", new FeldSpec(51, 51, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE-1", "RESERVE-1"));
          retVal.Add("RESERVE-2", new FeldSpec(52, 52, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE-2", "RESERVE-2"));
          retVal.Add("RJEG", new FeldSpec(53, 60, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "RJEG", "REGELMAESSIGES JAHRES-ENTGELT"));
          retVal.Add("BBGRU-ATG", new FeldSpec(61, 68, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "BBGRU-ATG", "BEITRAGS- BEMESSUNGS- GRUNDLAGE ENTGELT ALTERSTEIL-ZEIT"));
          retVal.Add("BYGR", new FeldSpec(69, 72, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "BYGR", "BEITRAGS-GRUPPE"));
          retVal.Add("KENNZRK", new FeldSpec(73, 73, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZRK", "KENNZ-RECHTSKREIS"));
          retVal.Add("LFDKV", new FeldSpec(74, 81, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "LFDKV", "LAUFENDES ENTGELT KV/PV"));
          retVal.Add("LFDRV", new FeldSpec(82, 89, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "LFDRV", "LAUFENDES ENTGELT RV"));
          retVal.Add("LFDAV", new FeldSpec(90, 97, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "LFDAV", "LAUFENDES ENTGELT ALV"));
          retVal.Add("RESERVE", new FeldSpec(98, 150, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE"));
          break;
      }
      return retVal;
    }

    /// <summary>
    /// Built on the first field access and kept for the instance's lifetime, so the layout is fixed
    /// by the Version seen at that moment.
    /// </summary>
    private Dictionary<string, FeldSpec> FieldSpec
    {
      get
      {
        if (_fieldSpec == null)
        {
          _fieldSpec = GetFieldSpecifications();
        }

        return _fieldSpec;
      }
    }

    /// <summary>
    /// Positions are shifted by Offset before cutting and the result is trimmed, so a field of
    /// blanks comes back as an empty string. Example: Offset 10 and ZRBG-KV (10 to 17) give
    /// internal positions 20 to 27, i.e. Substring(19, 8).
    /// </summary>
    private string getField(int startPos, int endPos)
    {
      int startPosIntern = startPos + Offset;
      int endPosIntern = endPos + Offset;

      if (startPosIntern < 0)
      {
        throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
      }

      if (startPosIntern > endPosIntern)
      {
        throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
      }

      // A field ending exactly at the last character of the record is allowed; one position beyond
      // raises EveException.
      if (endPosIntern > Satz.Length)
      {
        throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
      }

      return Satz.Substring(startPosIntern - 1, endPosIntern - startPosIntern + 1).Trim();
    }

    /// <summary>
    /// Keys missing from the current layout, including those belonging to the other version, throw
    /// KeyNotFoundException here, which the property getters wrap into EveException.
    /// </summary>
    private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
    {
      FeldSpec spec = FieldSpec[kurzBezeichnung];
      return getField(spec.StartPos, spec.EndPos);
    }

    public string Kennung
    {
      get
      {
        try
        {
          return GetFieldByKurzBezeichnung("KE");
        }
        catch (Exception ex)
        {
          // Every exception is caught, including the EveException thrown by getField, logged with
          // the property name and rethrown wrapped with the original as inner exception; all
          // getters below follow this pattern.
          string message = "Fehler beim Zugriff auf 'Kennung'";
          log.Error("[DatenbausteinDbkv.Kennung] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public bool Stornierung
    {
      get
      {
        try
        {
          // Only an exact "J" after trimming counts as a cancellation; a blank or any other value
          // yields false.
          return GetFieldByKurzBezeichnung("KENNZST") == "J";
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'Stornierung'";
          log.Error("[DatenbausteinDbkv.Stornierung] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public string KvGrund
    {
      get
      {
        try
        {
          return GetFieldByKurzBezeichnung("KVGD");
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'KvGrund'";
          log.Error("[DatenbausteinDbkv.KvGrund] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public string KvGrundBeschreibung
    {
      get
      {
        // KvGrund is extracted anew on each read, up to three times per call; an extraction error
        // propagates as the EveException from KvGrund rather than yielding an empty string.
        if (string.IsNullOrWhiteSpace(KvGrund) || !(_kvGrundBeschreibungen.ContainsKey(KvGrund)))
        {
          return string.Empty;
        }

        return _kvGrundBeschreibungen[KvGrund];
      }
    }

    public string SvTage
    {
      get
      {
        try
        {
          return GetFieldByKurzBezeichnung("SVTG");
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'SvTage'";
          log.Error("[DatenbausteinDbkv.SvTage] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public DateTime ZeitraumBeginn
    {
      get
      {
        try
        {
          // Parsed with the exact format yyyyMMdd; a blank or malformed field ends in a
          // FormatException that is wrapped below.
          return DateTime.ParseExact(GetFieldByKurzBezeichnung("ZRBG-KV"), "yyyyMMdd", CultureInfo.CurrentUICulture);
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'ZeitraumBeginn'";
          log.Error("[DatenbausteinDbkv.ZeitraumBeginn] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public DateTime ZeitraumEnde
    {
      get
      {
        try
        {
          return DateTime.ParseExact(GetFieldByKurzBezeichnung("ZREN-KV"), "yyyyMMdd", CultureInfo.CurrentUICulture);
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'ZeitraumEnde'";
          log.Error("[DatenbausteinDbkv.ZeitraumEnde] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public double LaufendesEntgelt
    {
      get
      {
        try
        {
          // The field holds an amount in cents as digits; for example "00012345" is parsed base 10
          // to 12345 and divided by 100.0 to give 123.45.
          return Convert.ToInt64(GetFieldByKurzBezeichnung("LFDEG"), 10) / 100.0;
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'LaufendesEntgelt'";
          log.Error("[DatenbausteinDbkv.LaufendesEntgelt] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public double EinmaligesEntgelt
    {
      get
      {
        try
        {
          return Convert.ToInt64(GetFieldByKurzBezeichnung("EZEG"), 10) / 100.0;
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'EinmaligesEntgelt'";
          log.Error("[DatenbausteinDbkv.EinmaligesEntgelt] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public double BeitragsbemessungsgrundlageBeiKUG
    {
      get
      {
        try
        {
          return Convert.ToInt64(GetFieldByKurzBezeichnung("BBGRU-KUG"), 10) / 100.0;
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'BeitragsbemessungsgrundlageBeiKUG'";
          log.Error("[DatenbausteinDbkv.BeitragsbemessungsgrundlageBeiKUG] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public int KennzeichenGleitzone
    {
      get
      {
        try
        {
          // Parsed base 10 from the single-digit field, e.g. "1" gives 1; a blank or non-digit
          // field throws and is wrapped.
          return Convert.ToInt32(GetFieldByKurzBezeichnung("KENNZGLE-SV"), 10);
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'KennzeichenGleitzone'";
          log.Error("[DatenbausteinDbkv.KennzeichenGleitzone] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public string KennzeichenGleitzoneBeschreibung
    {
      get
      {
        // Reads the field through KennzeichenGleitzone once per call, and an unparsable field
        // throws from there as EveException instead of falling back to an empty string.
        if (!(_kennzeichenGleitzoneBeschreibungen.ContainsKey(KennzeichenGleitzone)))
        {
          return string.Empty;
        }

        return _kennzeichenGleitzoneBeschreibungen[KennzeichenGleitzone];
      }
    }

    public bool? ElterneigenschaftNachgewiesen
    {
      get
      {
        try
        {
          // Layout 2 has no EENW key, so null is returned before the lookup, which would otherwise
          // fail with a missing key.
          if (Version > 1)
          {
            return null;
          }

          return GetFieldByKurzBezeichnung("EENW") == "J";
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'ElterneigenschaftNachgewiesen'";
          log.Error("[DatenbausteinDbkv.ElterneigenschaftNachgewiesen] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public bool? SonderregelungPv
    {
      get
      {
        try
        {
          if (Version > 1)
          {
            return null;
          }

          return GetFieldByKurzBezeichnung("SOSA") == "J";
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'SonderregelungPv'";
          log.Error("[DatenbausteinDbkv.SonderregelungPv] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public decimal? RegelmaessigesJahresEntgelt
    {
      get
      {
        try
        {
          // Layout 1 defines no RJEG key, so null here means the field does not exist in this
          // layout; in layout 2 a blank field also yields null.
          if (Version < 2)
          {
            return null;
          }

          string value = GetFieldByKurzBezeichnung("RJEG");
          if (String.IsNullOrEmpty(value))
          {
            return null;
          }

          // Decimal.Parse uses the current culture; for example "00450000" gives 450000 / 100 =
          // 4500, kept as decimal unlike the double amounts of the common fields.
          return Decimal.Parse(value) / 100;
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'RegelmaessigesJahresEntgelt'";
          log.Error("[DatenbausteinDbkv.RegelmaessigesJahresEntgelt] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public decimal? BeitragsBemessungsGrundlageEntgeltAltersteilzeit
    {
      get
      {
        try
        {
          if (Version < 2)
          {
            return null;
          }

          string value = GetFieldByKurzBezeichnung("BBGRU-ATG");
          if (String.IsNullOrEmpty(value))
          {
            return null;
          }

          return Decimal.Parse(value) / 100;
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'BeitragsBemessungsGrundlageEntgeltAltersteilzeit'";
          log.Error("[DatenbausteinDbkv.BeitragsBemessungsGrundlageEntgeltAltersteilzeit] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public string BeitragsGruppe
    {
      get
      {
        try
        {
          if (Version < 2)
          {
            return null;
          }

          // Returned as the trimmed raw text, not converted, even though the layout marks it
          // numeric.
          string value = GetFieldByKurzBezeichnung("BYGR");
          if (String.IsNullOrEmpty(value))
          {
            return null;
          }

          return value;
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'BeitragsGruppe'";
          log.Error("[DatenbausteinDbkv.BeitragsGruppe] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public string KennzRechtskreis
    {
      get
      {
        try
        {
          if (Version < 2)
          {
            return null;
          }

          string value = GetFieldByKurzBezeichnung("KENNZRK");
          if (String.IsNullOrEmpty(value))
          {
            return null;
          }

          return value;
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'KennzRechtskreis'";
          log.Error("[DatenbausteinDbkv.KennzRechtskreis] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public decimal? LaufendesEntgeltKvPv
    {
      get
      {
        try
        {
          if (Version < 2)
          {
            return null;
          }

          string value = GetFieldByKurzBezeichnung("LFDKV");
          if (String.IsNullOrEmpty(value))
          {
            return null;
          }

          return Decimal.Parse(value) / 100;
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'LaufendesEntgeltKvPv'";
          log.Error("[DatenbausteinDbkv.LaufendesEntgeltKvPv] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public decimal? LaufendesEntgeltRv
    {
      get
      {
        try
        {
          if (Version < 2)
          {
            return null;
          }

          string value = GetFieldByKurzBezeichnung("LFDRV");
          if (String.IsNullOrEmpty(value))
          {
            return null;
          }

          return Decimal.Parse(value) / 100;
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'LaufendesEntgeltRv'";
          log.Error("[DatenbausteinDbkv.LaufendesEntgeltRv] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public decimal? LaufendesEntgeltAlv
    {
      get
      {
        try
        {
          if (Version < 2)
          {
            return null;
          }

          string value = GetFieldByKurzBezeichnung("LFDAV");
          if (String.IsNullOrEmpty(value))
          {
            return null;
          }

          return Decimal.Parse(value) / 100;
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'LaufendesEntgeltAlv'";
          log.Error("[DatenbausteinDbkv.LaufendesEntgeltAlv] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public string Reserve
    {
      get
      {
        try
        {
          // Resolves to positions 53 to 82 in layout 1 and 98 to 150 in layout 2, so the extracted
          // length depends on Version.
          return GetFieldByKurzBezeichnung("RESERVE");
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'Reserve'";
          log.Error("[DatenbausteinDbkv.Reserve] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    /// <summary>
    /// The record supplying Satz; its own Owner is consulted for the VOSZ records that determine
    /// Version.
    /// </summary>
    public IDatensatz Owner { get; private set; }
  }
}
