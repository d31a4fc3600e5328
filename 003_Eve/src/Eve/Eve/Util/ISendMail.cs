using System.Net.Mail;
using Eve.Uebertragung;
using NLog;

namespace Eve.Util
{
/// <summary>
/// Schnittstelle für Klassen, die eMails versenden können
/// </summary>
public interface ISendMail
{
/// <summary>
/// Sendet die E-Mail
/// </summary>
/// <param name="toEmail">An</param>
/// <param name="subject">Betreff</param>
/// <param name="pathAuftragsDatei">volle Pfad der Auftragsdatei</param>
/// <param name="pathMeldeDaten">voller Pfad der Meldedatendatei</param>
/// <returns>Rückgabeinformationen</returns>
UebertragungReturnCode Send(string toEmail, string subject, string pathAuftragsDatei, string pathMeldeDaten);
}
}
