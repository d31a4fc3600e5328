/*
 * Holds an owner record and an offset for a fixed-width block but defines no fields, because its
 * layout table is empty and no public property reads from the record. The constructor still
 * rejects a null owner or a blank record. The private getField and GetFieldByKurzBezeichnung
 * helpers use the same 1-based, offset-shifted extraction as the sibling blocks.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
  public class DatenbausteinDbkss : IDatenbaustein
  {
    private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

    public DatenbausteinDbkss(IDatensatz owner, int offset)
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

    /// <summary>
    /// Returns an empty table, so GetFieldByKurzBezeichnung throws KeyNotFoundException for any key
    /// passed to it.
    /// </summary>
    private static Dictionary<string, FeldSpec> GetFieldSpecifications()
    {
      return new Dictionary<string, FeldSpec>
      {
      };
    }

    private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
    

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

    public IDatensatz Owner { get; private set; }
  }

}
