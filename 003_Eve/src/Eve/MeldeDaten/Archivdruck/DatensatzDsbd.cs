/*
 * Wraps one fixed-width record string and exposes its fields by character position, followed by
 * the DBFE data blocks that come after the fixed part. The constructor checks the text and the
 * origin code, then stores them. Each field property looks up a 1-based, inclusive position range
 * in a static table by its short key, cuts that slice out of Satz, trims it and returns it. Any
 * failure is logged and rethrown as EveException. Text past position 541 is scanned for the marker
 * "DBFE", and each hit becomes a DatenbausteinDbfe built from this record and the hit's index. The
 * hit positions and the block list are built on first access and cached. The caches stay valid
 * because Satz is set only in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
	using Exception = System.Exception;
	/// <summary>
	/// One record read as an IDatensatz: its error state comes from the single-character FEKZ
	/// field, and its data blocks come only from DBFE markers.
	/// </summary>
	public class DatensatzDsbd : IDatensatz
	{
		#region Konstruktoren/Destruktoren

		/// <summary>
		/// The constructor does not check the record's length, so a record that is too short fails
		/// only later, when a field or the block scan reaches past its end. Both rejections are
		/// logged before the ArgumentException is thrown.
		/// </summary>
		public DatensatzDsbd(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
		{
			Owner = owner;

			// Rejects null, empty and whitespace-only text, because every field would otherwise be
			// blank or out of range.
			if (string.IsNullOrWhiteSpace(satz))
			{
				string msg = "übergebener Datensatz null oder ohne Inhalt";
				log.Error("[" + nameof(DatensatzDsbd) + "] " + msg);
				throw new ArgumentException(msg, nameof(satz));
			}

			// Array.Find returns the matching element, or the enum's default value when nothing
			// matches, so comparing with None relies on None being that default. With
			// BekannteVerfahren holding only DUA, every other code is rejected.
			if (Array.Find(BekannteVerfahren, x => x == ursprung) == VerfahrensKuerzel.None)
			{
				string msg = "das anhand des Verfahrenskürzel angegebene Verfahren wird nicht unterstützt";
				log.Error("[" + nameof(DatensatzDsbd) + "] " + msg);
				throw new ArgumentException(msg, nameof(ursprung));
			}

			Satz = satz;
			Ursprung = ursprung;
		}

		#endregion

		#region Eigenschaften

		/// <summary>
		/// The raw record text; it is set only in the constructor, which keeps the cached DBFE
		/// positions and block list consistent with it.
		/// </summary>
		public string Satz { get; private set; }
		public VerfahrensKuerzel Ursprung { get; private set; }

		#region Feldzugriff

		/// <summary>
		/// Maps each short key to a FeldSpec whose first two arguments are the 1-based, inclusive
		/// start and end positions, as getField reads them. Only StartPos and EndPos are used by
		/// this class. Most ranges abut, for example KE 1–4 and then VF 5–9, but positions 485–504
		/// belong to no key.
		/// </summary>
		private static Dictionary<string, FeldSpec> GetFieldSpecifications()
		{
			return new Dictionary<string, FeldSpec>
			{
				{"KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG")},
				{"VF", new FeldSpec(5, 9, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VF", "VERFAHREN")},
				{
					"BBNRAB",
					new FeldSpec(10, 24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAB",
						"BBNRABSENDER")
				},
				{
					"BBNREP",
					new FeldSpec(25, 39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNREP",
						"BBNREMPFAENGER")
				},
				{
					"VERNR",
					new FeldSpec(40, 41, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VERNR", "VERSIONS-NR")
				},
				{
					"ED", new FeldSpec(42, 61, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ED", "DATUMERSTELLUNG")
				},
				{
					"FEKZ",
					new FeldSpec(62, 62, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEKZ", "FEHLER-KENNZ")
				},
				{
					"FEAN",
					new FeldSpec(63, 63, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEAN", "FEHLERANZAHL")
				},
				{
					"BBNRBS",
					new FeldSpec(64, 78, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRBS",
						"BBNRBETRIEBSSTAETTE")
				},
				{
					"RESERVE",
					new FeldSpec(79, 89, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE")
				},
				{
					"BBNRAS",
					new FeldSpec(90, 104, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "BBNRAS", "BBNRABRECHNUNGS-STELLE")
				},
				{
					"GD",
					new FeldSpec(105, 106, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GD", "ABGABEGRUND")
				},
				{
					"WUKL",
					new FeldSpec(107, 111, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen,
						"WUKL", "WIRTSCHAFTSUNTERKLASSE")
				},
				{
					"NAME1",
					new FeldSpec(112, 141, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "NAME1",
						"NAMEBEZEICHNUNG_1")
				},
				{
					"NAME2",
					new FeldSpec(142, 171, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "NAME2", "NAMEBEZEICHNUNG_2")
				},
				{
					"NAME3",
					new FeldSpec(172, 201, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "NAME3", "NAMEBEZEICHNUNG_3")
				},
				{
					"PLZZU",
					new FeldSpec(202, 211, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "PLZZU",
						"POSTLEITZAHLZUSTELL")
				},
				{
					"ORT",
					new FeldSpec(212, 245, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "ORT", "ORT")
				},
				{
					"STR",
					new FeldSpec(246, 278, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "STR", "STRASSE")
				},
				{
					"HNR",
					new FeldSpec(279, 287, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "HNR", "HAUSNUMMER")
				},
				{
					"PLZPO",
					new FeldSpec(288, 297, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "PLZPO", "POSTLEITZAHLPOSTFACH")
				},
				{
					"POSTFACH",
					new FeldSpec(298, 307, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "POSTFACH", "POSTFACH")
				},
				{
					"RUHEND",
					new FeldSpec(308, 308, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RUHEND",
						"RUHENDKENNZEICHEN")
				},
				{
					"BBNRME",
					new FeldSpec(309, 323, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "BBNRME", "MELDENDESTELLE")
				},
				{
					"ANR-AP",
					new FeldSpec(324, 324, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "ANR-AP", "ANREDEANSPRECHPARTNER")
				},
				{
					"NAME-AP",
					new FeldSpec(325, 354, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "NAME-AP", "NAMEANSPRECHPARTNER")
				},
				{
					"TEL-AP",
					new FeldSpec(355, 374, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "TEL-AP", "TELEFONANSPRECHPARTNER")
				},
				{
					"FAX-AP",
					new FeldSpec(375, 394, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "FAX-AP", "FAXANSPRECHPARTNER")
				},
				{
					"EMAIL-AP",
					new FeldSpec(395, 464, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "EMAIL-AP", "EMAILANSPRECHPARTNER")
				},
				{
					"AZ-VU",
					new FeldSpec(465, 484, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Kannangabe, "AZ-VU",
						"AKTENZEICHEN-VERURSACHER")
				},
				{
					"BBNRKK",
					new FeldSpec(505, 519, FeldSpec.Typ.AlphaNumerisch,
						FeldSpec.Art.PflichtangabeSoweitBekannt, "BBNRKK", "BBNR-KK")
				},
				{
					"RESERVE2",
					new FeldSpec(520, 534, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE2",
						"RESERVE")
				},
				{
					"MMKA",
					new FeldSpec(535, 535, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMKA",
						"MMABWEICHENDE-ANSCHRIFT")
				},
				{
					"MMTN",
					new FeldSpec(536, 536, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMTN",
						"MMTEILNAHMEPFLICHTEN")
				},
				{
					"RESERVE3",
					new FeldSpec(537, 541, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE3",
						"RESERVE")
				}
			};
		}

		/// <summary>
		/// Built once when the type is initialized and shared by every instance, so all records use
		/// the same layout.
		/// </summary>
		private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
		/// <summary>
		/// The list of origin codes the constructor accepts, currently only DUA.
		/// </summary>
		private static VerfahrensKuerzel[] BekannteVerfahren = new[] {VerfahrensKuerzel.DUA};

		/// <summary>
		/// Equals the end of the last table entry, RESERVE3, so the fixed part covers characters
		/// 1–541 and 0-based index 541 is the first character after it.
		/// </summary>
		private static int BaseLength => 541;

		/// <summary>
		/// Turns a 1-based inclusive range into Substring(start - 1, end - start + 1). For example,
		/// VERNR at 40–41 becomes Substring(39, 2). Trimming strips the padding, so an all-blank
		/// field returns an empty string.
		/// </summary>
		private string getField(int startPos, int endPos)
		{
			if (startPos < 0)
			{
				throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
			}

			if (startPos > endPos)
			{
				throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
			}

			// A record of 500 characters therefore throws here when RESERVE2 (520–534) is read,
			// rather than letting Substring fail.
			if (endPos > Satz.Length)
			{
				throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
			}

			return Satz.Substring(startPos - 1, endPos - startPos + 1).Trim();
		}

		/// <summary>
		/// An unknown key makes the dictionary indexer throw KeyNotFoundException; the property
		/// getters catch it and wrap it like any other access error.
		/// </summary>
		private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
		{
			var fs = fieldSpec[kurzBezeichnung];
			return getField(fs.StartPos, fs.EndPos);
		}

		#endregion

		#region Datenbausteine

		/// <summary>
		/// Null until DbfePositions is first read, then holds the 0-based index of each DBFE marker
		/// in ascending order.
		/// </summary>
		private int[] dbfePositions_;

		private int[] DbfePositions
		{
			get
			{
				if (dbfePositions_ == null)
				{
					var positions = new List<int>();

					// The first search starts at BaseLength, and IndexOf returns -1 when no marker
					// remains, which fails the loop test. After each hit, the next search starts
					// 10 characters further on, so a marker inside those ten characters is not
					// counted. For example, hits at 541 and 600 give: add 541, search from 551
					// finds 600, add it, search from 610 returns -1, result [541, 600].
					// String.IndexOf throws when the start index is beyond the string's length, so
					// a record shorter than 541 characters fails here.
					for (var pos = Satz.IndexOf("DBFE", BaseLength); pos >= BaseLength; pos += 10, pos = Satz.IndexOf("DBFE", pos))
					{
						positions.Add(pos);
					}

					dbfePositions_ = positions.ToArray();
				}

				return dbfePositions_;
			}
		}

		/// <summary>
		/// Reading the count runs the marker scan on first use.
		/// </summary>
		public int AnzahlDatenbausteineDbfe => DbfePositions.Length;

		private IEnumerable<DatenbausteinDbfe> _DatenbausteineDbfe;

		public IEnumerable<DatenbausteinDbfe> DatenbausteineDbfe
		{
			get
			{
				if (_DatenbausteineDbfe == null)
				{
					// ToList builds the blocks once, so repeated enumeration returns the same
					// DatenbausteinDbfe objects instead of new ones. Each block receives this
					// record and its 0-based start index.
					_DatenbausteineDbfe = Enumerable.Range(0, AnzahlDatenbausteineDbfe)
						.Select(x => new DatenbausteinDbfe(this, DbfePositions[x])).ToList();
				}

				return _DatenbausteineDbfe;
			}
		}

		#endregion

		#region Felder

		/// <summary>
		/// Every field getter below follows this pattern: look up the key, slice and trim the text.
		/// A missing key or an invalid range is logged with the class and property name and
		/// rethrown as EveException, with the original exception as the inner exception. Here it
		/// reads KE, positions 1–4.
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
					string msg = "Fehler beim Zugriff auf 'Kennung'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Kennung) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads VF, positions 5–9, as text; it is not compared with Ursprung.
		/// </summary>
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
					string msg = "Fehler beim Zugriff auf 'Verfahren'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Verfahren) + "] " + msg, ex);
					throw new EveException(msg, ex);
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
					string msg = "Fehler beim Zugriff auf 'BetriebsNrAbsender'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(BetriebsNrAbsender) + "] " + msg, ex);
					throw new EveException(msg, ex);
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
					string msg = "Fehler beim Zugriff auf 'BetriebsNrEmpfaenger'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(BetriebsNrEmpfaenger) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Returns the two-digit VERNR slice (40–41) as trimmed text; Version parses it.
		/// </summary>
		public string VersionsNummer
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("VERNR");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'VersionsNummer'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(VersionsNummer) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// The conversion sits outside any try block, so a conversion error reaches the caller
		/// unwrapped, while an EveException from VersionsNummer passes through unchanged. It parses
		/// in base 10, so "02" becomes 2.
		/// </summary>
		public int Version
		{
			get
			{
				return Convert.ToInt32(VersionsNummer, 10);
			}
		}

		/// <summary>
		/// Returns positions 42–61, twenty characters, as trimmed text with no date parsing.
		/// </summary>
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
					string msg = "Fehler beim Zugriff auf 'DatumErstellung'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(DatumErstellung) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Returns the single character at position 62; HasErrors compares it with "1".
		/// </summary>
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
					string msg = "Fehler beim Zugriff auf 'FehlerKennzeichen'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(FehlerKennzeichen) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// FEAN is one character at position 63, so a valid value lies between 0 and 9. Parsing
		/// happens inside the try block, so a blank field, which trims to an empty string, makes
		/// int.Parse throw FormatException; that exception is logged and wrapped like a lookup
		/// error.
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
					string msg = "Fehler beim Zugriff auf 'FehlerAnzahl'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(FehlerAnzahl) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string BetriebsNrBetriebsstaette
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNRBS");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'BetriebsNrBetriebsstaette'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(BetriebsNrBetriebsstaette) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Returns the reserve slice at positions 79–89 unchanged apart from trimming.
		/// </summary>
		public string Reserve
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("RESERVE");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'Reserve'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Reserve) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// BBNRAS, positions 90–104, is marked PflichtangabeSoweitBekannt in the table, so a blank
		/// result returns as an empty string without error.
		/// </summary>
		public string BetriebsNrAbrechnungsStelle
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNRAS");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'BetriebsNrAbrechnungsStelle'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(BetriebsNrAbrechnungsStelle) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads GD, positions 105–106, as text without converting it to a number, even though the
		/// table marks it Numerisch.
		/// </summary>
		public string Abgabegrung
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("GD");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'Abgabegrung'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Abgabegrung) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads WUKL, positions 107–111.
		/// </summary>
		public string WirtschaftsunterklasseWZ2008
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("WUKL");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'WirtschaftsunterklasseWZ2008'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(WirtschaftsunterklasseWZ2008) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string BetriebsName1
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("NAME1");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'BetriebsName1'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(BetriebsName1) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string BetriebsName2
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("NAME2");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'BetriebsName2'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(BetriebsName2) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string BetriebsName3
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("NAME3");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'BetriebsName3'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(BetriebsName3) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads PLZZU, positions 202–211; the separate PLZPO field holds the second postal-code
		/// slice.
		/// </summary>
		public string Postleitzahl
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("PLZZU");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'Postleitzahl'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Postleitzahl) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads ORT, positions 212–245; for example, Substring(211, 34) is then trimmed.
		/// </summary>
		public string Ort
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("ORT");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'Ort'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Ort) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string Strasse
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("STR");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'Strasse'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Strasse) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string Hausnummer
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("HNR");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'Hausnummer'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Hausnummer) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string PostleitzahlPostfach
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("PLZPO");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'PostleitzahlPostfach'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(PostleitzahlPostfach) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string Postfach
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("POSTFACH");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'Postfach'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Postfach) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads the single character at position 308 and returns it as text without checking its
		/// value.
		/// </summary>
		public string RuhendKennzeichen
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("RUHEND");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'RuhendKennzeichen'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(RuhendKennzeichen) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string BetriebsNrMeldendeStelle
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNRME");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'BetriebsNrMeldendeStelle'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(BetriebsNrMeldendeStelle) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string AnsprechpartnerAnrede
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("ANR-AP");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'AnsprechpartnerAnrede'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(AnsprechpartnerAnrede) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads NAME-AP, positions 325–354.
		/// </summary>
		public string AnsprechparterName
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("NAME-AP");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'AnsprechparterName'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(AnsprechparterName) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string AnsprechpartnerTelefon
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("TEL-AP");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'AnsprechpartnerTelefon'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(AnsprechpartnerTelefon) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string AnsprechpartnerFax
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("FAX-AP");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'AnsprechpartnerFax'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(AnsprechpartnerFax) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads EMAIL-AP, positions 395–464; at seventy characters it is the widest slice in the
		/// table.
		/// </summary>
		public string AnsprechpartnerEmail
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("EMAIL-AP");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'AnsprechpartnerEmail'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(AnsprechpartnerEmail) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// AZ-VU ends at 484, the last mapped position before the unmapped range 485–504.
		/// </summary>
		public string AktenzeichenVerursacher
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("AZ-VU");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'AktenzeichenVerursacher'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(AktenzeichenVerursacher) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads BBNRKK, positions 505–519, the first field after the unmapped range.
		/// </summary>
		public string BetriebsNrVersorgEinrichtBeschaeft
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNRKK");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'BetriebsNrVersorgEinrichtBeschaeft'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(BetriebsNrVersorgEinrichtBeschaeft) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		public string Reserve2
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("RESERVE2");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'Reserve2'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Reserve2) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads the single character MMKA at position 535 and returns it as text; this class
		/// builds no block from it.
		/// </summary>
		public string DbkaVorhanden
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("MMKA");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'DbkaVorhanden'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(DbkaVorhanden) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// Reads the single character MMTN at position 536, treated the same way as MMKA.
		/// </summary>
		public string DbtnVorhanden
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("MMTN");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'DbtnVorhanden'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(DbtnVorhanden) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		/// <summary>
		/// RESERVE3 ends at BaseLength, so a record of exactly 541 characters can be read
		/// completely and yields no DBFE blocks.
		/// </summary>
		public string Reserve3
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("RESERVE3");
				}
				catch (Exception ex)
				{
					string msg = "Fehler beim Zugriff auf 'Reserve3'";
					log.Error("[" + nameof(DatensatzDsbd) + "." + nameof(Reserve3) + "] " + msg, ex);
					throw new EveException(msg, ex);
				}
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// The owning file object is stored without a null check and is not used by this class's
		/// own logic.
		/// </summary>
		public MeldeDatensatzDatei Owner { get; private set; }

		/// <summary>
		/// Fehler and Datenbausteine both return the same cached block list, so every DBFE block is
		/// reported as an error entry.
		/// </summary>
		public IEnumerable<DatenbausteinDbfe> Fehler => DatenbausteineDbfe;

		public IEnumerable<IDatenbaustein> Datenbausteine => DatenbausteineDbfe;

		/// <summary>
		/// Depends only on FEKZ, not on the block count, so "1" with no DBFE blocks still reports
		/// errors. A failed field access surfaces here as EveException.
		/// </summary>
		public bool HasErrors => FehlerKennzeichen == "1";

		/// <summary>
		/// A single static logger, obtained from the EveMain.LogRepositoryName repository and
		/// shared by all instances; the constructor and every getter log through it before
		/// throwing.
		/// </summary>
		private static readonly ILog log =
			LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);
	}
}
