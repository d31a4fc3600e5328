/*
 * Builds a plain-text detail report for one data shipment (EveDatenSendung). The constructor
 * writes header lines into a StringWriter and picks one of two report bodies by transfer
 * procedure. Only at the end does it copy the text into Document. The default body parses the sent
 * file and, once a processing confirmation has been fetched, the reply message, listing every
 * record that carries error entries through SatzInfo. The newer procedures show only the status
 * and the stored protocol entry.
 */
using System.IO;
using System.Linq;

using Quanedex.Entities;
using Eve.MeldeDaten;
using log4net;
using SocialInsurance.Germany.Messages.Pocos;

namespace Eve.Uebertragung.ExtraSvMeldung
{
	/// <summary>
	/// Klasse zum Bilden der Detailinformationen der erfolgreichen Übertragung
	/// </summary>
	public class SvDetails
	{
		private readonly EveDatenSendung _sendung;
		/// <summary>
		/// Collects all report text for this instance; Document is taken from it once, after
		/// writing is finished.
		/// </summary>
		readonly TextWriter _writer = new StringWriter();

		/// <summary>
		/// Document
		/// </summary>
		public string Document { get; private set; }

		/// <summary></summary>
		public SvDetails(EveDatenSendung datenSendung)
		{
			_sendung = datenSendung;
			_writer.WriteLine($"Dateiname: {_sendung.MeldeDaten.DateiName}");
			// Procedure codes not listed in GetVerfahrenBeschreibung yield null, so the Verfahren
			// line is left out rather than printed empty.
			var verfahrensBeschreibung = GetVerfahrenBeschreibung(_sendung.MeldeDaten.VerfahrensKuerzel);
			if (!string.IsNullOrWhiteSpace(verfahrensBeschreibung))
			{
				_writer.WriteLine($"Verfahren: {verfahrensBeschreibung}");
			}
			// EricNew and ExtraSvMeldungNew shipments are reported from their protocol entry;
			// every other procedure, e-mail included, goes through the default body.
			if (_sendung.Verfahren == EveUebertragungsVerfahren.EricNew || _sendung.Verfahren == EveUebertragungsVerfahren.ExtraSvMeldungNew)
			{
				SvDetailsNeu(_sendung, _writer);
			}
			else
			{
				SvDetailsDefault(_sendung, _writer);
			}
			// Document is assigned only here, after the chosen body has written, so it holds the
			// complete report once the constructor returns.
			Document = _writer.ToString();
		}

		private static void SvDetailsDefault(EveDatenSendung sendung, TextWriter writer)
		{

			// The stored bytes are parsed so that ExtraSvKonfig.UebertragungMoeglich can inspect
			// the file content and recipient.
			var fileInfo = EveFileInfo.FromBytes(sendung.MeldeDaten.Daten, sendung.MeldeDaten.DateiName);

			var empfaenger = sendung.MeldeDaten.EmpfaengerBN;
			string message;
			// For e-mail shipments the && short-circuits and the server check is not run. A false
			// komoAufruf means no error details can exist, which the texts below report.
			var komoAufruf = (sendung.Verfahren != EveUebertragungsVerfahren.Email) && ExtraSvKonfig.UebertragungMoeglich(fileInfo, empfaenger, out message);

			// Null means no completed send step exists yet.
			var datenlieferung = GetDatenlieferung(sendung);
			if (datenlieferung == null)
			{
				writer.Write("Datei wurden noch nicht versendet, es liegt keine Verarbeitungsbestätigung vor.");
				if (!komoAufruf)
				{
					writer.WriteLine();
					writer.Write("Da diese Datei per E-Mail verschickt wird, stehen auch nach dem Versand keine Fehlerdetails zur Verfügung");
				}
				return;
			}

			writer.WriteLine($"Datei wurde am {datenlieferung.Timestamp} versendet");

			if (!komoAufruf)
			{
				writer.Write("Diese Datei wurde per E-Mail verschickt, daher stehen auch nach dem Versand keine Fehlerdetails zur Verfügung");
				return;
			}

			// The first ErgaenzungSv entry is treated as the processing confirmation; without one,
			// only the send time is reported.
			var ergSv = sendung.ErgaenzungSv.FirstOrDefault();
			if (ergSv == null)
			{
				writer.Write("Es liegt noch keine Verarbeitungsbestätigung vor.");
				return;
			}

			writer.WriteLine($"Verarbeitungsbestätigung am {ergSv.Timestamp} abgerufen.");

			writer.WriteLine();

			WriteStatus(sendung, writer);

			// The confirmation bytes are parsed as a message, reusing the original file name and
			// procedure code.
			var meldung = MessageInfo.Create(Message.Read(ergSv.Daten), sendung.MeldeDaten.DateiName, sendung.MeldeDaten.VerfahrensKuerzel);

			var datensaetze = meldung.Message.Datensaetze;
			foreach (var datensatz in datensaetze)
			{
				// nur Datensätze mit Feld-/Fehlerinformationen anzeigen
				if (datensatz.DBFE.Count > 0)
				{
					var info = SatzInfo(datensatz);
					writer.WriteLine(info);
				}
			}
		}

		private static void SvDetailsNeu(EveDatenSendung sendung, TextWriter writer)
		{

			WriteStatus(sendung, writer);
			writer.WriteLine();

				writer.Write("Protokoll: ");
            
            // Without a protocol entry, the report ends after "nicht vorhanden".
            if (sendung.ProtocolEntry == null)
            {
                writer.WriteLine("nicht vorhanden");
                return;
            }
            writer.WriteLine(sendung.ProtocolEntry.StatusText);
            writer.WriteLine(sendung.ProtocolEntry.Response);
        }

