/*
 * Stores and reads import records through the NHibernate session returned by
 * EveMain.SessionFactory.GetCurrentSession(), so the methods that use the database work inside
 * whatever session the caller has bound. Each import builds an EveMeldeDaten holding the raw file
 * bytes and an EveDatenSendung that point at each other, then saves the EveMeldeDaten, the sending
 * and its protocol entry, in that order. Elster files are parsed and validated first. A failed
 * validation is stored as a Fehlerhaft sending with an error entry and is not rethrown. Later
 * steps read sendings still in state Bereitgestellt, set status and Abschluss by id, and look up
 * Annahmestelle records by Betriebsnummer for names and email addresses.
 */
using Quanedex.Entities;
using Eve.Elster;
using Eve.Exception;
using Eve.MeldeDaten;
using log4net;
using NHibernate.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;

namespace Eve.DB
{
	using Exception = System.Exception;
	internal static class DbOperation
	{
		private static readonly ILog Log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);
		
		#region SvnrDatensätze an Datenbank schicken

		/// <summary>
		/// Speichert einen SV-Nummer-Datensatz in der Datenbank, wenn es einen solchen Datensatz noch nicht gibt.
		/// </summary>
		/// <param name="svnr">Der zu speichernde Datensatz</param>
		public static void WriteSvnrDatensatz(EveSvnr svnr)
		{
		    Log.Debug("Aufruf");
		    var session = EveMain.SessionFactory.GetCurrentSession();

			EveSvnr existing = null;
			EveSvnr existing2 = null;
			try
			{
				// The duplicate check depends on the origin of the new record. An ExtraStandard
				// record matches an existing one with the same Versicherungsnummer and
				// DatenSendung. A Datenstamm record is checked below against the same
				// Versicherungsnummer and Dateiname. A record with any other origin can match
				// neither query, so it is always saved.
				existing = session.Query<EveSvnr>().Where(svnrEntry => svnrEntry.Versicherungsnummer == svnr.Versicherungsnummer).Where(svnrEntry => (int)svnrEntry.DatenHerkunft == (int)EveSvnrDatenHerkunft.ExtraStandard).Where(svnrEntry => (int)svnrEntry.DatenHerkunft == (int)svnr.DatenHerkunft).Where(svnrEntry => svnrEntry.DatenSendung == svnr.DatenSendung).FirstOrDefault();
				if (existing == null)
				{
					existing2 = session.Query<EveSvnr>().Where(svnrEntry => svnrEntry.Versicherungsnummer == svnr.Versicherungsnummer).Where(svnrEntry => (int)svnrEntry.DatenHerkunft == (int)EveSvnrDatenHerkunft.Datenstamm).Where(svnrEntry => (int)svnrEntry.DatenHerkunft == (int)svnr.DatenHerkunft).Where(svnrEntry => svnrEntry.Dateiname == svnr.Dateiname).FirstOrDefault();
				}
			}
			catch
			{
			}

			if (existing == null && existing2 == null)
			{
				session.Save(svnr);
			}
		}

	    public static EveDatenSendung WriteDatenSendung(UebertragungsVerfahren verfahren, EveVersandStatus status, EveFileInfo fileInfo, Mandant mandant, Guid operationId, int abschluss)
	    {
		    Log.Debug("Aufruf");
		    var session = EveMain.SessionFactory.GetCurrentSession();

		    //Annahmestelle muss nicht unbedingt vorhandnen sein
		    Annahmestelle annahmestelle = FindReceiverForCompanyId(fileInfo.EmpfaengerBetriebsnummer);

		    // The Annahmestelle may be null, and then EmpfaengerName stays null. The file number
		    // is zero-padded to six digits, so Dateinummer 42 becomes "000042".
		    var meldeDaten = new EveMeldeDaten
		    {
			    Mandant = mandant,
			    Daten = fileInfo.Data,
			    AbsenderBN = fileInfo.AbsenderBetriebsnummer,
			    DateiName = fileInfo.Dateiname.Name,
			    DateiNummer = fileInfo.Dateinummer.ToString("D6"),
			    EmpfaengerBN = fileInfo.EmpfaengerBetriebsnummer,
			    EmpfaengerName = annahmestelle?.Name1,
			    ErstellDatum = fileInfo.Erstellungsdatum,
			    AbsenderName = fileInfo.AbsenderName,
			    TestMerker = fileInfo.IstTest,
			    VerfahrensKuerzel = fileInfo.Verfahren
		    };

		    var datenSendung = new EveDatenSendung
		    {
			    Verfahren = (EveUebertragungsVerfahren)verfahren,
			    VersandStatus = status,
			    MeldeDaten = meldeDaten,
			    OperationId = operationId,
			    Abschluss = abschluss,
			    Annahmestelle = annahmestelle
		    };


		    // The back-reference is set before the first Save, so the EveMeldeDaten is stored
		    // already pointing at its sending.
		    meldeDaten.DatenSendung = datenSendung;
		    session.Save(meldeDaten);

		    //Protokolleintrag anlegen
		    datenSendung.ProtocolEntry = datenSendung.CreateProtocolEntry("SvImport", "Import", annahmestelle, mandant);

		    session.Save(datenSendung);
		    session.Save(datenSendung.ProtocolEntry);

		    return datenSendung;
	    }

