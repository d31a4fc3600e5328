/*
 * Reads one fixed-width record of 415 characters, addressed through a static table of 1-based
 * field positions, and exposes each field as a trimmed string property. Every accessor logs a
 * failed read and rethrows it as EveException. After the base part, the record is scanned once for
 * "DBFE" markers, and each hit is wrapped in a DatenbausteinDbfe. GetFehlerInfo joins the static
 * error table with the field table and the record's current content to describe an error id. The
 * two static tables are shared by all instances, while the scanned block positions are cached per
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
	using Exception = System.Exception;
	/// <summary>
	/// Dieses Verfahren ist nur anzuwenden, soweit der Datensatzersteller 
	/// im Feld „Bezeichnung“ nicht die Kennung „DSKO“ hinterlegt hat. 
	/// Andernfalls ist das Verfahren „DSGB“ zur Anwendung zu bringen. 
	/// Darüberhinaus gelten die allgemeinen Vorgaben der Verfahren zur konventionellen Fehlererkennung.
	/// </summary>
	public class DatensatzDsko : IDatensatz
	{
		/// <summary>
		/// Log target for rejected constructor arguments, failed field reads and the short-record
		/// warning, resolved under EveMain.LogRepositoryName for this declaring type.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Origins the constructor accepts; it is a static array shared by every instance.
		/// </summary>
		private static VerfahrensKuerzel[] BekannteVerfahren = {
			VerfahrensKuerzel.AAG,
			VerfahrensKuerzel.BEA,
			VerfahrensKuerzel.BNA,
			VerfahrensKuerzel.DUA,
			VerfahrensKuerzel.ENA,
			VerfahrensKuerzel.ENR
		};
		
		/// <summary>
		/// Field table keyed by short name with 1-based, inclusive positions. Its 26 entries tile
		/// positions 1 to 415 with no gap or overlap, so the last end position equals BaseLength.
		/// </summary>
		private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
		
		/// <summary>
		/// Error table keyed by error id. Each entry's field short name is a key of fieldSpec,
		/// which GetFehlerInfo relies on to resolve the long name. The static initializers run in
		/// textual order, but neither builder reads the other's table.
		/// </summary>
		private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();
		
		/// <summary>
		/// Stays null until DbfePositions is first read, then holds 0-based start indexes. Satz is
		/// only set in the constructor, so the cached array cannot go stale.
		/// </summary>
		private int[] dbfePositions_;
		
		public DatensatzDsko(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
		{
			// Owner is assigned before validation, but if validation throws, the half-built
			// instance never reaches the caller.
			Owner = owner;
			
			// Validierung der notwendigen Parameter.
			if (string.IsNullOrWhiteSpace(satz))
			{
				const string meldung = "übergebener Datensatz null oder ohne Inhalt";
				log.Error("[DatensatzDsko] " + meldung);
				throw new ArgumentException(meldung, "satz");
			}
			// Array.Find returns the matching element, or the enum's default value when nothing
			// matches, so a result equal to zero is treated as an unsupported origin.
			if (Array.Find(BekannteVerfahren, x => x == ursprung) == 0)
			{
				const string meldung = "das anhand des Verfahrenskürzel angegebene Verfahren wird nicht unterstützt";
				log.Error("[DatensatzDsko] " + meldung);
				throw new ArgumentException(meldung, "ursprung");
			}
			Satz = satz;
			Ursprung = ursprung;
		}
		
		public string Satz { get; private set; }
		
		public VerfahrensKuerzel Ursprung { get; private set; }
		
		/// <summary>
		/// Dictionary.Add throws on a duplicate key, which would make the type initializer fail, so
		/// short names must stay unique. For example, "VERNR" spans positions 40 to 41, which is
		/// two characters.
		/// </summary>
		private static Dictionary<string, FeldSpec> GetFieldSpecifications()
		{
			var fields = new Dictionary<string, FeldSpec>();
			fields.Add("KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG"));
			fields.Add("VF", new FeldSpec(5, 9, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VF", "VERFAHREN"));
			fields.Add("BBNRAB", new FeldSpec(10, 24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAB", "BBNRABSENDER"));
			fields.Add("BBNREP", new FeldSpec(25, 39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNREP", "BBNREMPFAENGER"));
			fields.Add("VERNR", new FeldSpec(40, 41, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VERNR", "VERSIONS-NR"));
			fields.Add("ED", new FeldSpec(42, 61, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ED", "DATUM-ERSTELLUNG"));
			fields.Add("FEKZ", new FeldSpec(62, 62, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEKZ", "FEHLER-KENNZ"));
			fields.Add("FEAN", new FeldSpec(63, 63, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEAN", "FEHLERANZAHL"));
			fields.Add("BBNRER", new FeldSpec(64, 78, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRER", "BBNRERSTELLER"));
			fields.Add("PROD-ID", new FeldSpec(79, 85, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "PROD-ID", "PRODUKTIDENTIFIER"));
			fields.Add("MOD-ID", new FeldSpec(86, 93, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MOD-ID", "MODIFIKATIONSIDENTIFIER"));
			fields.Add("NAME1", new FeldSpec(94, 123, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "NAME1", "NAME1-ABSENDER"));
			fields.Add("NAME2", new FeldSpec(124, 153, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "NAME2", "NAME2-ABSENDER"));
			fields.Add("NAME3", new FeldSpec(154, 183, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "NAME3", "NAME3-ABSENDER"));
			fields.Add("PLZ", new FeldSpec(184, 193, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "PLZ", "PLZ-BETRIEB"));
			fields.Add("ORT", new FeldSpec(194, 227, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "ORT", "ORT-BETRIEB"));
			fields.Add("STR", new FeldSpec(228, 260, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "STR", "STRASSEBETRIEB"));
			fields.Add("NR", new FeldSpec(261, 269, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "NR", "HAUS-NRBETRIEB"));
			fields.Add("ANR-AP", new FeldSpec(270, 270, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "ANR-AP", "ANREDEANSPRECHPARTNER"));
			fields.Add("NAME-AP", new FeldSpec(271, 300, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "NAME-AP", "NAMEANSPRECHPARTNER"));
			fields.Add("TEL-AP", new FeldSpec(301, 320, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "TEL-AP", "TELEFONANSPRECHPARTNER"));
			fields.Add("FAX-AP", new FeldSpec(321, 340, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "FAX-AP", "FAXANSPRECHPARTNER"));
			fields.Add("EMAIL-AP", new FeldSpec(341, 410, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "EMAIL-AP", "EMAILEMPFAENGERPROTOKOLLE"));
			fields.Add("VERBEST", new FeldSpec(411, 411, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VERBEST", "VER-BESTAETIGUNG"));
			fields.Add("FERUECK", new FeldSpec(412, 412, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "FERUECK", "KENNZFEHLRUECK"));
			fields.Add("RES", new FeldSpec(413, 415, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES", "RESERVE"));
			
			return fields;
		}
		
		/// <summary>
		/// The same uniqueness rule as the field table applies here. Descriptions are passed
		/// unchanged into FehlerInfo as display text.
		/// </summary>
		private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
		{
			var dict = new Dictionary<string, FehlerSpezifikation>();

			dict.Add("DSKO001", new FehlerSpezifikation("DSKO001", "KE", "Zulässig ist nur „DSKO“."));
			dict.Add("DSKO910", new FehlerSpezifikation("DSKO910", "KE", "Zulässig ist nur die Datenlänge 415."));
			dict.Add("DSKO004", new FehlerSpezifikation("DSKO004", "KE", "Zulässig sind im Feld VFMM im VOSZ nur die Werte „AGELE“, „AGENR“, „ZSELE“ oder „ZSENR“."));
			dict.Add("DSKO005", new FehlerSpezifikation("DSKO005", "VF", "Zulässig ist „ELENA“."));
			dict.Add("DSKOz15", new FehlerSpezifikation("DSKOz15", "BBNRAB", "Der Feldinhalt muss identisch sein mit dem Inhalt des Feldes BBNRABSENDER der Datei aus dem Vorlaufsatz. "));
			dict.Add("DSKOz20", new FehlerSpezifikation("DSKOz20", "BBNREP", "Zulässig ist die Betriebsnummer des Empfängers der Datei. Bei Dateien der Arbeitgeber (VFMM = „AGELE“ oder „AGENR“) muss es sich um die Betriebsnummer der ZSS (77772222) handeln."));
			dict.Add("DSKO040", new FehlerSpezifikation("DSKO040", "VERNR", "Zulässig sind nur numerische Zeichen."));
			dict.Add("DSKO042", new FehlerSpezifikation("DSKO042", "VERNR", "Gültig ist die Version „02“ bis zur Bekanntgabe einer neuen Versionsnummer."));
			dict.Add("DSKO050", new FehlerSpezifikation("DSKO050", "ED", "Zulässig sind nur numerische Zeichen."));
			dict.Add("DSKO052", new FehlerSpezifikation("DSKO052", "ED", "Das Erstellungsdatum muss logisch richtig sein."));
			dict.Add("DSKO054", new FehlerSpezifikation("DSKO054", "ED", "Das Erstellungsdatum darf nicht größer als das Verarbeitungsdatum sein."));
			dict.Add("DSKO056", new FehlerSpezifikation("DSKO056", "ED", "Die Uhrzeit muss logisch richtig sein."));
			dict.Add("DSKO060", new FehlerSpezifikation("DSKO060", "FEKZ", "Zulässig sind nur numerische Zeichen."));
			dict.Add("DSKO062", new FehlerSpezifikation("DSKO062", "FEKZ", "Zulässig ist „0“ oder „1“."));
			dict.Add("DSKOz40", new FehlerSpezifikation("DSKOz40", "FEKZ", "Bei Meldungen der Arbeitgeber (VFMM im VOSZ = „AGELE“ oder „AGENR“) ist nur der Wert „0“ zulässig."));
			dict.Add("DSKO070", new FehlerSpezifikation("DSKO070", "FEAN", "Zulässig sind nur numerische Zeichen."));
			dict.Add("DSKO072", new FehlerSpezifikation("DSKO072", "FEAN", "Ist im Feld FEKZ der Wert „0“ angegeben, ist hier nur der Wert „0“ zulässig."));
			dict.Add("DSKOz50", new FehlerSpezifikation("DSKOz50", "FEAN", "Ist im Feld FEKZ ein Wert > „0“ angegeben, ist hier nur ein Wert von „1“ bis „9“ zulässig."));
			dict.Add("DSKOz52", new FehlerSpezifikation("DSKOz52", "FEAN", "Zulässig ist nur die Zahl, die mit der Anzahl der gezählten Fehler im Datensatz übereinstimmt (maximal „9“)."));
			dict.Add("DSKOz80", new FehlerSpezifikation("DSKOz80", "BBNRER", "Bei der angegebenen BBNRER muss es sich um die Betriebsnummer eines zugelassenen Betriebes / RZ / Steuerberaters handeln."));
			dict.Add("DSKOz82", new FehlerSpezifikation("DSKOz82", "PROD-ID", "Zulässig sind nur die von der ITSG vergebenen und gültigen Produkt-Identifikationen."));
			dict.Add("DSKOz84", new FehlerSpezifikation("DSKOz84", "MOD-ID", "Zulässig sind nur die von der ITSG vergebenen und gültigen Modifikations-Identifikationen. "));
			dict.Add("DSKOz86", new FehlerSpezifikation("DSKOz86", "MOD-ID", "Das Erstellungsdatum der Datei muss im Gültigkeitszeitraum der PROD-ID und MOD-ID einschließlich der Karenzzeit liegen."));
			dict.Add("DSKO500", new FehlerSpezifikation("DSKO500", "NAME1", "Feldinhalt ist leer."));
			dict.Add("DSKO530", new FehlerSpezifikation("DSKO530", "PLZ", "Feldinhalt ist leer."));
			dict.Add("DSKO540", new FehlerSpezifikation("DSKO540", "ORT", "Feldinhalt ist leer."));
			dict.Add("DSKO570", new FehlerSpezifikation("DSKO570", "ANR-AP", "Zulässig sind nur „M“ oder „W“."));
			dict.Add("DSKO580", new FehlerSpezifikation("DSKO580", "NAME-AP", "Feldinhalt ist leer."));
			dict.Add("DSKO590", new FehlerSpezifikation("DSKO590", "TEL-AP", "Feldinhalt ist leer."));
			dict.Add("DSKO605", new FehlerSpezifikation("DSKO605", "EMAIL-AP", "Die E-Mail-Adresse des ELENAAnsprechpartners muss immer vorhanden sein."));
			dict.Add("DSKO610", new FehlerSpezifikation("DSKO610", "EMAIL-AP", "Zulässig sind Ausrufungszeichen, Anführungszeichen, Nummernzeichen, Dollar, Prozent, kommerzielles Und, Apostroph, runde Klammer auf, runde Klammer zu, Stern, plus, Komma, Bindestrich, Punkt, Schrägstrich, Ziffern 0 – 9, Doppelpunkt, Semikolon, kleiner als, gleich, größer als, Fragezeichen, Paragraph (§), AT-Zeichen (@), Großbuchstaben (A – Z, Ä, Ö, Ü), Zirkumflex, Unterstreichung, Gravis, Kleinbuchstaben (a – z, ä, ö, ü)."));
			dict.Add("DSKO612", new FehlerSpezifikation("DSKO612", "EMAIL-AP", "Das Zeichen „@“ oder „§“ muss einmal vorhanden sein. Das Zeichen „@“ oder „§“ darf nur einmal vorhanden sein. Das Zeichen „@“ oder „§“ darf nicht am Anfang oder am Ende des Feldes vorhanden sein."));
			dict.Add("DSKO620", new FehlerSpezifikation("DSKO620", "VERBEST", "Zulässig sind nur „J“ oder „N“."));
			dict.Add("DSKO630", new FehlerSpezifikation("DSKO630", "FERUECK", "Zulässig sind nur „J“, „K“ oder „N“ („N“ jedoch nur, wenn das Erstellungsdatum (ED) des DSKO vor dem 01.01.2011 liegt)."));
			dict.Add("DSKO900", new FehlerSpezifikation("DSKO900", "RES", "Zulässig ist nur die Grundstellung (Leerzeichen)."));

			return dict;
		}
		
		/// <summary>
		/// Resolves the error's field long name through fieldSpec and reads that field's current
		/// trimmed content from Satz, labelling the result "VOSZ". For example, "DSKO040" maps to
		/// field VERNR, so the result carries "VERSIONS-NR" and the text at positions 40 to 41. An
		/// unknown id returns null. Any exception while building the result also yields null
		/// instead of propagating, for instance when the record is too short for the field.
		/// </summary>
		public FehlerInfo GetFehlerInfo(string fehlerId)
		{
			try
			{
				FehlerSpezifikation fs = null;
				fehlerSpez.TryGetValue(fehlerId, out fs);
				if (fs != null)
				{
					string lbFeld = fieldSpec[fs.FeldKuerzel].Langbezeichnung;
					string feldinhalt = GetFieldByKurzBezeichnung(fs.FeldKuerzel);
					return new FehlerInfo("VOSZ", lbFeld, fs.Beschreibung, fehlerId, feldinhalt);
				}
			}
			catch
			{
			}
			return null;
		}
		
		#region Hilfsmethoden
		
		/// <summary>
		/// Die Basislänge des Datensatzes.
		/// </summary>
		/// <remarks>
		/// Z.Z läßt sich die Datenbasis des VOSZ nicht konfigurieren.
		/// </remarks>
		private static int BaseLength { get { return 415; } }
		
		/// <summary>
		/// Converts the 1-based, inclusive range to a 0-based Substring call. For example, 40..41
		/// becomes Substring(39, 2). Trim strips padding on both sides, so an all-blank field
		/// returns "". The check against Satz.Length is what makes short records fail field by
		/// field instead of at construction.
		/// </summary>
		private string getField(int startPos, int endPos)
		{
			if (startPos < 0) throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
			if (startPos > endPos) throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
			if (endPos > Satz.Length) throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
			return Satz.Substring(startPos - 1, endPos - startPos + 1).Trim();
		}
		
		/// <summary>
		/// An unknown short name throws KeyNotFoundException from the dictionary. The public
		/// properties wrap that into EveException.
		/// </summary>
		private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
		{
			var fs = fieldSpec[kurzBezeichnung];
			return getField(fs.StartPos, fs.EndPos);
		}
		
		#endregion
		
		#region Parsen der Datenbausteine
		
		/// <summary>
		/// Computed lazily and only once per instance. The search starts at 0-based index 415,
		/// which is the first character after the base part, so a "DBFE" inside the base fields is
		/// never counted.
		/// </summary>
		private int[] DbfePositions
		{
			get
			{
				if (dbfePositions_ == null) {
					var result = new List<int>();
					if (Satz.Length >= BaseLength) {
						// Each hit is recorded, then the search resumes 10 characters later;
						// IndexOf returning -1 ends the loop. For example, markers at 415 and 425
						// give [415, 425], because the second search starts exactly at 425. A
						// marker starting fewer than 10 characters after the previous one is
						// skipped.
						for (var i = Satz.IndexOf("DBFE", BaseLength); i >= BaseLength; i += 10, i = Satz.IndexOf("DBFE", i)) {
							result.Add(i);
						}
					}
					else if (log.IsWarnEnabled) {
						// A short record gets an empty array, which is cached, so the warning is
						// logged once per instance and no blocks are reported.
						log.Warn(string.Format("Datensatz ist zu klein. Er hat die Länge {0}, erwartet wurde aber {1}.", Satz.Length, BaseLength));
					}
					dbfePositions_ = result.ToArray();
				}
				return dbfePositions_;
			}
		}

		/// <summary>
		/// The first read triggers the scan; later reads use the cached array.
		/// </summary>
		public int AnzahlDatenbausteineDbfe { get { return DbfePositions.Length; } }

		/// <summary>
		/// Every read builds a fresh array of new DatenbausteinDbfe objects, each given this record
		/// and its 0-based start index. Enumerating twice yields distinct objects for the same
		/// positions.
		/// </summary>
		public IEnumerable<DatenbausteinDbfe> DatenbausteineDbfe
		{
			get
			{
				var result = new DatenbausteinDbfe[AnzahlDatenbausteineDbfe];
				for (var i = 0; i < AnzahlDatenbausteineDbfe; i++) {
					result[i] = new DatenbausteinDbfe(this, DbfePositions[i]);
				}
				return result;
			}
		}
		
		#endregion
		
		#region IDatensatz implementieren
		
		/// <summary>
		/// This pattern is shared by every string accessor below. The field is read by short name
		/// and trimmed. Any failure, such as a record ending before the field or a missing key, is
		/// logged with the property name and rethrown as EveException with the original exception
		/// as inner.
		/// </summary>
		public string Kennung {
			get {
				try {
					return GetFieldByKurzBezeichnung("KE");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'Kennung'";
					log.Error("[DatensatzDsko.Kennung] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// Positions 5 to 9, five characters.
		/// </summary>
		public string Verfahren {
			get {
				try {
					return GetFieldByKurzBezeichnung("VF");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'Verfahren'";
					log.Error("[DatensatzDsko.Verfahren] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// Positions 10 to 24, a 15-character field returned trimmed.
		/// </summary>
		public string BetriebsNrAbsender {
			get {
				try {
					return GetFieldByKurzBezeichnung("BBNRAB");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'BetriebsNrAbsender'";
					log.Error("[DatensatzDsko.BetriebsNrAbsender] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// Positions 25 to 39, directly following the sender field.
		/// </summary>
		public string BetriebsNrEmpfaenger {
			get {
				try {
					return GetFieldByKurzBezeichnung("BBNREP");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'BetriebsNrEmpfaenger'";
					log.Error("[DatensatzDsko.BetriebsNrEmpfaenger] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// Returns the raw trimmed text of positions 40 to 41, such as "02". Version parses this
		/// value.
		/// </summary>
		public string DatensatzVersion {
			get {
				try {
					return GetFieldByKurzBezeichnung("VERNR");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'DatensatzVersion'";
					log.Error("[DatensatzDsko.DatensatzVersion] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		
		/// <summary>
		/// Base-10 conversion, so "02" gives 2. A failed field read arrives as EveException from
		/// DatensatzVersion, but errors from the conversion itself are not wrapped.
		/// </summary>
		public int Version { get { return Convert.ToInt32(DatensatzVersion, 10); } }
		
		/// <summary>
		/// Positions 42 to 61, 20 characters, returned as text without any date parsing.
		/// </summary>
		public string ErstellDatum {
			get {
				try {
					return GetFieldByKurzBezeichnung("ED");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'ErstellDatum'";
					log.Error("[DatensatzDsko.ErstellDatum] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// A single character at position 62. HasErrors compares this value.
		/// </summary>
		public string FehlerKennzeichen {
			get {
				try {
					return GetFieldByKurzBezeichnung("FEKZ");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'FehlerKennzeichen'";
					log.Error("[DatensatzDsko.FehlerKennzeichen] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// A single character at position 63, parsed with int.Parse; for example, "3" gives 3. A
		/// blank field trims to "", so parsing fails and surfaces as EveException.
		/// </summary>
		public int FehlerAnzahl {
			get {
				try {
					return int.Parse(GetFieldByKurzBezeichnung("FEAN"));
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'FehlerAnzahl'";
					log.Error("[DatensatzDsko.FehlerAnzahl] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		public string BetriebsNrErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("BBNRER");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'BetriebsNrErsteller'";
					log.Error("[DatensatzDsko.BetriebsNrErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// Positions 79 to 85, seven characters.
		/// </summary>
		public string SoftwareProduktId {
			get {
				try {
					return GetFieldByKurzBezeichnung("PROD-ID");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'SoftwareProduktId'";
					log.Error("[DatensatzDsko.SoftwareProduktId] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// Positions 86 to 93, eight characters, directly after the product id.
		/// </summary>
		public string SoftwareModifikationsId {
			get {
				try {
					return GetFieldByKurzBezeichnung("MOD-ID");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'SoftwareModifikationsId'";
					log.Error("[DatensatzDsko.SoftwareModifikationsId] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// Positions 94 to 123. NAME2 and NAME3 follow as two further 30-character blocks.
		/// </summary>
		public string NameErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("NAME1");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'NameErsteller'";
					log.Error("[DatensatzDsko.NameErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		public string Name2Ersteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("NAME2");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'Name2Ersteller'";
					log.Error("[DatensatzDsko.Name2Ersteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		public string Name3Ersteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("NAME3");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'Name3Ersteller'";
					log.Error("[DatensatzDsko.Name3Ersteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// Positions 184 to 193, read as alphanumeric text, so leading zeros survive.
		/// </summary>
		public string PostleitzahlErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("PLZ");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'PostleitzahlErsteller'";
					log.Error("[DatensatzDsko.PostleitzahlErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		public string OrtErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("ORT");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'OrtErsteller'";
					log.Error("[DatensatzDsko.OrtErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		public string StrasseErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("STR");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'StrasseErsteller'";
					log.Error("[DatensatzDsko.StrasseErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		public string HausNrErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("NR");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'HausNrErsteller'";
					log.Error("[DatensatzDsko.HausNrErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// A single character at position 270.
		/// </summary>
		public string AnredeAnsprechpartnerErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("ANR-AP");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'AnredeAnsprechpartnerErsteller'";
					log.Error("[DatensatzDsko.AnredeAnsprechpartnerErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		public string NameAnsprechpartnerErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("NAME-AP");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'NameAnsprechpartnerErsteller'";
					log.Error("[DatensatzDsko.NameAnsprechpartnerErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		public string TelAnsprechpartnerErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("TEL-AP");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'TelAnsprechpartnerErsteller'";
					log.Error("[DatensatzDsko.TelAnsprechpartnerErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		public string FaxAnsprechpartnerErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("FAX-AP");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'FaxAnsprechpartnerErsteller'";
					log.Error("[DatensatzDsko.FaxAnsprechpartnerErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// Positions 341 to 410, 70 characters, the widest field in the table.
		/// </summary>
		public string EmailAnsprechpartnerErsteller {
			get {
				try {
					return GetFieldByKurzBezeichnung("EMAIL-AP");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'EmailAnsprechpartnerErsteller'";
					log.Error("[DatensatzDsko.EmailAnsprechpartnerErsteller] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// A single character at position 411.
		/// </summary>
		public string BestaetigungFehlerfreierVearbeitung {
			get {
				try {
					return GetFieldByKurzBezeichnung("VERBEST");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'BestaetigungFehlerfreierVearbeitung'";
					log.Error("[DatensatzDsko.BestaetigungFehlerfreierVearbeitung] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// A single character at position 412.
		/// </summary>
		public string UebermittlungFehlerprotokoll {
			get {
				try {
					return GetFieldByKurzBezeichnung("FERUECK");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'UebermittlungFehlerprotokoll'";
					log.Error("[DatensatzDsko.UebermittlungFehlerprotokoll] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		/// <summary>
		/// Positions 413 to 415. Because this last field ends at BaseLength, a record of exactly
		/// 415 characters is the shortest for which every accessor succeeds.
		/// </summary>
		public string Reserve {
			get {
				try {
					return GetFieldByKurzBezeichnung("RES");
				}
				catch (Exception ex) {
					const string meldung = "Fehler beim Zugriff auf 'Reserve'";
					log.Error("[DatensatzDsko.Reserve] " + meldung, ex);
					throw new EveException(meldung, ex);
				}
			}
		}
		
		#endregion
		
		/// <summary>
		/// Taken from the constructor argument without a null check.
		/// </summary>
		public MeldeDatensatzDatei Owner { get; private set; }
		
		/// <summary>
		/// Yields the same sequence as DatenbausteineDbfe, so each read builds new block objects.
		/// </summary>
		public IEnumerable<DatenbausteinDbfe> Fehler {
			get { return DatenbausteineDbfe; }
		}

		/// <summary>
		/// True only for the exact text "1"; "0", blank or any other value gives false. Read
		/// failures from FehlerKennzeichen propagate as EveException.
		/// </summary>
		public bool HasErrors {
			get { return FehlerKennzeichen == "1"; }
		}

		/// <summary>
		/// Returns the DBFE blocks typed as IDatenbaustein, relying on IEnumerable&lt;T&gt;
		/// covariance over DatenbausteinDbfe.
		/// </summary>
		public IEnumerable<IDatenbaustein> Datenbausteine {
			get { return DatenbausteineDbfe; }
		}
		
	}
}
