/*
 * Gives read access to the DBAS training block, a fixed-width 29-character slice of the owning
 * IDatensatz's record that begins at Offset. It works the same way as the address block. A static
 * field table gives 1-based inclusive positions, getField cuts and trims each slice, and every
 * property logs and wraps a failure in EveException. GetFehlerInfo pairs an error id with its
 * field's long name and current content. The numeric fields, a flag and three dates, are returned
 * as unparsed text.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Eve.MeldeDaten.Archivdruck {
	using Exception = System.Exception;
	/// <summary>
	/// Datenbaustein zur Eintragung/Änderung/Abgabe der Angaben zur Ausbildung
	/// </summary>
	public class DatenbausteinDbas : IDatenbaustein {
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="owner">Kapselndes Objekt, vom Typ IDatensatz</param>
		/// <param name="offset">Offset zur Anfangposition im Satz</param>
		public DatenbausteinDbas(IDatensatz owner, int offset) {
			// Both values are stored first, because the Satz check below reads the record through
			// Owner.
			Owner = owner;
			Offset = offset;

			// This check must run before the Satz check, which dereferences Owner.
			if (owner == null) {
				throw new ArgumentNullException("owner");
			}

			// The record length is not compared with Offset + 29 here, so a short record only
			// fails when a field is read.
			if (string.IsNullOrWhiteSpace(Satz)) {
				throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
			}
		}

		/// <summary>
		/// Der zu verarbeitendende Meldesatz.
		/// </summary>
		private string Satz { get { return Owner.Satz; } }

		#region Felder

		/// <summary>
		/// Der Offset im Satz
		/// </summary>
		public int Offset { get; private set; }

		/// <summary>
		/// Erstellung der Feldspezifikation
		/// </summary>
		/// <returns>Dictionary</returns>
		private static Dictionary<string, FeldSpec> GetFieldSpecifications() {
			// The fields are MMARTAS, one character at position 5, and three eight-character date
			// fields at 6..13, 14..21 and 22..29. The block therefore ends at 29, the length named
			// in DBAS910.
			return new Dictionary<string, FeldSpec>
					   {
						   {
							   "KE",
							   new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE",
											"KENNUNG")
						   },
						   {
							   "MMARTAS",
							   new FeldSpec(5, 5, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "MMARTAS",
											"MERKMAL-AUSBILDUNG")
						   },
						   {
							   "ASBEG",
							   new FeldSpec(6, 13, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ASBEG",
											 "BEGINN-AUSBILDUNG")
						   },
						   {
							   "ASVOREND",
							   new FeldSpec(14, 21, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ASVOREND",
											 "VORAUSSICHTLICHES-ENDE-AUSBILDUNG")
						   },
						   {
							   "TATASEND",
							   new FeldSpec(22, 29, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "TATASEND",
											 "DATUM-TATSAECHLICHES-AUSBILDUNGSENDE")
						   },
						
					   };
		}

		#endregion

		#region Fehlerauswertung

		/// <summary>
		/// Erstellung der Fehlerspezifikation
		/// </summary>
		/// <returns>Dictionary</returns>
		private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation() {
			// Every FeldKuerzel here must be a fieldSpec key, because GetFehlerInfo indexes the
			// field table with it.
			return new Dictionary<string, FehlerSpezifikation>
					   {
						   {"DBAS001", new FehlerSpezifikation("DBAS001", "KE", "Zulässig ist „DBAS“.")},
						   {"DBAS910", new FehlerSpezifikation("DBAS910", "KE", "Zulässig ist nur die Datenlänge 29.")},
						   {
							   "DBAS010",
							   new FehlerSpezifikation("DBAS010", "MMARTAS",
													   "Zulässig sind die Ziffern „1“ und „2“.")
						   },
						   {
							   "DBAS020",
							   new FehlerSpezifikation("DBAS020", "ASBEG", "Zulässig sind nur numerische Zeichen.")
						   },
						   {
							   "DBAS030",
							   new FehlerSpezifikation("DBAS030", "ASBEG",
													   "Wenn ein Ausbildungsverhältnis vorliegt(MMARTAS = 1), muss eine logisch richtige Datumsangabe enthalten sein.")
						   },
						   {
							   "DBAS040",
							   new FehlerSpezifikation("DBAS040", "ASVOREND",
													   "Zulässig sind nur numerische Zeichen.")
						   },
						   {
							   "DBAS050",
							   new FehlerSpezifikation("DBAS050", "ASVOREND",
													   "Es muss eine logisch richtige Datumsangabe enthalten sein.")
						   },
						   {
							   "DBAS060",
							   new FehlerSpezifikation("DBAS060", "ASVOREND",
													   "Das Datum darf nicht vor dem 01.01.2010 liegen.")
						   },
						   {
							   "DBAS070",
							   new FehlerSpezifikation("DBAS070", "ASVOREND",
													   "Der Inhalt dieses Feldes muss größer dem Inhalt BEGINN AUSBILDUNG (ASBEG) sein.")
						   },
						   {
							   "DBAS090",
							   new FehlerSpezifikation("DBAS090", "TATASEND",
													   "Zulässig sind nur numerische Zeichen.")
						   },
						   {
							   "DBAS100",
							   new FehlerSpezifikation("DBAS100", "TATASEND",
													   "Es muss eine logisch richtige Datumsangabe enthalten sein.")
						   },
						   {
							   "DBAS110",
							   new FehlerSpezifikation("DBAS110", "TATASEND",
													   "Das Datum darf nicht vor dem 01.01.2010 liegen.")
						   },
					   };
		}

		/// <summary>
		/// Allgemeiner Fehlerinfo-Zugriff
		/// </summary>
		/// <param name="fehlerId">Fehler-ID</param>
		public FehlerInfo GetFehlerInfo(string fehlerId) {
			// An unknown id, a null id, or a failing field read all lead to a null result instead
			// of an exception.
			try {
				FehlerSpezifikation fehlerSpezTmp;
				// For an unknown id TryGetValue leaves the out variable null, and the test below
				// then returns null.
				fehlerSpez.TryGetValue(fehlerId, out fehlerSpezTmp);
				if (fehlerSpezTmp != null) {
					string feldLangName = fieldSpec[fehlerSpezTmp.FeldKuerzel].Langbezeichnung;
					string feldInhalt = GetFieldByKurzBezeichnung(fehlerSpezTmp.FeldKuerzel);
					return new FehlerInfo(
						"DBAS",
						feldLangName,
						fehlerSpezTmp.Beschreibung,
						fehlerId,
						feldInhalt);
				}
			}
			catch {}

			return null;
		}

		#endregion

		#region Feldzugriff

		/// <summary>
		/// Ein durch Anfangs- und Endposition gekennzeichnetes Feld zurückgeben.
		/// </summary>
		/// <param name="startPos">Der Anfand</param>
		/// <param name="endPos">Das Ende; inklusive -1 == startPos</param>
		private string getField(int startPos, int endPos) {
			// For example, with Offset 40, ASBEG 6..13 becomes sp 46 and ep 53, and the Substring
			// below takes 8 characters starting at index 45.
			var sp = startPos + Offset;
			var ep = endPos + Offset;

			if (sp < 0) {
				throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
			}

			if (sp > ep) {
				throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
			}

			// An ep equal to Satz.Length is accepted, because an inclusive 1-based end maps to the
			// last index.
			if (ep > Satz.Length) {
				throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
			}

			// Trimming turns a date field filled with blanks into an empty string, so callers see
			// "" rather than spaces.
			return Satz.Substring(sp - 1, ep - sp + 1).Trim();
		}

		/// <summary>
		/// Zugriff auf ein bestimmtes Feld
		/// </summary>
		/// <param name="kurzBezeichnung">Die Kurzbezeichnung des Feldes (z.B. 'KE')</param>
		/// <returns>Der Inhalt des Feldes</returns>
		private string GetFieldByKurzBezeichnung(string kurzBezeichnung) {
			// An unknown key throws KeyNotFoundException, and the properties wrap it in
			// EveException.
			FeldSpec spec = fieldSpec[kurzBezeichnung];
			return getField(spec.StartPos, spec.EndPos);
		}

		#endregion

		#region Zugriff auf einzelne Felder

		/// <summary>
		/// Kennung - KE
		/// </summary>
		public string Kennung {
			get {
				try {
					// A failure is logged with the property's name and rethrown as EveException,
					// with the cause kept as the inner exception.
					return GetFieldByKurzBezeichnung("KE");
				}
				catch (Exception e) {
					var msg = "Fehler beim Zugriff auf 'Kennung'";
					log.Error("[DatenbausteinDbas.Kennung] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		/// <summary>
		/// Merkmal - MMARTAS
		/// </summary>
		public string Merkmal {
			get {
				try {
					// This returns the single flag character as text; it is not checked against 1
					// or 2 here.
					return GetFieldByKurzBezeichnung("MMARTAS");
				}
				catch (Exception e) {
					var msg = "Fehler beim Zugriff auf 'Merkmal'";
					log.Error("[DatenbausteinDbas.Merkmal] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		/// <summary>
		/// Beginn - ASBEG
		/// </summary>
		public string Beginn {
			get {
				try {
					// This returns the eight date characters as text; they are neither parsed nor
					// validated.
					return GetFieldByKurzBezeichnung("ASBEG");
				}
				catch (Exception e) {
					var msg = "Fehler beim Zugriff auf 'Beginn'";
					log.Error("[DatenbausteinDbas.Beginn] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		/// <summary>
		/// EndeLautAsbildungsVertrag - ASVOREND
		/// </summary>
		public string EndeLautAsbildungsVertrag {
			get {
				try {
					// This follows the same pattern as Beginn and returns the raw, trimmed date
					// text.
					return GetFieldByKurzBezeichnung("ASVOREND");
				}
				catch (Exception e) {
					var msg = "Fehler beim Zugriff auf 'EndeLautAsbildungsVertrag'";
					log.Error("[DatenbausteinDbas.EndeLautAsbildungsVertrag] " + msg, e);
					throw new EveException(msg, e);
				}
			}
		}

		/// <summary>
		/// TatsaechlichesEnde - TATASEND
		/// </summary>
		public string TatsaechlichesEnde {
			get {
				try {
					// This follows the same pattern and returns the raw date text, which is empty
					// if the field holds only blanks.
					return GetFieldByKurzBezeichnung("TATASEND");
				}
				catch (Exception e) {
					var msg = "Fehler beim Zugriff auf 'TatsaechlichesEnde'";
					log.Error("[DatenbausteinDbas.TatsaechlichesEnde] " + msg, e);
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
		/// DatenbausteinDbas logger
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