	    public static EveDatenSendung WriteElsterDatenSendung(byte[] daten, string filename, DateTime fileCreationDate, EveMeldeDatenVerfahrensKuerzel verfahrensKuerzel, Mandant mandant, Guid operationId)
	    {
		    Log.Debug("Aufruf");

		    XmlDocument xmlDocument;

		    // The content is only accepted when an XML declaration appears within its first 20
		    // characters as returned by EveConvert.GetStringFromByteArray.
		    if (EveConvert.GetStringFromByteArray(daten).Substring(0, 20).IndexOf("<?xml", StringComparison.Ordinal) == -1)
		    {
				throw new EveException("Die Elster-Dokumente müssen im XML-Format vorliegen");
		    }

		    xmlDocument = new XmlDocument();
		    // With no resolver, external DTDs and entities referenced by the document are not
		    // fetched while it loads.
		    xmlDocument.XmlResolver = null;
		    var memoryStream = new MemoryStream(daten);
		    xmlDocument.Load(memoryStream);
		    var nsMgr = new XmlNamespaceManager(xmlDocument.NameTable);
		    // The prefix e binds the Elster XML namespace and is used in every XPath query below.
		    // Elements outside that namespace are not found.
		    nsMgr.AddNamespace("e", "http://www.elster.de/elsterxml/schema/v11");
		    // The number of Nutzdatenblock elements is stored as Anzahl.
		    var numberOfRecords = xmlDocument.SelectNodes("/e:Elster/e:DatenTeil/e:Nutzdatenblock", nsMgr).Count;

		    var supplierNode = xmlDocument.SelectSingleNode("/e:Elster/e:DatenTeil/e:Nutzdatenblock/e:Nutzdaten/e:Anmeldungssteuern/e:DatenLieferant/e:Name", nsMgr);
		    var supplierName = supplierNode?.InnerText;
		    var headers = xmlDocument.SelectNodes("/e:Elster/e:DatenTeil/e:Nutzdatenblock/e:NutzdatenHeader", nsMgr).Cast<XmlElement>().ToList();
		    if (string.IsNullOrWhiteSpace(supplierName))
		    {
			    // If there is no supplier name under Anmeldungssteuern, the first non-blank
			    // DatenLieferant of a header is used, cut at the first semicolon and trimmed. For
			    // example, "Firma A; Hauptstr. 1" gives "Firma A".
			    supplierName = headers.Select(x => x.SelectSingleNode("e:DatenLieferant", nsMgr)).Where(x => x != null && !string.IsNullOrWhiteSpace(x.InnerText)).Select(x => x.InnerText).FirstOrDefault()?.Split(';').Select(x => x.Trim()).FirstOrDefault();
		    }
		    var testmerkerNode = xmlDocument.SelectSingleNode("/e:Elster/e:TransferHeader/e:Testmerker", nsMgr);
		    var testmerker = testmerkerNode?.InnerText;

		    // At least one NutzdatenHeader is required. First() throws on an empty list before
		    // anything is saved.
		    var firstHeader = headers.First();
		    var produktNameNode = firstHeader.SelectSingleNode("e:Hersteller/e:ProduktName", nsMgr);
		    var produktVersionNode = firstHeader.SelectSingleNode("e:Hersteller/e:ProduktVersion", nsMgr);
		    var produktName = produktNameNode?.InnerText;
		    var produktVersion = produktVersionNode?.InnerText;

		    var session = EveMain.SessionFactory.GetCurrentSession();

		    string dateiNummer = null;
		    try
		    {
			    // Drops the first two characters of the name without its extension, so
			    // "AB000123.xml" gives "000123". If this throws, DateiNummer stays null and the
			    // import goes on.
			    dateiNummer = Path.GetFileNameWithoutExtension(filename).Substring(2);
		    }
		    catch
		    {
			    Log.Info("Fehler beim Bestimmen der Dateinummer");
		    }

			var meldeDaten = new EveMeldeDaten
		    {
			    Mandant = mandant,
			    Daten = daten,
			    Anzahl = numberOfRecords,
			    DateiName = filename,
			    DateiNummer = dateiNummer,
			    ErstellDatum = fileCreationDate,
			    AbsenderName = (supplierName ?? string.Empty).TrimEnd(),
			    ProduktName = (produktName ?? string.Empty).TrimEnd(),
			    ProduktVersion = (produktVersion ?? string.Empty).TrimEnd(),
			    TestMerker = (testmerker ?? "000000000").Trim() != "000000000",
			    VerfahrensKuerzel = verfahrensKuerzel
		    };

		    var datenSendung = new EveDatenSendung
		    {
			    Verfahren = EveUebertragungsVerfahren.Elster,
			    VersandStatus = EveVersandStatus.Bereitgestellt,
			    MeldeDaten = meldeDaten,
			    OperationId = operationId,
			    Abschluss = 0, //wird in diesem Verfahren nicht benötigt
			    Annahmestelle = null, //in diesem Verfahren nicht vorhanden
			    DatenFehler = new SortedSet<EveDatenFehler>() //muss explizit initialisiert werden sonst NullRef
		    };

		    meldeDaten.DatenSendung = datenSendung;

		    // The procedure code selects the validator. Any exception here is caught below,
		    // including NotSupportedException for codes other than LSA and LSB.
		    try
		    {
				switch (verfahrensKuerzel)
				{
					case EveMeldeDatenVerfahrensKuerzel.LSA:
						new ElsterAnmeldungValidation().Validate(XDocument.Load(new MemoryStream(daten)));
						break;
					case EveMeldeDatenVerfahrensKuerzel.LSB:
						new ElsterLohnValidation().Validate(XDocument.Load(new MemoryStream(daten)));
						break;
					default:
						throw new NotSupportedException("Es werden nur die Verfahren LStA und ElsterLohn unterstützt");
				}
		    }
		    catch (Exception ex)
		    {
				// Replacing Bereitgestellt with Fehlerhaft keeps this sending out of
				// GetVersandBereiteDatenSendungen, which only returns Bereitgestellt entries. The
				// sending and its data are still saved.
				meldeDaten.DatenSendung.VersandStatus = EveVersandStatus.Fehlerhaft;

			    var fehler = new EveDatenFehler()
				{
					DatenSatz = string.Empty,
					DatenSendung = meldeDaten.DatenSendung,
					FehlerText = ex.Message
				};

				// Adding to the set works only because DatenFehler was initialised when the
				// sending was created.
				meldeDaten.DatenSendung.DatenFehler.Add(fehler);
		    }

		    session.Save(meldeDaten);
		    
		    datenSendung.ProtocolEntry = datenSendung.CreateProtocolEntry("ElsterPerfidiaImport", "Import", null, mandant);

		    session.Save(datenSendung);
		    session.Save(datenSendung.ProtocolEntry);

		    return datenSendung;
	    }

