/*
 * Reads a small fixed-width block from the owner's record at a given offset, using one static
 * layout of three fields at positions 1 to 4, 5 and 6. That layout is shared by all instances.
 * Each public property looks up its key, cuts the offset-shifted, trimmed substring through
 * getField and returns it as text. Any failure is logged and rethrown as EveException with the
 * original exception as inner exception. The constructor rejects a null owner and a blank record
 * before any field is read.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
  using Exception = System.Exception;
  public class DatenbausteinDbksk : IDatenbaustein
  {
    private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

    public DatenbausteinDbksk(IDatensatz owner, int offset)
    {
      Owner = owner;
      Offset = offset;

      if (owner == null)
      {
        throw new ArgumentNullException("owner");
      }

      if (String.IsNullOrWhiteSpace(Satz))
      {
        throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
      }
    }

    private string Satz
    {
      get { return Owner.Satz; }
    }

    public int Offset { get; private set; }

    private static Dictionary<string, FeldSpec> GetFieldSpecifications()
    {
      return new Dictionary<string, FeldSpec>
      {
        {
          "KE",
          new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG")
        },
        {
          "KENNZKS",
          new FeldSpec(5, 5, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZKS", "KENNZ-KNVSEE")
        },
        {
          "Stand",
          new FeldSpec(6, 6, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "Stand", "AUSBILDUNG")
        }
      };
    }

    /// <summary>
    /// Built once when the type is initialised and shared by every instance; unlike the layout in
    /// DatenbausteinDbkv it does not vary with a version.
    /// </summary>
    private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

    /// <summary>
    /// Same 1-based, inclusive position rules as the other blocks: Offset 0 and the field at 5 to 5
    /// give Substring(4, 1).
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
      if (endPosIntern > Satz.Length)
      {
        throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
      }

      return Satz.Substring(startPosIntern - 1, endPosIntern - startPosIntern + 1).Trim();
    }

    private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
    {
      FeldSpec spec = fieldSpec[kurzBezeichnung];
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
          string message = "Fehler beim Zugriff auf 'Kennung'";
          log.Error("[DatenbausteinDbksk.Kennung] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    public string KennzeichenDaten
    {
      get
      {
        try
        {
          return GetFieldByKurzBezeichnung("KENNZKS");
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'KennzeichenDaten'";
          log.Error("[DatenbausteinDbksk.KennzeichenDaten] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }

    /// <summary>
    /// Returns the single character at position 6 (key "Stand"), trimmed, so a blank there yields
    /// an empty string.
    /// </summary>
    public string der
    {
      get
      {
        try
        {
          return GetFieldByKurzBezeichnung("Stand");
        }
        catch (Exception ex)
        {
          string message = "Fehler beim Zugriff auf 'der'";
          log.Error("[DatenbausteinDbksk.der] " + message, ex);
          throw new EveException(message, ex);
        }
      }
    }


    public IDatensatz Owner { get; private set; }
  }

}
