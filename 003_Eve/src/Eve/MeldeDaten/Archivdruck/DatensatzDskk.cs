/*
 * Reads one fixed-width DSKK record held in Satz and exposes its header fields as properties that
 * cut the string at 1-based column ranges taken from a field table chosen by version. The
 * constructor checks the record text and the origin procedure, then picks the version-01 or
 * version-02 table from columns 40–41. Single-character "J" flags in columns 171–177 decide which
 * data blocks follow the 190-character base part. Each block is built on first access at a
 * position computed through DatenbausteinInfo.GetPositionOfRecord and then cached. Error blocks
 * (DBFE) follow one another 76 characters apart, and FEAN gives their count.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Eve.MeldeDaten.Archivdruck;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
	using Exception = System.Exception;
	/// <summary>
	/// Instances keep the raw record text unchanged and parse every field again on each property
	/// access; only the data block objects are cached.
	/// </summary>
	public class DatensatzDskk : IDatensatz
	{
		#region Felder

		private static readonly ILog _log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Points at one of the two shared static tables, _fieldSpecs01 or _fieldSpecs02, chosen
		/// once in the constructor. Changing it would change the table for every record of that
		/// version.
		/// </summary>
		private readonly Dictionary<string, FeldSpec> _fieldSpec;

		/// <summary>
		/// Block cache: each field stays null until the matching property first finds its presence
		/// flag set, and after that the same object is returned.
		/// </summary>
		private DatenbausteinDbmm _datenbausteinDbmm;

		private DatenbausteinDbms _datenbausteinDbms;
		private DatenbausteinDbgz _datenbausteinDbgz;
		private DatenbausteinDbbg _datenbausteinDbbg;
		private DatenbausteinDbna _datenbausteinDbna;
		private DatenbausteinDbgb _datenbausteinDbgb;
		private DatenbausteinDban _datenbausteinDban;
		/// <summary>
		/// Built on first access of DatenbausteineDbfe; holds an empty list when FEAN is 0.
		/// </summary>
		private List<DatenbausteinDbfe> _datenbausteineDbfe;

		#endregion

		#region Konstruktor

		/// <summary>
		/// Owner is assigned before validation, so it is set even on an instance whose constructor
		/// then throws.
		/// </summary>
		public DatensatzDskk(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
		{
			Owner = owner;
			if (string.IsNullOrWhiteSpace(satz))
			{
				_log.Error("[DatensatzDsae] übergebener Datensatz null oder ohne Inhalt");
				throw new ArgumentException("übergebener Datensatz null oder ohne Inhalt", nameof(satz));
			}
			// Array.Find returns default(VerfahrensKuerzel) when nothing matches, so the default
			// value stands for "not in _bekannteVerfahren"; only DUA and SAG pass.
			var knownVerfahren = Array.Find(_bekannteVerfahren, x => x == ursprung);
			if (knownVerfahren == default(VerfahrensKuerzel))
			{
				_log.Error("[DatensatzDsae] das anhand des Verfahrenskürzel angegebene Verfahren wird nicht unterstützt");
				throw new ArgumentException("das anhand des Verfahrenskürzel angegebene Verfahren wird nicht unterstützt", nameof(ursprung));
			}

			// The version is read here, before Satz is assigned. A record shorter than 41
			// characters makes Substring throw, and a version other than 1 or 2 throws
			// NotSupportedException, so no instance exists without a field table.
			_fieldSpec = GetFieldSpecifications(satz);
			Satz = satz;
			Ursprung = ursprung;
		}

		#endregion

		#region Eigenschaften

		public string Satz { get; private set; }

		public VerfahrensKuerzel Ursprung { get; private set; }

		#endregion

		#region Hilfsmethoden

		/// <summary>
		/// Index 39 with length 2 is 1-based columns 40–41, the VERNR field; for example, "02"
		/// gives 2. The method is static so the constructor can choose a table before the instance
		/// holds any record.
		/// </summary>
		public static int GetVersion(string record)
		{
			return Convert.ToInt32(record.Substring(39, 2), 10);
		}

		/// <summary>
		/// Maps the numeric version to its layout: 1 to _fieldSpecs01 and 2 to _fieldSpecs02; any
		/// other value, for example 3, throws with the message "Version 03".
		/// </summary>
		private static Dictionary<string, FeldSpec> GetFieldSpecifications(string record)
		{
			int version = GetVersion(record);
			switch (version)
			{
				case 1:
					return _fieldSpecs01;
				case 2:
					return _fieldSpecs02;
				default:
					throw new NotSupportedException($"DSKK-Datensatz der Version {version:D2} wird nicht unterstützt.");
			}
		}

		/// <summary>
		/// Only these origin procedures are accepted by the constructor.
		/// </summary>
		private static readonly VerfahrensKuerzel[] _bekannteVerfahren =
		{
			VerfahrensKuerzel.DUA, VerfahrensKuerzel.SAG
		};

		/// <summary>
		/// Version-01 layout: the column ranges run from 1 to 190 with no gaps or overlaps. MG sits
		/// at 76–77, and all seven block flags (MMMM to MMAN) take one column each at 171–177.
		/// </summary>
		private static readonly Dictionary<string, FeldSpec> _fieldSpecs01 = new Dictionary<string, FeldSpec>
		{
			{ "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
			{ "VF", new FeldSpec(5, 9, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VF", "VERFAHREN") },
			{ "BBNRAB", new FeldSpec(10, 24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAB", "BBNRABSENDER") },
			{ "BBNREP", new FeldSpec(25, 39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNREP", "BBNREMPFAENGER") },
			{ "VERNR", new FeldSpec(40, 41, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VERNR", "VERSIONS-NR") },
			{ "ED", new FeldSpec(42, 61, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "ED", "DATUMERSTELLUNG") },
			{ "FEKZ", new FeldSpec(62, 62, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "FEKZ", "FEHLER-KENNZ") },
			{ "FEAN", new FeldSpec(63, 63, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "FEAN", "FEHLERANZAHL") },
			{ "VSNR", new FeldSpec(64, 75, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "VSNR", "VSNR") },
			{ "MG", new FeldSpec(76, 77, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MG", "MELDEGRUND") },
			{ "RESERVE", new FeldSpec(78, 92, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE") },
			{ "AZ-KK", new FeldSpec(93, 112, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Kannangabe, "AZ-KK", "AKTENZEICHEN-KK") },
			{ "BBNRAG", new FeldSpec(113, 127, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAG", "BBNR-AG") },
			{ "AZ-AG", new FeldSpec(128, 147, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "AZ-AG", "AKTENZEICHEN-ARBEITGEBER") },
			{ "BBNRAS", new FeldSpec(148, 162, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "BBNRAS", "BBNR-ABRECHNUNGSSTELLE") },
			{ "RES2", new FeldSpec(163, 165, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES2", "RESERVE") },
			{ "GD", new FeldSpec(166, 167, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GD", "ABGABEGRUND") },
			{ "RES3", new FeldSpec(168, 170, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES3", "RESERVE") },
			{ "MMMM", new FeldSpec(171, 171, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMMM", "MM-MELDEDATEN") },
			{ "MMMS", new FeldSpec(172, 172, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMMS", "MM-MELDEDATEN") },
			{ "MMMZ", new FeldSpec(173, 173, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMMZ", "MM-MELDEDATEN") },
			{ "MMMG", new FeldSpec(174, 174, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMMG", "MM-MELDEDATEN") },
			{ "MMNA", new FeldSpec(175, 175, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMNA", "MM-NAME") },
			{ "MMGB", new FeldSpec(176, 176, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMGB", "MM-GEBNAME") },
			{ "MMAN", new FeldSpec(177, 177, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMAN", "MM-ANSCHRIFT") },
			{ "RES4", new FeldSpec(178, 190, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES4", "RESERVE") }
		};

		/// <summary>
		/// Version-02 layout covers the same 190 columns. MG is gone and 76–92 is one reserve
		/// field. Of the flags, only MMMM (171), MMMG (174) and MMNA (175) remain, and 172–173 and
		/// 176–177 are reserve. The reserve entries use distinct dictionary keys (RES2…RES6) but
		/// the short name "RESERVE".
		/// </summary>
		private static readonly Dictionary<string, FeldSpec> _fieldSpecs02 = new Dictionary<string, FeldSpec>
		{
			{ "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
			{ "VF", new FeldSpec(5, 9, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VF", "VERFAHREN") },
			{ "BBNRAB", new FeldSpec(10, 24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAB", "BBNRABSENDER") },
			{ "BBNREP", new FeldSpec(25, 39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNREP", "BBNREMPFAENGER") },
			{ "VERNR", new FeldSpec(40, 41, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VERNR", "VERSIONS-NR") },
			{ "ED", new FeldSpec(42, 61, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "ED", "DATUMERSTELLUNG") },
			{ "FEKZ", new FeldSpec(62, 62, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "FEKZ", "FEHLER-KENNZ") },
			{ "FEAN", new FeldSpec(63, 63, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "FEAN", "FEHLERANZAHL") },
			{ "VSNR", new FeldSpec(64, 75, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "VSNR", "VSNR") },
			{ "RESERVE", new FeldSpec(76, 92, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE") },
			{ "AZ-KK", new FeldSpec(93, 112, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Kannangabe, "AZ-KK", "AKTENZEICHEN-KK") },
			{ "BBNRAG", new FeldSpec(113, 127, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAG", "BBNR-AG") },
			{ "AZ-AG", new FeldSpec(128, 147, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "AZ-AG", "AKTENZEICHEN-ARBEITGEBER") },
			{ "BBNRAS", new FeldSpec(148, 162, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "BBNRAS", "BBNR-ABRECHNUNGSSTELLE") },
			{ "RES2", new FeldSpec(163, 165, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE") },
			{ "GD", new FeldSpec(166, 167, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GD", "ABGABEGRUND") },
			{ "RES3", new FeldSpec(168, 170, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE") },
			{ "MMMM", new FeldSpec(171, 171, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMMM", "MM-MELDEDATEN") },
			{ "RES4", new FeldSpec(172, 173, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE") },
			{ "MMMG", new FeldSpec(174, 174, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMMG", "MM-MELDEDATEN") },
			{ "MMNA", new FeldSpec(175, 175, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMNA", "MM-NAME") },
			{ "RES5", new FeldSpec(176, 177, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE") },
			{ "RES6", new FeldSpec(178, 190, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE") }
		};

		/// <summary>
		/// Built once per process from GetFehlerSpezifikation and shared by all instances,
		/// whichever version they have.
		/// </summary>
		private static readonly Dictionary<string, FehlerSpezifikation> _fehlerSpez = GetFehlerSpezifikation();

		private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
		{
			// Each key equals the error id passed as the first argument, and the second argument
			// names the field short name that GetFehlerInfo looks up in the record's field table.
			return new Dictionary<string, FehlerSpezifikation>
			{
				{ "DSKKv01", new FehlerSpezifikation("DSKKv01", "KE", "Zulässig ist „DSKK“.") },
				{ "DSKK004", new FehlerSpezifikation("DSKK004", "KE", "Unzulässiger Wert im Feld VFMM im VOSZ.") },
				{ "DSKKv05", new FehlerSpezifikation("DSKKv05", "VF", "Zulässig ist „DEUEV“.") },
				{ "DSKK020", new FehlerSpezifikation("DSKK020", "BBNRAB", "Die Betriebsnummer ist gemäß Ziffer 1.3.2.2 zu prüfen.") },
				{ "DSKKv10", new FehlerSpezifikation("DSKKv10", "BBNRAB", "Bei Meldungen der Krankenkassen muss es sich um eine gültige Krankenkassen-BN handeln.") },
				{ "DSKKv15", new FehlerSpezifikation("DSKKv15", "BBNRAB", "Bei Meldungen der Krankenkassen muss die BBNRAB gleich der BBNRAB im VOSZ sein.") },
				{ "DSKK030", new FehlerSpezifikation("DSKK030", "BBNREP", "Die Betriebsnummer ist gemäß Ziffer 1.3.2.2 zu prüfen.") },
				{ "DSKKv20", new FehlerSpezifikation("DSKKv20", "BBNREP", "Bei der angegebenen BBNREMPFAENGER muss es sich um eine zulässige BN handeln.") },
				{ "DSKK040", new FehlerSpezifikation("DSKK040", "VERNR", "Zulässig sind nur numerische Zeichen.") },
				{ "DSKK042", new FehlerSpezifikation("DSKK042", "VERNR", "Zulässig ist nur der Wert „01“ bis zur Bekanntgabe einer neuen Versionsnummer.") },
				{ "DSKK050", new FehlerSpezifikation("DSKK050", "ED", "Zulässig sind nur numerische Zeichen.") },
				{ "DSKK052", new FehlerSpezifikation("DSKK052", "ED", "Das Erstellungsdatum muss logisch richtig sein.") },
				{ "DSKK054", new FehlerSpezifikation("DSKK054", "ED", "Das Erstellungsdatum darf nicht größer als das Verarbeitungsdatum sein.") },
				{ "DSKK056", new FehlerSpezifikation("DSKK056", "ED", "Die Uhrzeit muss logisch richtig sein.") },
				{ "DSKK060", new FehlerSpezifikation("DSKK060", "FEKZ", "Zulässig sind nur numerische Zeichen.") },
				{ "DSKK062", new FehlerSpezifikation("DSKK062", "FEKZ", "Zulässig ist „0“ oder „1“.") },
				{ "DSKKv35", new FehlerSpezifikation("DSKKv35", "FEKZ", "Bei Meldungen von der Krankenkasse ist nur der Wert „0“ zulässig.") },
				{ "DSKK070", new FehlerSpezifikation("DSKK070", "FEAN", "Zulässig sind nur numerische Zeichen.") },
				{ "DSKK072", new FehlerSpezifikation("DSKK072", "FEAN", "Ist im Feld FEKZ der Wert „0“ angegeben, ist hier nur der Wert „0“ zulässig.") },
				{ "DSKKv50", new FehlerSpezifikation("DSKKv50", "FEAN", "Ist im Feld FEKZ ein Wert > „0“ angegeben, ist hier nur ein Wert von „1“ bis „9“ zulässig.") },
				{ "DSKKv52", new FehlerSpezifikation("DSKKv52", "FEAN", "Zulässig ist nur die Zahl, die mit der Anzahl der gezählten Fehler im Datensatz übereinstimmt.") },
				{ "DSKK080", new FehlerSpezifikation("DSKK080", "VSNR", "Zulässig ist nur eine gültige Versicherungsnummer.") },
				{ "DSKK082", new FehlerSpezifikation("DSKK082", "VSNR", "Fehlerhafte VSNR Daten.") },
				{ "DSKK084", new FehlerSpezifikation("DSKK084", "VSNR", "Fehlerhafte Bereichsnummer.") },
				{ "DSKK086", new FehlerSpezifikation("DSKK086", "VSNR", "Das Geburtsdatum muss grundsätzlich logisch richtig sein.") },
				{ "DSKK088", new FehlerSpezifikation("DSKK088", "VSNR", "Die Prüfziffer der Versicherungsnummer ist ungültig.") },
				{ "DSKK090", new FehlerSpezifikation("DSKK090", "VSNR", "Die Angabe einer Interimsversicherungsnummer (ITVSNR) ist unzulässig.") },
				{ "DSKK100", new FehlerSpezifikation("DSKK100", "MG", "Zulässig sind nur numerische Zeichen.") },
				{ "DSKK102", new FehlerSpezifikation("DSKK102", "MG", "Zulässig sind nur dieWerte „10“, „30“ und „40“.") },
				{ "DSKK130", new FehlerSpezifikation("DSKK130", "BBNRAG", "Die Betriebsnummer ist gemäß Ziffer 1.3.2.2 ungültig.") },
				{ "DSKK150", new FehlerSpezifikation("DSKK150", "BBNRAS", "Die Betriebsnummer ist gemäß Ziffer 1.3.2.2 ungültig.") }
			};
		}

		/// <summary>
		/// Returns null for an unknown or unlisted error id. For a known id, the field short name
		/// must be a key of this record's version table, because the indexer throws
		/// KeyNotFoundException otherwise. The returned FehlerInfo carries the field's long name,
		/// the error text and the field's current trimmed content from this record.
		/// </summary>
		public FehlerInfo GetFehlerInfo(string fehlerId)
		{
			_fehlerSpez.TryGetValue(fehlerId, out var spez);
			if (spez != null)
			{
				var feldLangBez = _fieldSpec[spez.FeldKuerzel].Langbezeichnung;
				var feldKnz = GetFieldByKurzBezeichnung(spez.FeldKuerzel);
				return new FehlerInfo("DSKK", feldLangBez, spez.Beschreibung, fehlerId, feldKnz);
			}
			return null;
		}

		/// <summary>
		/// Both supported versions have a 190-character base part, and the data blocks start after
		/// it. The switch reads the trimmed VERNR text, so it matches only the exact strings "01"
		/// and "02".
		/// </summary>
		private int BaseLength
		{
			get
			{
				switch (Versionsnummer)
				{
					case "01":
					case "02":
						return 190;
					default:
						throw new NotSupportedException($"DSKK-Datensatz der Version {Versionsnummer} wird nicht unterstützt.");
				}
			}
		}

		/// <summary>
		/// Gibt den angeforderten Feldinhalt gemäß der angegebenen Anfangs- und Endposition zurück
		/// </summary>
		private string GetField(int startPos, int endPos)
		{
			// Positions are 1-based and inclusive, the same scheme as the FeldSpec tables.
			if (startPos < 0)
			{
				throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
			}
			if (startPos > endPos)
			{
				throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
			}
			// endPos equal to Satz.Length is allowed, because it addresses the last character.
			if (endPos > Satz.Length)
			{
				throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
			}

			// Converts to a zero-based Substring: for VERNR (40, 41) this is Substring(39, 2).
			// Trim strips padding, so an all-blank field returns "" rather than null.
			return Satz.Substring(startPos - 1, endPos - startPos + 1).Trim();
		}

		/// <summary>
		/// CallerMemberName fills propertyName with the calling property's name, for example
		/// "Kennung", so error messages name the property that was read.
		/// </summary>
		private string GetFieldByKurzBezeichnung(string kurzBezeichnung, [CallerMemberName] string propertyName = null)
		{
			try
			{
				if (_fieldSpec.TryGetValue(kurzBezeichnung, out var spec))
				{
					return GetField(spec.StartPos, spec.EndPos);
				}

				// A short name missing from this version's table is not an error: it logs a
				// warning and returns null. This happens for MMMS, MMMZ, MMGB and MMAN on
				// version-02 records.
				_log.WarnFormat("[DatensatzDskk.GetFieldByKurzBezeichnung] Feld {0} ist in der Datei nicht vorhanden.", kurzBezeichnung);
				return null;
			}
			catch (Exception ex)
			{
				var message = $"Fehler beim Zugriff auf '{propertyName}'";
				_log.Error($"[DatenbausteiDbbg.{propertyName}] {message}", ex);
				// Any failure inside GetField is wrapped into an EveException with the original as
				// inner exception.
				throw new EveException(message, ex);
			}
		}

		#endregion

		#region Datensatz-Felder

		/// <summary>
		/// Like every field property below, it catches the EveException from
		/// GetFieldByKurzBezeichnung, logs it again and wraps it once more, so callers see an
		/// EveException whose inner exception is also an EveException.
		/// </summary>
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
					_log.Error("[DatensatzDskk.Kennung] Fehler beim Zugriff auf 'Kennung'", ex);
					throw new EveException("Fehler beim Zugriff auf 'Kennung'", ex);
				}
			}
		}

		public string Verfahren
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("VF");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.Verfahren] Fehler beim Zugriff auf 'Verfahren'", ex);
					throw new EveException("Fehler beim Zugriff auf 'Verfahren'", ex);
				}
			}
		}

		public string BetriebsNrAbsender
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNRAB");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.BetriebsNrAbsender] Fehler beim Zugriff auf 'BetriebsNrAbsender'", ex);
					throw new EveException("Fehler beim Zugriff auf 'BetriebsNrAbsender'", ex);
				}
			}
		}

		public string BetriebsNrEmpfaenger
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNREP");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.BetriebsNrEmpfaenger] Fehler beim Zugriff auf 'BetriebsNrEmpfaenger'", ex);
					throw new EveException("Fehler beim Zugriff auf 'BetriebsNrEmpfaenger'", ex);
				}
			}
		}

		public string Versionsnummer
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("VERNR");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.Versionsnummer] Fehler beim Zugriff auf 'Versionsnummer'", ex);
					throw new EveException("Fehler beim Zugriff auf 'Versionsnummer'", ex);
				}
			}
		}

		/// <summary>
		/// Parses the trimmed VERNR text in base 10, for example "02" to 2. Unlike the other
		/// properties, a parse failure here is not wrapped into an EveException.
		/// </summary>
		public int Version => Convert.ToInt32(Versionsnummer, 10);

		public string DatumErstellung
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("ED");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.DatumErstellung] Fehler beim Zugriff auf 'DatumErstellung'", ex);
					throw new EveException("Fehler beim Zugriff auf 'DatumErstellung'", ex);
				}
			}
		}

		public string FehlerKennzeichen
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("FEKZ");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.FehlerKennzeichen] Fehler beim Zugriff auf 'FehlerKennzeichen'", ex);
					throw new EveException("Fehler beim Zugriff auf 'FehlerKennzeichen'", ex);
				}
			}
		}

		/// <summary>
		/// FEAN is a single column, so valid values are 0 to 9. A blank field trims to "",
		/// int.Parse then throws, and the error surfaces as an EveException.
		/// </summary>
		public int FehlerAnzahl
		{
			get
			{
				try
				{
					return int.Parse(GetFieldByKurzBezeichnung("FEAN"));
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.FehlerAnzahl] Fehler beim Zugriff auf 'FehlerAnzahl'", ex);
					throw new EveException("Fehler beim Zugriff auf 'FehlerAnzahl'", ex);
				}
			}
		}

		public string Versicherungsnummer
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("VSNR");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.Versicherungsnummer] Fehler beim Zugriff auf 'Versicherungsnummer'", ex);
					throw new EveException("Fehler beim Zugriff auf 'Versicherungsnummer'", ex);
				}
			}
		}

		public string Meldegrund
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("MG");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.Meldegrund] Fehler beim Zugriff auf 'Meldegrund'", ex);
					throw new EveException("Fehler beim Zugriff auf 'Meldegrund'", ex);
				}
			}
		}

		public string AktenzeichenKk
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("AZ-KK");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.AktenzeichenKk] Fehler beim Zugriff auf 'AktenzeichenKrankenkasse'", ex);
					throw new EveException("Fehler beim Zugriff auf 'AktenzeichenKrankenkasse'", ex);
				}
			}
		}

		public string BetriebsnummerAg
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNRAG");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.BetriebsnummerAg] Fehler beim Zugriff auf 'BetriebsnummerAg'", ex);
					throw new EveException("Fehler beim Zugriff auf 'BetriebsnummerAg'", ex);
				}
			}
		}

		public string AktenzeichenAg
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("AZ-AG");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.AktenzeichenAg] Fehler beim Zugriff auf 'AktenzeichenArbeitgeber'", ex);
					throw new EveException("Fehler beim Zugriff auf 'AktenzeichenArbeitgeber'", ex);
				}
			}
		}

		public string BbNrAbrechnungsstelle
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNRAS");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.BbNrAbrechnungsstelle] Fehler beim Zugriff auf 'BBNR-Abrechnungsstelle'", ex);
					throw new EveException("Fehler beim Zugriff auf 'BBNR-Abrechnungsstelle'", ex);
				}
			}
		}

		public string Abgabegrund
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("GD");
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.Abgabegrund] Fehler beim Zugriff auf 'Abgabegrund'", ex);
					throw new EveException("Fehler beim Zugriff auf 'Abgabegrund'", ex);
				}
			}
		}

		/// <summary>
		/// True only when the flag column holds "j" or "J". A blank column, any other character, or
		/// a flag absent from the version's table (null) gives false.
		/// </summary>
		public bool IstDatenbausteinDbmmVorhanden
		{
			get
			{
				try
				{
					return string.Equals(GetFieldByKurzBezeichnung("MMMM"), "J", StringComparison.OrdinalIgnoreCase);
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.IstDatenbausteinDbmmVorhanden] Fehler beim Zugriff auf 'IstDatenbausteinDbmmVorhanden'", ex);
					throw new EveException("Fehler beim Zugriff auf 'IstDatenbausteinDbmmVorhanden'", ex);
				}
			}
		}

		/// <summary>
		/// On version-02 records MMMS is not in the table, so this is always false there and each
		/// read logs a warning; the same holds for the Dbgz, Dbgb and Dban flags.
		/// </summary>
		public bool IstDatenbausteinDbmsVorhanden
		{
			get
			{
				try
				{
					return string.Equals(GetFieldByKurzBezeichnung("MMMS"), "J", StringComparison.OrdinalIgnoreCase);
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.IstDatenbausteinDmsVorhanden] Fehler beim Zugriff auf 'IstDatenbausteinDbmsVorhanden'", ex);
					throw new EveException("Fehler beim Zugriff auf 'IstDatenbausteinDbmsVorhanden'", ex);
				}
			}
		}

		public bool IstDatenbausteinDbgzVorhanden
		{
			get
			{
				try
				{
					return string.Equals(GetFieldByKurzBezeichnung("MMMZ"), "J", StringComparison.OrdinalIgnoreCase);
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.IstDatenbausteinDbgzVorhanden] Fehler beim Zugriff auf 'IstDatenbausteinDbgzVorhanden'", ex);
					throw new EveException("Fehler beim Zugriff auf 'IstDatenbausteinDbgzVorhanden'", ex);
				}
			}
		}

		public bool IstDatenbausteinDbbgVorhanden
		{
			get
			{
				try
				{
					return string.Equals(GetFieldByKurzBezeichnung("MMMG"), "J", StringComparison.OrdinalIgnoreCase);
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.IstDatenbausteinDbbgVorhanden] Fehler beim Zugriff auf 'IstDatenbausteinDbbgVorhanden'", ex);
					throw new EveException("Fehler beim Zugriff auf 'IstDatenbausteinDbbgVorhanden'", ex);
				}
			}
		}

		public bool IstDatenbausteinDbnaVorhanden
		{
			get
			{
				try
				{
					return string.Equals(GetFieldByKurzBezeichnung("MMNA"), "J", StringComparison.OrdinalIgnoreCase);
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.IstDatenbausteinDbnaVorhanden] Fehler beim Zugriff auf 'IstDatenbausteinDbnaVorhanden'", ex);
					throw new EveException("Fehler beim Zugriff auf 'IstDatenbausteinDbnaVorhanden'", ex);
				}
			}
		}

		public bool IstDatenbausteinDbgbVorhanden
		{
			get
			{
				try
				{
					return string.Equals(GetFieldByKurzBezeichnung("MMGB"), "J", StringComparison.OrdinalIgnoreCase);
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.IstDatenbausteinDbgbVorhanden] Fehler beim Zugriff auf 'IstDatenbausteinDbgbVorhanden'", ex);
					throw new EveException("Fehler beim Zugriff auf 'IstDatenbausteinDbgbVorhanden'", ex);
				}
			}
		}

		public bool IstDatenbausteinDbanVorhanden
		{
			get
			{
				try
				{
					return string.Equals(GetFieldByKurzBezeichnung("MMAN"), "J", StringComparison.OrdinalIgnoreCase);
				}
				catch (Exception ex)
				{
					_log.Error("[DatensatzDskk.IstDatenbausteinDbanVorhanden] Fehler beim Zugriff auf 'IstDatenbausteinDbanVorhanden'", ex);
					throw new EveException("Fehler beim Zugriff auf 'IstDatenbausteinDbanVorhanden'", ex);
				}
			}
		}

		/// <summary>
		/// Pairs each block type with its presence flag, in the same order as the flag columns
		/// 171–177 (DBMM to DBAN). GetPositionOfRecord passes this array and the instance to
		/// DatenbausteinInfo to work out where a given block starts.
		/// </summary>
		private static readonly DatenbausteinInfo<DatensatzDskk>[] _verwendeteDatenbausteine =
		{
			DatenbausteinDbmm.CreateInfo<DatensatzDskk>(x => x.IstDatenbausteinDbmmVorhanden),
			DatenbausteinDbms.CreateInfo<DatensatzDskk>(x => x.IstDatenbausteinDbmsVorhanden),
			DatenbausteinDbgz.CreateInfo<DatensatzDskk>(x => x.IstDatenbausteinDbgzVorhanden),
			DatenbausteinDbbg.CreateInfo<DatensatzDskk>(x => x.IstDatenbausteinDbbgVorhanden),
			DatenbausteinDbna.CreateInfo<DatensatzDskk>(x => x.IstDatenbausteinDbnaVorhanden),
			DatenbausteinDbgb.CreateInfo<DatensatzDskk>(x => x.IstDatenbausteinDbgbVorhanden),
			DatenbausteinDban.CreateInfo<DatensatzDskk>(x => x.IstDatenbausteinDbanVorhanden)
		};

		/// <summary>
		/// Adds the offset returned by DatenbausteinInfo to BaseLength + 1: an offset of 0 gives
		/// 191, the first 1-based column after the 190-character base part.
		/// </summary>
		public int GetPositionOfRecord(string recordId)
		{
			return BaseLength + 1 + DatenbausteinInfo<DatensatzDskk>.GetPositionOfRecord(this, _verwendeteDatenbausteine, recordId);
		}

		/// <summary>
		/// The presence flag is checked on every access, and only when it is set is the block
		/// created once at its computed position and reused; when the flag is not set the result is
		/// null without touching the cache.
		/// </summary>
		public DatenbausteinDbmm DatenbausteinDbmm => IstDatenbausteinDbmmVorhanden
			? _datenbausteinDbmm ?? (_datenbausteinDbmm = new DatenbausteinDbmm(this, GetPositionOfRecord("DBMM")))
			: null;

		public DatenbausteinDbms DatenbausteinDbms => IstDatenbausteinDbmsVorhanden
			? _datenbausteinDbms ?? (_datenbausteinDbms = new DatenbausteinDbms(this, GetPositionOfRecord("DBMS")))
			: null;

		public DatenbausteinDbgz DatenbausteinDbgz => IstDatenbausteinDbgzVorhanden
			? _datenbausteinDbgz ?? (_datenbausteinDbgz = new DatenbausteinDbgz(this, GetPositionOfRecord("DBGZ")))
			: null;

		public DatenbausteinDbbg DatenbausteinDbbg => IstDatenbausteinDbbgVorhanden
			? _datenbausteinDbbg ?? (_datenbausteinDbbg = new DatenbausteinDbbg(this, GetPositionOfRecord("DBBG")))
			: null;

		public DatenbausteinDbna DatenbausteinDbna => IstDatenbausteinDbnaVorhanden
			? _datenbausteinDbna ?? (_datenbausteinDbna = new DatenbausteinDbna(this, GetPositionOfRecord("DBNA")))
			: null;

		public DatenbausteinDbgb DatenbausteinDbgb => IstDatenbausteinDbgbVorhanden
			? _datenbausteinDbgb ?? (_datenbausteinDbgb = new DatenbausteinDbgb(this, GetPositionOfRecord("DBGB")))
			: null;

		public DatenbausteinDban DatenbausteinDban => IstDatenbausteinDbanVorhanden
			? _datenbausteinDban ?? (_datenbausteinDban = new DatenbausteinDban(this, GetPositionOfRecord("DBAN")))
			: null;

		public IEnumerable<DatenbausteinDbfe> DatenbausteineDbfe
		{
			get
			{
				if (_datenbausteineDbfe == null)
				{
					var defList = new List<DatenbausteinDbfe>();
					// FehlerAnzahl parses FEAN again on each read, including every loop test
					// below, so a non-numeric FEAN throws here on first access.
					if (FehlerAnzahl != 0)
					{
						var position = GetPositionOfRecord("DBFE");
						for (var i = 0; i != FehlerAnzahl; i++)
						{
							defList.Add(new DatenbausteinDbfe(this, position));
							// Each error block is 76 characters long and they follow one another.
							// With FEAN 2 and a first position p, the blocks start at p and p +
							// 76.
							position += 76;
						}
					}

					// Caching the list, even when it is empty, means the positions are computed
					// only once per instance.
					_datenbausteineDbfe = defList;
				}

				return _datenbausteineDbfe;
			}
		}
		#endregion



		public MeldeDatensatzDatei Owner { get; private set; }
		/// <summary>
		/// Same cached sequence as DatenbausteineDbfe, so both enumerate the same DBFE objects.
		/// </summary>
		public IEnumerable<DatenbausteinDbfe> Fehler => DatenbausteineDbfe;

		/// <summary>
		/// Lazy iterator: nothing is read until it is enumerated. It yields the present blocks in
		/// alphabetical order (DBAN, DBBG, DBGB, DBGZ, DBMM, DBMS, DBNA), not in flag-column order,
		/// and then every DBFE block in record order. Each flag is read twice per block, once here
		/// and once inside the block property.
		/// </summary>
		public IEnumerable<IDatenbaustein> Datenbausteine
		{
			get
			{
				if (IstDatenbausteinDbanVorhanden)
					yield return DatenbausteinDban;
				if (IstDatenbausteinDbbgVorhanden)
					yield return DatenbausteinDbbg;
				if (IstDatenbausteinDbgbVorhanden)
					yield return DatenbausteinDbgb;
				if (IstDatenbausteinDbgzVorhanden)
					yield return DatenbausteinDbgz;
				if (IstDatenbausteinDbmmVorhanden)
					yield return DatenbausteinDbmm;
				if (IstDatenbausteinDbmsVorhanden)
					yield return DatenbausteinDbms;
				if (IstDatenbausteinDbnaVorhanden)
					yield return DatenbausteinDbna;
				foreach (var dbfe in DatenbausteineDbfe)
					yield return dbfe;
			}
		}

		/// <summary>
		/// Compares the trimmed FEKZ text, so only exactly "1" counts. "0", blank or any other
		/// digit gives false.
		/// </summary>
		public bool HasErrors => FehlerKennzeichen == "1";

	}
}