	    public static void UpdateDatenSendung(int idDatenSendung, EveVersandStatus status, int abschluss)
		{
			Log.Debug("Aufruf");
			var session = EveMain.SessionFactory.GetCurrentSession();

			var datenSendung = session.Get<EveDatenSendung>(idDatenSendung);
			if (datenSendung == null)
			{
				// An unknown id is reported as an exception and not ignored, so the caller knows
				// that no status was written.
				throw new EveException("Update der Tabelle EveDatenSendung fehlgeschlagen, Id nicht gefunden (EveDatenSendungId=" + idDatenSendung + ")");
			}

			datenSendung.Abschluss = abschluss;
			datenSendung.VersandStatus = status;

			session.Update(datenSendung);
		}

		private static string CalculateAnnahmeAgvHash(string fileName)
		{
			var buf = File.ReadAllBytes(fileName);
			var md5Sum = MD5.Create();
			md5Sum.Initialize();
			// The 16-byte MD5 digest of the whole file is returned Base64-encoded as a
			// 24-character string.
			var hash = md5Sum.ComputeHash(buf);
			return Convert.ToBase64String(hash);
		} 
		
		#endregion

		#region Annahmestelle und Mandanten aufspüren
		public static Annahmestelle FindReceiverForCompanyId(string companyId)
		{
			// Materialises the query once, so counting and picking below run against the same
			// list.
			var annahmestellen = GetAnnahmestellenByBetriebsNr(companyId).ToList();
			switch (annahmestellen.Count())
			{
				case 0:
					Log.Warn("Annahmestelle des Empfängers mit der Betriebsnummer " + companyId + " nicht gefunden");
					return null;
				case 1:
					return annahmestellen.FirstOrDefault();
				// With several matches only a warning is logged. The first element in database
				// order is returned because the query has no OrderBy.
				default:
					Log.Warn("Annahmestelle des Empfängers konnte nicht eindeutig anhand Betriebsnummer bestimmt werden (" + companyId + ")");
					return annahmestellen.FirstOrDefault();
			}
		}

