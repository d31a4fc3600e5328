using System.Collections.Generic;

using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Block
{
  /// <summary>
  /// Wraps a DBBF record, and every property is null when the record is null.
  /// </summary>
  public class Dbbf: IBlock
  {
    private DBBF BaseValue { get; set; }

    public Dbbf(DBBF value)
    {
      BaseValue = value;
    }

    /// <summary>
    /// BestandFehler hands out the record's own list through a reference cast, not a copy, so
    /// changes to it reach the record.
    /// </summary>
    public bool IsBlock => BaseValue != null;

    /// <summary>Datensatzkennung<br/><br/>BF</summary>
    public string Kennung => IsBlock ? BaseValue.KE : (string)null;
    /// <summary>Anzahl Bestandsfehler<br/><br/>Enthält die Anzahl der Datenbausteine mit Bestandsfehlern in der vorgelegten Meldung.<br/><br/></summary>
    public int? AnzahlBestandFehler => IsBlock ? (int?)BaseValue.ANBF : null;
    /// <summary>Bestandsfehler<br/><br/>Enthält die Datenbausteinkennung, bei der ein Bestandsfehler aufgetren ist. Diese wird die Leerzeichen am Satzende abgeschnitten und folgt unmittelbar der vorherigen, das zweite Trennzeichen wird redundant geliefert. Allerdings erfolgt kein Abschneiden bei der letzten geführten Datenbausteinkennung. Somit wird das Feld bei N Bestandsfehlern mit der Länge 11 * (N-1) + 10 geliefert.<br/><br/></summary>
    public IList<string> BestandFehler => IsBlock ? (IList<string>)BaseValue.BF : null;
  }
}
