/*
 * Gives typed read access to the DBAN address block, a fixed-width slice of the record string held
 * by an owning IDatensatz that begins at Offset. Static tables, built once per type, map each
 * field short name to its 1-based inclusive positions, and each error id to a field short name and
 * a message. Every public field property looks up its name in the field table, cuts and trims the
 * slice through getField, and logs and wraps any failure in EveException. GetFehlerInfo joins both
 * tables with the current field content, and CreateInfo supplies a block descriptor whose length
 * comes from the field table.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Eve.MeldeDaten.Archivdruck
{
	using Exception = System.Exception;
	/// <summary>
	/// Datenbaustein zur Eintragung/Änderung/Abgabe persönlicher Daten.
	/// </summary>
	public class DatenbausteinDban : IDatenbaustein
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="owner">Kapselndes Objekt, vom Typ IDatensatz</param>
		/// <param name="offset">Offset zur Anfangposition im Satz</param>
		public DatenbausteinDban(IDatensatz owner, int offset)
		{
			// Both values are stored before the checks run, so the Satz check below can already
			// read through Owner and Offset.
			Owner = owner;
			Offset = offset;

			// This check must come before the Satz check, because Satz dereferences Owner; with a
			// null owner that check would throw a NullReferenceException instead of this
			// ArgumentNullException.
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}

			// Only a null, empty or all-whitespace record is rejected here; whether the record is
			// long enough for Offset plus the block length is not checked, so a short record only
			// fails later, when a field is read.
			if (string.IsNullOrWhiteSpace(Satz))
			{
				throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
			}
		}

		/// <summary>
		/// Der zu verarbeitendende Meldesatz.
		/// </summary>
		private string Satz
		{
			get
			{
				// The record is read from Owner on every access rather than stored in this object.
				return Owner.Satz;
			}
		}

		#region Felder

		/// <summary>
		/// Der Offset im Satz
		/// </summary>
		public int Offset { get; private set; }

		/// <summary>
		/// Erstellung der Feldspezifikation
		/// </summary>
		/// <returns>Dictionary</returns>
		private static Dictionary<string, FeldSpec> GetFieldSpecifications()
		{
			// Positions are 1-based and inclusive, relative to Offset, and the fields follow each
			// other without gaps from 1 to 133; for example ORT covers 18..51, which is 34
			// characters. Each key equals the short name given to FeldSpec, and it is the name
			// used by GetFieldByKurzBezeichnung and by the FeldKuerzel of the error table.
			return new Dictionary<string, FeldSpec>
					   {
						   {
							   "KE",
							   new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE",
											"KENNUNG")
						   },
						   {
							   "LDKZ",
							   new FeldSpec(5, 7, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "LDKZ",
											"LAENDERKENNZ")
						   },
						   {
							   "PLZ",
							   new FeldSpec(8, 17, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "PLZ",
											"PLZ")
						   },
						   {
							   "ORT",
							   new FeldSpec(18, 51, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "ORT",
											"WOHNORT")
						   },
						   {
							   "STR",
							   new FeldSpec(52, 84, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "STR",
											"STRASSE")
						   },
						   {
							   "NR",
							   new FeldSpec(85, 93, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "NR",
											"HAUS-NR")
						   },
						   {
							   "ADRZU",
							   new FeldSpec(94, 133, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "ADRZU",
											"ADR-ZUSATZ")
						   },
					   };
		}

		/// <summary>
		/// Die Länge des Datenbausteins implizit bestimmen.
		/// </summary>
		private static int DatenbausteinLaenge
		{
			get
			{
				// The block length is the largest EndPos in the table, here 133 from ADRZU, which
				// is the length named in DBAN910. Adding a field that ends later than 133
				// therefore lengthens the block automatically.
				return fieldSpec.Select(x => x.Value.EndPos).Max();
			}
		}

		/// <summary>
		/// Eine Moeglichkeit zur Repraesentation des Datenbausteins
		/// </summary>
		public static DatenbausteinInfo<T> CreateInfo<T>(Func<T, bool> istVorhanden) where T : IDatensatz
		{
			// The length delegate ignores the record it is given and always yields the
			// table-derived length (133). Whether the block is present at all is decided only by
			// the caller's istVorhanden function.
			return new DatenbausteinInfo<T>(istVorhanden, rec => DatenbausteinLaenge)
							{
								Kennzeichen = "DBAN",
								Datentyp = typeof(DatenbausteinDban),
							};
		}

		#endregion

		#region Fehlerauswertung

		/// <summary>
		/// Erstellung der Fehlerspezifikation
		/// </summary>
		/// <returns>Dictionary</returns>
		private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
		{
			// Each key repeats the id passed as the first constructor argument. The second
			// argument must be a key of fieldSpec, because GetFehlerInfo uses it to look up the
			// field's long name and content. The DBANz12 to DBANz17 entries all name NR, so their
			// FehlerInfo shows the house number field's content.
			return new Dictionary<string, FehlerSpezifikation>
					   {
						   {"DBAN001", new FehlerSpezifikation("DBAN001", "KE", "Zulässig ist „DBAN“.")},
						   {"DBAN910", new FehlerSpezifikation("DBAN910", "KE", "Zulässig ist nur die Datenlänge 133.")},
						   {
							   "DBAN012",
							   new FehlerSpezifikation("DBAN012", "LDKZ",
													   "Das Länderkennzeichen enthält unzulässige Angaben (zulässig sind Leerzeichen, D oder OFW bei Inlands- bzw. Schlüssel der Anlage 8 Teil A bei Auslandsanschriften).")
						   },
						   {
							   "DBAN013",
							   new FehlerSpezifikation("DBAN013", "LDKZ",
													   "Bei Meldungen von Auslandsanschriften ist die Angabe des Länderkennzeichens für Jugoslawien oder Serbien-Montenegro (LDKZ = „YU“ oder „SCG“) unzulässig.")
						   },
						   {
							   "DBAN018",
							   new FehlerSpezifikation("DBAN018", "PLZ",
													   "Nur bei Meldungen von Anschriften für Personen ohne festen Wohnsitz und bei Auslandsanschriften (LDKZ ungleich  Leerzeichen und „D“) ist im Feld PLZ die Grundstellung zulässig.")
						   },
						   {
							   "DBAN020",
							   new FehlerSpezifikation("DBAN020", "PLZ",
													   "Bei Inlandsanschriften sind die gültigen Postleitzahlen im Rahmen der Ziffern „01000“ bis „99999“ zulässig. ")
						   },
						   {
							   "DBAN022",
							   new FehlerSpezifikation("DBAN022", "PLZ",
													   "Bei Auslandsanschriften (LDKZ ? Leerzeichen, „D“ und „OFW“) sind Buchstaben, Ziffern, Bindestrich oder Leerzeichen zulässig.")
						   },
						   {
							   "DBAN024",
							   new FehlerSpezifikation("DBAN024", "PLZ",
													   "Bindestriche dürfen nicht mehrfach aufeinander folgen.")
						   },
						   {
							   "DBAN026",
							   new FehlerSpezifikation("DBAN026", "PLZ",
													   "Bei den in der Anlage 18 des gemeinsame Rundschreibens DEÜV aufgeführten Auslandsanschriften sind nur die beschriebenen Formate der Postleitzahl zulässig.")
						   },
						   {
							   "DBAN118",
							   new FehlerSpezifikation("DBAN118", "ORT",
													   "Nur bei Meldungen von Anschriften für Personen ohne festen Wohnsitz (LDKZ = „OFW“) ist im Feld ORT die Grundstellung zulässig. Bei allen anderen Meldungen muss der Wohnort immer vorhanden sein.")
						   },
						   {
							   "DBAN120",
							   new FehlerSpezifikation("DBAN120", "ORT",
													   "Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen. ")
						   },
						   {
							   "DBAN121",
							   new FehlerSpezifikation("DBAN121", "ORT",
													   "Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn des Wohnortes sind unzulässig.")
						   },
						   {
							   "DBAN124",
							   new FehlerSpezifikation("DBAN124", "ORT",
													   "Auf der ersten Stelle des Wohnortes ist nur ein Buchstabe zugelassen.")
						   },
						   {
							   "DBAN130",
							   new FehlerSpezifikation("DBAN130", "ORT",
													   "Der Wohnort muss aus mindestens zwei Buchstaben bestehen.")
						   },
						   {
							   "DBAN126",
							   new FehlerSpezifikation("DBAN126", "ORT",
													   "Besonderheiten bei Inlandsanschriften: Es sind Buchstaben, Punkte, Kommata, Leerzeichen, Bindestriche, Schrägstriche oder Klammern zulässig.")
						   },
						   {
							   "DBAN128",
							   new FehlerSpezifikation("DBAN128", "ORT",
													   "Vor einem Punkt ist nur ein Buchstabe zugelassen.")
						   },
						   {
							   "DBAN132",
							   new FehlerSpezifikation("DBAN132", "ORT",
													   "Auf der letzten Stelle des Wohnortes ist nur ein Buchstabe, eine rechte Klammer oder ein Punkt zugelassen.")
						   },
						   {
							   "DBAN140",
							   new FehlerSpezifikation("DBAN140", "ORT",
													   "Zulässig sind Buchstaben, Ziffern, Leerzeichen, Punkte, Bindestriche, Kommata, Schrägstriche, Apostrophe oder Klammern.")
						   },
						   {
							   "DBAN144",
							   new FehlerSpezifikation("DBAN144", "ORT",
													   "Auf der letzten Stelle des Wohnortes ist nur eine Ziffer, ein Buchstabe, ein Punkt oder eine rechte Klammer zugelassen.")
						   },
						   {
							   "DBAN150",
							   new FehlerSpezifikation("DBAN150", "STR",
													   "Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.")
						   },
						   {
							   "DBAN151",
							   new FehlerSpezifikation("DBAN151", "STR",
													   "Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn der Straße sind unzulässig, es sei denn, (1.) die Straße beginnt mit „III“ und an der 4. Stelle folgt ein Punkt, der nicht letztes Zeichen der Straße ist oder (2.) die Straße beginnt mit der Zeichenfolge „MMM-Str“.")
						   },
						   {
							   "DBAN154",
							   new FehlerSpezifikation("DBAN154", "STR",
													   "Bei Auslandsanschriften (LDKZ ? Leerzeichen, „D“ und „OFW“) muss immer eine Straße vorhanden sein.")
						   },
						   {
							   "DBAN156",
							   new FehlerSpezifikation("DBAN156", "STR",
													   "Zulässig sind Buchstaben, Ziffern, Leerzeichen, Punkte, Kommata, Bindestriche, Schrägstriche, Apostrophe, Klammern, Hochkommata oder Anführungszeichen.")
						   },
						   {
							   "DBAN158",
							   new FehlerSpezifikation("DBAN158", "STR",
													   "Soweit eine Straße vorhanden ist, muss diese aus mindestens zwei Zeichen oder einem Großbuchstaben bestehen.")
						   },
						   {
							   "DBAN160",
							   new FehlerSpezifikation("DBAN160", "STR",
													   "Auf der ersten Stelle der Straße ist nur ein Buchstabe, eine Ziffer, ein Hochkomma, ein Apostroph oder ein Anführungszeichen zugelassen.")
						   },
						   {
							   "DBAN162",
							   new FehlerSpezifikation("DBAN162", "STR",
													   "Eine auf Stelle 1 beginnende Ziffernfolge muss von einem Buchstaben, einem Punkt, ein Leerzeichen oder einem Bindestrich gefolgt sein. Bei Auslandsanschriften ist auch ein Komma als Folgezeichen zulässig.")
						   },
						   {
							   "DBAN164",
							   new FehlerSpezifikation("DBAN164", "STR",
													   "Im Feld Straße muss vor einer nicht auf Stelle 1 beginnenden Ziffernfolge ein Buchstabe, ein Leerzeichen, ein Bindestrich, ein Schrägstrich oder ein Punkt stehen.")
						   },
						   {
							   "DBAN166",
							   new FehlerSpezifikation("DBAN166", "STR",
													   "Vor einem Punkt muss ein Buchstabe oder eine Ziffer stehen.")
						   },
						   {
							   "DBAN168",
							   new FehlerSpezifikation("DBAN168", "STR",
													   "Auf der letzten Stelle der Straße ist nur ein Buchstabe, eine Ziffer, ein Punkt, eine rechte Klammer oder Anführungszeichen zugelassen.")
						   },
						   {
							   "DBAN170",
							   new FehlerSpezifikation("DBAN170", "NR",
													   "Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.")
						   },
						   {
							   "DBAN174",
							   new FehlerSpezifikation("DBAN174", "NR",
													   "Zulässig sind Buchstaben, Ziffern, Kommata, Leerzeichen, Binde- oder Schrägstriche und Punkte.")
						   },
						   {
							   "DBAN176",
							   new FehlerSpezifikation("DBAN176", "NR",
													   "Das erste und das letzte Zeichen muss ein Buchstabe oder eine Ziffer sein.")
						   },
						   {
							   "DBANz12",
							   new FehlerSpezifikation("DBANz12", "NR",
													   "Die PLZ oder der WOHNORT ist nicht eindeutig zuzuordnen (Er ist mehrfach vorhanden).")
						   },
						   {
							   "DBANz13",
							   new FehlerSpezifikation("DBANz13", "NR",
													   "Die STRASSE ist innerhalb des angegebenen Wohnortes nicht eindeutig zuzuordnen.")
						   },
						   {
							   "DBANz14",
							   new FehlerSpezifikation("DBANz14", "NR",
													   "Die PLZ in Verbindung mit dem WOHNORT ist nicht identifizierbar.")
						   },
						   {
							   "DBANz15",
							   new FehlerSpezifikation("DBANz15", "NR",
													   "Die STRASSE ist nicht identifizierbar. ")
						   },
						   {
							   "DBANz16",
							   new FehlerSpezifikation("DBANz16", "NR",
													   "Die STRASSE wurde gefunden, die HAUSNR ist aber nicht zuzuordnen.")
						   },
						   {
							   "DBANz17",
							   new FehlerSpezifikation("DBANz17", "NR",
													   "Die PLZ ist nicht zu ermitteln, da der Straßenname mehrfach vorhanden ist.")
						   },
						   {
							   "DBAN180",
							   new FehlerSpezifikation("DBAN180", "ADRZU",
													   "Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.")
						   },
						   {
							   "DBAN181",
							   new FehlerSpezifikation("DBAN181", "ADRZU",
													   "Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn des Anschriftenzusatzes sind unzulässig, es sei denn, der Anschriftenzusatz beginnt mit „III“ und an der 4. Stelle folgt ein Punkt, der nicht letztes Zeichen des Anschriftenzusatzes ist.")
						   },
						   {
							   "DBAN184",
							   new FehlerSpezifikation("DBAN184", "ADRZU",
													   "Zulässig sind Buchstaben, Ziffern, Leerzeichen, Punkte, Kommata, Bindestriche, Schrägstriche, Apostrophe oder Klammern.")
						   },
						   {
							   "DBAN185",
							   new FehlerSpezifikation("DBAN185", "ADRZU",
													   "Auf der ersten Stelle des Anschriftenzusatzes ist nur ein Buchstabe oder eine Ziffer zugelassen.")
						   },
						   {
							   "DBAN188",
							   new FehlerSpezifikation("DBAN188", "ADRZU",
													   "Vor einem Punkt muss ein Buchstabe oder eine Ziffer stehen.")
						   },
					   };
		}

		/// <summary>
		/// Allgemeiner Fehlerinfo-Zugriff
		/// </summary>
		/// <param name="fehlerId">Fehler-ID</param>
		public FehlerInfo GetFehlerInfo(string fehlerId)
		{
			// Any exception in the lookup or the field read, for example a field reaching past the
			// end of the record or a null fehlerId rejected by the dictionary, is swallowed. The
			// caller then gets null, exactly as for an unknown id.
			try
			{
				FehlerSpezifikation fehlerSpezTmp;
				// The return value of TryGetValue is ignored; for an unknown id the out variable
				// is left null, and the null test below handles that case.
				fehlerSpez.TryGetValue(fehlerId, out fehlerSpezTmp);
				if (fehlerSpezTmp != null)
				{
					// The indexer throws if FeldKuerzel is not a field key, and the catch below
					// turns that into a null result.
					string feldLangName = fieldSpec[fehlerSpezTmp.FeldKuerzel].Langbezeichnung;
					// This is the current trimmed content of the field, read from the record, so
					// the error info shows the value that was actually delivered.
					string feldInhalt = GetFieldByKurzBezeichnung(fehlerSpezTmp.FeldKuerzel);
					return new FehlerInfo(
						"DBAN",
						feldLangName,
						fehlerSpezTmp.Beschreibung,
						fehlerId,
						feldInhalt);
				}
			}
			catch { }

			return null;
		}

		#endregion

		#region Feldzugriff

		/// <summary>
		/// Ein durch Anfangs- und Endposition gekennzeichnetes Feld zurückgeben.
		/// </summary>
		/// <param name="startPos">Der Anfand</param>
		/// <param name="endPos">Das Ende; inklusive -1 == startPos</param>
		private string getField(int startPos, int endPos)
		{
			// Positions are shifted by the block's Offset. For example, with Offset 10, ORT 18..51
			// becomes sp 28 and ep 61, and the Substring below takes 34 characters starting at
			// index 27.
			var sp = startPos + this.Offset;
			var ep = endPos + this.Offset;

			// These checks reject a negative start, a reversed range and an end beyond the record
			// with an EveException before Substring is called.
			if (sp < 0)
			{
				throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
			}

			if (sp > ep)
			{
				throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
			}

			// An ep equal to Satz.Length is still allowed, because a 1-based inclusive end of
			// Length maps to the last index, Length - 1.
			if (ep > this.Satz.Length)
			{
				throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
			}

			// sp - 1 converts the position to a 0-based index, and ep - sp + 1 is the inclusive
			// length. Trim removes the padding, so a field filled only with blanks comes back as
			// an empty string.
			return this.Satz.Substring(sp - 1, ep - sp + 1).Trim();
		}

		/// <summary>
		/// Zugriff auf ein bestimmtes Feld
		/// </summary>
		/// <param name="kurzBezeichnung">Die Kurzbezeichnung des Feldes (z.B. 'KE')</param>
		/// <returns>Der Inhalt des Feldes</returns>

		private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
		{
			// An unknown short name throws KeyNotFoundException here; the public properties log
			// that error and wrap it in EveException.
			FeldSpec spec = fieldSpec[kurzBezeichnung];
			return this.getField(spec.StartPos, spec.EndPos);
		}

		#endregion

		#region Zugriff auf einzelne Felder

		/// <summary>
		/// Kennung - KE
		/// </summary>
		public string Kennung
		{
			get
			{
				try
				{
					// Any failure, whether an unknown key or an out-of-range position, is logged
					// with the property's name and rethrown as EveException, with the original
					// exception as its inner exception.
					return GetFieldByKurzBezeichnung("KE");
				}
				catch (Exception e)
				{
					var msg = "Fehler beim Zugriff auf 'Kennung'";
					log.Error("[DatenbausteinDban.Kennung] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		/// <summary>
		/// LaenderKennzeichenKfz - LDKZ
		/// </summary>
		public string LaenderKennzeichenKfz
		{
			get
			{
				try
				{
					// This follows the same pattern as Kennung and returns the trimmed country
					// code, which is empty if the field holds only blanks.
					return GetFieldByKurzBezeichnung("LDKZ");
				}
				catch (Exception e)
				{
					var msg = "Fehler beim Zugriff auf 'LaenderKennzeichenKfz'";
					log.Error("[DatenbausteinDban.LaenderKennzeichenKfz] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		/// <summary>
		/// Postleitzahl - PLZ
		/// </summary>
		public string Postleitzahl
		{
			get
			{
				try
				{
					// This follows the same pattern; the postal code is returned as trimmed text
					// and is not validated here.
					return GetFieldByKurzBezeichnung("PLZ");
				}
				catch (Exception e)
				{
					var msg = "Fehler beim Zugriff auf 'Postleitzahl'";
					log.Error("[DatenbausteinDban.Postleitzahl] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		/// <summary>
		/// Wohnort - ORT
		/// </summary>
		public string Wohnort
		{
			get
			{
				try
				{
					// This follows the same pattern and returns up to 34 characters of the place
					// of residence.
					return GetFieldByKurzBezeichnung("ORT");
				}
				catch (Exception e)
				{
					var msg = "Fehler beim Zugriff auf 'Wohnort'";
					log.Error("[DatenbausteinDban.Wohnort] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		/// <summary>
		/// Strasse - STR
		/// </summary>
		public string Strasse
		{
			get
			{
				try
				{
					// This follows the same pattern and returns the trimmed street, which is empty
					// when the field holds only blanks.
					return GetFieldByKurzBezeichnung("STR");
				}
				catch (Exception e)
				{
					var msg = "Fehler beim Zugriff auf 'Strasse'";
					log.Error("[DatenbausteinDban.Strasse] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		/// <summary>
		/// Hausnummer - NR
		/// </summary>
		public string Hausnummer
		{
			get
			{
				try
				{
					// This follows the same pattern and returns the trimmed house number as text,
					// so values such as letters or ranges are kept as they are.
					return GetFieldByKurzBezeichnung("NR");
				}
				catch (Exception e)
				{
					var msg = "Fehler beim Zugriff auf 'Hausnummer'";
					log.Error("[DatenbausteinDban.Hausnummer] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		/// <summary>
		/// Anschriftenzusatz - ADRZU
		/// </summary>
		public string Anschriftenzusatz
		{
			get
			{
				try
				{
					// This follows the same pattern and returns up to 40 characters of address
					// addition.
					return GetFieldByKurzBezeichnung("ADRZU");
				}
				catch (Exception e)
				{
					var msg = "Fehler beim Zugriff auf 'Anschriftenzusatz'";
					log.Error("[DatenbausteinDban.Anschriftenzusatz] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		#endregion

		/// <summary>
		/// Kapselnder Datensatz
		/// </summary>
		public IDatensatz Owner { get; private set; }

		/// <summary>
		/// DatenbausteinDban logger
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName,
																MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Die Feldspezifikationen
		/// </summary>
		private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

		/// <summary>
		/// Die Fehlerspezifikationen
		/// </summary>
		private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();



	}
}