		public static IQueryable<Annahmestelle> GetAnnahmestellenByBetriebsNr(string betriebsNr)
		{
			// The query is deferred and runs only when the caller enumerates or counts it.
			return EveMain.SessionFactory.GetCurrentSession().Query<Annahmestelle>().Where(x => x.Betriebsnummer == betriebsNr);
		}

		public static string GetEmailAnnahmestelleByBetriebsNr(string betriebsNr)
		{
		    if (string.IsNullOrWhiteSpace(betriebsNr))
		    {
		        throw new ArgumentNullException("betriebsNr");
		    }

		    var collection = EveMain.SessionFactory.GetCurrentSession().Query<Annahmestelle>().Where(x => x.Betriebsnummer == betriebsNr);

		    string mailAdressFromJische = null;
		    // Count, First and Skip each run their own query against the database.
		    var count = collection.Count();
		    switch (count)
		    {
		        case 0:
		            throw new EveException(
		                $"E-Mailadresse nicht ermittelt, weil Annahmestelle mit der Betriebsnummer {betriebsNr} nicht gefunden wurde");
		        case 1:
		            mailAdressFromJische = collection.FirstOrDefault().Email;
		            break;
		        default:
		            mailAdressFromJische = collection.First().Email;
		            // Several Annahmestellen are accepted only when they all share the same email
		            // address. The first difference throws.
		            foreach (var annahmestelle in collection.Skip(1))
		            {
		                if (annahmestelle.Email != mailAdressFromJische)
		                {
		                    throw new EveException($"E-Mailadresse nicht eindeutig ermittelbar, mehrere Annahmestellen mit der Betriebsnummer {betriebsNr} und unterschiedlichen E-Mailadressen gefunden!");
		                }
		            }
		            break;
		    }

		    // This also rejects a single match or an agreeing group whose email is blank.
		    if (string.IsNullOrWhiteSpace(mailAdressFromJische))
		    {
		        throw new EveException($"Fehler beim ermitteln der E-Mailadresse der Annahmestelle mit Betriebsnummer {betriebsNr}");
		    }

		    return mailAdressFromJische;
		} 
		#endregion

		#region AG-Versand

		public static List<string> GetFileNames()
		{
			return EveMain.SessionFactory.GetCurrentSession().Query<EveMeldeDaten>().Select(meldeDatenEntry => meldeDatenEntry.DateiName).ToList();
		}

		public static List<EveDatenSendung> GetVersandBereiteDatenSendungen()
		{
			return EveMain.SessionFactory.GetCurrentSession().Query<EveDatenSendung>()
				.Where(datenSendungEntry => datenSendungEntry.VersandStatus == EveVersandStatus.Bereitgestellt)
				.OrderBy(datenSendungEntry => datenSendungEntry.MeldeDaten.DateiName).ToList();
		}

	    public static List<EveDatenSendung> GetVersandBereiteDatenSendungen(EveMeldeDatenVerfahrensKuerzel kuerzel)
	    {
	        return EveMain.SessionFactory.GetCurrentSession().Query<EveDatenSendung>()
	            .Where(datenSendungEntry => datenSendungEntry.VersandStatus == EveVersandStatus.Bereitgestellt)
	            .Where(datenSendungEntry => datenSendungEntry.MeldeDaten.VerfahrensKuerzel == kuerzel)
	            .OrderBy(datenSendungEntry => datenSendungEntry.MeldeDaten.DateiName).ToList();
	    }

	    /// <summary>
	    /// Liest einen explizite Datensendung mit der angegebenen ID von der Datenbank
	    /// </summary>
	    /// <param name="id">die ID der gesuchten Datensendung</param>
	    public static EveDatenSendung GetDatenSendungById(int id)
	    {
	        // Returns null when the id is absent. SingleOrDefault throws if more than one row
	        // matches.
	        return EveMain.SessionFactory.GetCurrentSession().Query<EveDatenSendung>().Where(datenSendungEntry => datenSendungEntry.EveDatenSendungId == id).SingleOrDefault();
	    }

	    /// <summary>
	    /// Ermittelt den Namen der Annahmestelle zur angegebenen Betriebsnummer
	    /// </summary>
	    public static string GetNameFromBn(string bn)
	    {
	        string retval = null;
	        var session = EveMain.SessionFactory.GetCurrentSession();
	        try
	        {
	            // Ordering by Id makes the first match the same on every call. If the query fails,
	            // the exception is swallowed and null is returned.
	            retval = session.Query<Annahmestelle>().Where(annahmeStelle => annahmeStelle.Betriebsnummer == bn).OrderBy(annahmeStelle => annahmeStelle.Id).Select(annahmeStelle => annahmeStelle.Name1).FirstOrDefault();
	        }
	        catch
	        {
	        }
	        return retval;
	    }

	    #endregion
	}
}
