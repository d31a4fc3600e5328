/*
 * Wraps a DBAP01 object that may be null and exposes its string fields under readable property
 * names. The wrapped value is set once in the constructor. Every accessor first checks IsBlock, so
 * callers can read any property without a null check and get null when no object was passed.
 * IsBlock tells a missing block apart from a present block whose fields are empty.
 */
using SocialInsurance.Germany.Messages.Pocos;

namespace QUANEDEX.Olump.Data.Classes.Block
{
  public class Dbap01: IBlock
  {
    /// <summary>
    /// Holds whatever the constructor received, including null. Nothing outside the class can
    /// replace it.
    /// </summary>
    private DBAP01 BaseValue { get; set; }

    public Dbap01(DBAP01 value)
    {
      BaseValue = value;
    }

    /// <summary>
    /// Every property below depends on this check. Without it, reading any property of a wrapper
    /// built from null would throw.
    /// </summary>
    public bool IsBlock => BaseValue != null;

    /// <summary>Datensatzkennung</summary>
    public string Kennung => IsBlock ? BaseValue.KE : (string)null;
    /// <summary>Anrede</summary>
    public string Anrede => IsBlock ? BaseValue.ANRAP : (string)null;
    /// <summary>Name 1</summary>
    public string Name1 => IsBlock ? BaseValue.NAME1 : (string)null;
    /// <summary>Name 2</summary>
    public string Name2 => IsBlock ? BaseValue.NAME2 : (string)null;
    /// <summary>Ansprechpartner</summary>
    public string Ansprechpartner => IsBlock ? BaseValue.NAMEAP : (string)null;
    /// <summary>Postleitzahl</summary>
    public string Postleitzahl => IsBlock ? BaseValue.PLZ : (string)null;
    /// <summary>Ort</summary>
    public string Wohnort => IsBlock ? BaseValue.ORT : (string)null;
    /// <summary>Straße<br/><br/>Gültig von Jahresmeldung 2011 bis Jahresmeldung 2013, ab Jahrsmeldung 2014 entfallen</summary>
    public string Strasse => IsBlock ? BaseValue.STR : (string)null;
    /// <summary>Hausnummer<br/><br/>Gültig von Jahresmeldung 2011 bis Jahresmeldung 2013, ab Jahrsmeldung 2014 entfallen</summary>
    public string Hausnummer => IsBlock ? BaseValue.NR : (string)null;
    /// <summary>Telefon</summary>
    public string Telefon => IsBlock ? BaseValue.TELAP : (string)null;
    /// <summary>Fax</summary>
    public string Fax => IsBlock ? BaseValue.FAXAP : (string)null;
    /// <summary>E-Mail</summary>
    public string EMail => IsBlock ? BaseValue.EMAILAP : (string)null;
  }
}
