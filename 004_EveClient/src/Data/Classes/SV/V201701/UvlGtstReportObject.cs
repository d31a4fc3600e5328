/*
 * Holds one risk-tariff line of a UV wage report as display-ready strings; UvlReport fills one per
 * Gefahrentarifstelle.
 */
using NHibernate;
using SocialInsurance.Germany.Messages.Pocos.UV;

namespace QUANEDEX.Olump.Data.Classes.SV.V201701
{
  public class UvlGtstReportObject
  {
    #region Public Properties

    public string Betriebsnummer { get; set; }

    public string Gtst { get; set; }

    public string AnzahlVersicherte { get; set; }

    public string SummeStunden { get; set; }

    public string SummeEntgelt { get; set; }

    #endregion
  }
}