		private static void WriteStatus(EveDatenSendung sendung, TextWriter writer)
		{
				writer.Write("Status: ");
			// Any status not listed falls through to "unbekannt", so every value still produces a
			// status line.
			switch (sendung.VersandStatus)
			{
				case EveVersandStatus.Erfolgreich:
				writer.WriteLine("Daten erfolgreich verarbeitet");
				break;

				case EveVersandStatus.VersendetRueckmeldungTeilweiseAbgewiesen:
						writer.WriteLine("Daten teilweise verarbeitet");
						break;

				case EveVersandStatus.Abgewiesen:
						writer.WriteLine("Daten wurden nicht verarbeitet");
						break;

				case EveVersandStatus.Bereitgestellt:
						writer.WriteLine("Bereit zum Versand");
						break;

				case EveVersandStatus.Gesendet:
						writer.WriteLine("Versandt (noch keine Rückmeldung)");
						break;

				case EveVersandStatus.Empfangsbestätigung:
						writer.WriteLine("Versandt (bestätigt)");
						break;

				case EveVersandStatus.Fehlerhaft:
						writer.WriteLine("Fehlerhaft");
						break;

				default:
						writer.WriteLine("unbekannt");
						break;
			}
		}

		private static EveUebertragung GetDatenlieferung(EveDatenSendung sendung)
		{
			// Returns the newest completed Versenden transfer by Timestamp. For example, completed
			// sends at 10:00 and 11:00 yield the 11:00 one, and an unfinished send at 12:00 is
			// ignored. Returns null if there is none.
			return sendung.Uebertragungen
				.Where(x => x.UebertragungsSchrittAbgeschlossen)
				.Where(x => x.Art == EveUebertragungsArt.Versenden).OrderByDescending(x => x.Timestamp).FirstOrDefault();
		}

		/// <summary>
		/// Liefert die Detailinformationen eines Satzes
		/// </summary>
		/// <param name="record"></param>
		/// <returns></returns>
		public static string SatzInfo(IDatensatz record)
		{
			TextWriter satzInfo = new StringWriter();
			// Only the first DBNA and DBGB blocks are used, and either may be absent.
			var dbna = record.Datenbausteine.OfType<DBNA>().FirstOrDefault();
			var dbgb = record.Datenbausteine.OfType<DBGB>().FirstOrDefault();
			if (dbna != null)
			{
				if (!string.IsNullOrWhiteSpace(dbna.VONA))
				{
					satzInfo.WriteLine("Vorname: " + dbna.VONA);
				}
				if (!string.IsNullOrWhiteSpace(dbna.FMNA))
				{
					satzInfo.WriteLine("Nachnahme: " + dbna.FMNA);
				}
			}
			if (dbgb != null)
			{
				// The birth date is written whenever DBGB exists, even if empty, unlike the name
				// and place fields.
				satzInfo.WriteLine("Geburtsdatum: " + dbgb.GBDT);
				if (!string.IsNullOrWhiteSpace(dbgb.GBOT))
				{
					satzInfo.WriteLine("Geburtsort: " + dbgb.GBOT);
				}
			}
			foreach (var rdErr in record.DBFE)
			{
				// Each FE value is split after its seventh character, so "ABCDEFGText" is printed
				// as "[ABCDEFG] Text". A value shorter than seven characters makes Substring throw
				// ArgumentOutOfRangeException.
				var bez = rdErr.FE.Substring(0, 7);
				var txt = rdErr.FE.Substring(7);
				satzInfo.WriteLine($"[{bez}] {txt}");
			}
			return satzInfo.ToString();
		}

		/// <summary>
		/// Liefert die Verfahrensbeschreibung zur Dateiklasse
		/// </summary>
		/// <param name="vk"></param>
		/// <returns></returns>
		private static string GetVerfahrenBeschreibung(EveMeldeDatenVerfahrensKuerzel vk)
		{
			switch (vk)
			{
				case EveMeldeDatenVerfahrensKuerzel.AAG:
					return "Erstattungsantrag AAG";

				case EveMeldeDatenVerfahrensKuerzel.BEA:
					return "Beitragserhebung";

				case EveMeldeDatenVerfahrensKuerzel.BNA:
					return "Beitragsnachweis";

				case EveMeldeDatenVerfahrensKuerzel.DUA:
					return "DEÜV-Meldung";

				case EveMeldeDatenVerfahrensKuerzel.EEL:
					return "Entgeltersatzleistung";

				case EveMeldeDatenVerfahrensKuerzel.ENA:
					return "Versand Entgeltnachweis (Elena)";

				case EveMeldeDatenVerfahrensKuerzel.ENR:
					return "Abfrage Versicherungsnummer (Elena)";

				case EveMeldeDatenVerfahrensKuerzel.A1:
					return "A1-Antrag";

				case EveMeldeDatenVerfahrensKuerzel.KBescheinigung:
					return "A1-Bescheinigung";

				case EveMeldeDatenVerfahrensKuerzel.RvBEA:
					return "rvBEA-Meldung";

				case EveMeldeDatenVerfahrensKuerzel.RvbeaRueckmeldung:
					return "rvBEA-Rückmeldung";
			}
			return null;
		}

		private static readonly ILog log = LogManager.GetLogger(typeof(SvDetails));
	}
}
