using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;


namespace Eve.MeldeDaten.Archivdruck
{
	using Exception = System.Exception;
	///<summary>
	///<para>Struktur des Datensatzes DSAE IM Satzstandard Arbeitsunfall (DUA)</para>
	///</summary>
	public class DatensatzDsae : IDatensatz
	{
		#region members

		/// <summary>
		/// eigener Logger
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName,
			MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// hier werden alle bekannten Verfahren eingetragen
		/// </summary>
		private static VerfahrensKuerzel[] BekannteVerfahren = new VerfahrensKuerzel[]
		{
			VerfahrensKuerzel.DUA,
		};

		/// <summary>
		/// je Klasse nur einmal
		/// </summary>
		private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

		private int[] dbfePositions_;

		private IEnumerable<DatenbausteinDbfe> _DatenbausteineDbfe;

		private DatenbausteinDbaz datenbausteinDbaz_;

		private DatenbausteinDbez datenbausteinDbez_;


		#endregion Felder

		#region Public Constructor
		/// <summary>
		/// der ctor prüft die Parameter
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="satz"></param>
		/// <param name="ursprung">Verfahrenskürzel des ursprünglichen Verfahren</param>
		public DatensatzDsae(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
		{
			Owner = owner;
			if (String.IsNullOrWhiteSpace(satz))
			{
				string message = "übergebener Datensatz null oder ohne Inhalt";
				log.Error("[DatensatzDsae] " + message);
				throw new ArgumentException(message, "satz");
			}
			else if (Array.Find(BekannteVerfahren, x => x == ursprung) == 0)
			{
				string message = "das anhand des Verfahrenskürzel angegebene Verfahren wird nicht unterstützt";
				log.Error("[DatensatzDsae] " + message);
				throw new ArgumentException(message, "ursprung");
			}
			else
			{
				Satz = satz;
				Ursprung = ursprung;
			}
		}

		#endregion Ctor

		#region IDatensatz Members

		#region Properties

		/// <summary>
		/// muess const? sein, da sich der Datensatz waehrend der Analyse nicht aendern darf
		/// </summary>
		public string Satz { get; private set; }

		/// <summary>
		/// Verfahrenskürzel speichert in welchem Verfahren der Datensatz in das feste Format überführt wurde.
		/// </summary>
		public VerfahrensKuerzel Ursprung { get; private set; }
		#endregion Properties

		#region Statische Methoden
		/// <summary>
		/// alle wichtigen Felder dieses Bausteins aufbauen
		/// </summary>
		/// <returns></returns>
		private static Dictionary<string, FeldSpec> GetFieldSpecifications()
		{
			Dictionary<string, FeldSpec> mydictionary = new Dictionary<string, FeldSpec>();
			mydictionary.Add("KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG"));
			mydictionary.Add("VF", new FeldSpec(5, 9, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VF", "VERFAHREN"));
			mydictionary.Add("BBNRAB", new FeldSpec(10, 24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAB", "BBNRABSENDER"));
			mydictionary.Add("BBNREP", new FeldSpec(25, 39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNREP", "BBNREMPFAENGER"));
			mydictionary.Add("VERNR", new FeldSpec(40, 41, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VERNR", "VERSIONS-NR"));
			mydictionary.Add("ED", new FeldSpec(42, 61, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ED", "DATUMERSTELLUNG"));
			mydictionary.Add("FEKZ", new FeldSpec(62, 62, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEKZ", "FEHLER-KENNZ"));
			mydictionary.Add("FEAN", new FeldSpec(63, 63, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEAN", "FEHLERANZAHL"));
			mydictionary.Add("VSNR", new FeldSpec(64, 75, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VSNR", "VSNR"));
			mydictionary.Add("VSTR", new FeldSpec(76, 77, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VSTR", "VSTR"));
			mydictionary.Add("BBNRVU", new FeldSpec(78, 92, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRVU", "BBNR-VU"));
			mydictionary.Add("AZ-VU", new FeldSpec(93, 112, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AZ-VU", "AKTENZEICHENVERURSACHER"));
			mydictionary.Add("RES", new FeldSpec(113, 170, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES", "RESERVE"));
			mydictionary.Add("MMAZ", new FeldSpec(171, 171, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMAZ", "MM-ANRECHNUNGSZEITEN"));
			mydictionary.Add("MMEZ", new FeldSpec(172, 172, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MMEZ", "MM-ENTGELTERSATZLEISTUNGSZEITEN"));
			mydictionary.Add("RES2", new FeldSpec(173, 180, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES2", "RESERVE2"));
			mydictionary.Add("KENNZUE", new FeldSpec(181, 181, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZUE", "KENNZUEBERGANG"));
			mydictionary.Add("RES3", new FeldSpec(182, 186, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES3", "RESERVE"));
			mydictionary.Add("VERNRKP", new FeldSpec(187, 188, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VERNRKP", "VERSIONS-NRKP"));
			mydictionary.Add("RES4", new FeldSpec(189, 190, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES4", "RESERVE"));
			return mydictionary;
		}

		/// <summary>
		/// Die Länge, die dieser Datensatzteil IMMER hat
		/// </summary>
		private static int BaseLength
		{
			get
			{
				return 190;
			}
		}

		#endregion statische Methoden

		#region private Funktionen

		private string getField(int startPos, int endPos)
		{
			///zuerst die Parameterprüfungen
			if (startPos < 0)
			{
				throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
			}
			else if (startPos > endPos)
			{
				throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
			}
			else if (endPos > Satz.Length)
			{
				throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
			}
			else
			{
				string raw = Satz.Substring(startPos - 1, endPos - startPos + 1);
				return raw.Trim();
			}
		}

		/// <summary>
		/// Feldwert anhand der Kurzbezeichnung auslesen
		/// </summary>
		/// <param name="kurzBezeichnung"></param>
		/// <returns></returns>
		private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
		{
			FeldSpec spec = fieldSpec[kurzBezeichnung];
			return this.getField(spec.StartPos, spec.EndPos);
		}

		/// <summary>
		/// here are the positions of the dbfe
		/// </summary>
		private int[] DbfePositions
		{
			get
			{
				if (dbfePositions_ == null)
				{
					/// zuerst die Anfangspositionen der Fehler-Datenbausteine
					List<int> fehlerpos = new List<int>();
					var dbfpos = Satz.IndexOf("DBFE", BaseLength);
					while ((dbfpos >= BaseLength))
					{
						fehlerpos.Add(dbfpos);
						dbfpos += 10;
						dbfpos = Satz.IndexOf("DBFE", dbfpos);
					}
					dbfePositions_ = fehlerpos.ToArray();
				}
				return dbfePositions_;
			}
		}
		#endregion private Funktionen

		#region Public Funktionen

		/// <summary>
		/// wieviele Fehler-Datenbausteine  gibt es in diesem Datensatz
		/// </summary>
		public int AnzahlDatenbausteineDbfe
		{
			get
			{
				return DbfePositions.Length;
			}
		}

		/// <summary>
		/// eine Liste aller Fehler-Datenbausteine
		/// </summary>
		public IEnumerable<DatenbausteinDbfe> DatenbausteineDbfe
		{
			get
			{
				if (_DatenbausteineDbfe == null)
				{
					_DatenbausteineDbfe = Enumerable.Range(0, this.AnzahlDatenbausteineDbfe).Select(x => new DatenbausteinDbfe(this, DbfePositions[x])).ToList();
				}
				return _DatenbausteineDbfe;
			}
		}

		/// <summary>
		/// Die Inhalte des ggfs vorhandenen Datenbaustein DBAZ
		/// </summary>
		public DatenbausteinDbaz DatenbausteinDbaz
		{
			get
			{
				///ggfs erstmal aufbauen
				if (IstDatenbausteinDbazVorhanden && (datenbausteinDbaz_ == null))
				{
					var dbazPos = Satz.IndexOf("DBAZ", BaseLength);
					if (dbazPos >= BaseLength)
					{
						datenbausteinDbaz_ = new DatenbausteinDbaz(this, dbazPos);
					}
				}
				return datenbausteinDbaz_;
			}
		}

		/// <summary>
		/// Die Inhalte des ggfs vorhandenen Datenbaustein DBEZ
		/// </summary>
		public DatenbausteinDbez DatenbausteinDbez
		{
			get
			{
				///ggfs erstmal aufbauen
				if (IstDatenbausteinDbezVorhanden && (datenbausteinDbez_ == null))
				{
					var dbezPos = Satz.IndexOf("DBEZ", BaseLength);
					if (dbezPos >= BaseLength)
					{
						datenbausteinDbez_ = new DatenbausteinDbez(this, dbezPos);
					}
				}
				return datenbausteinDbez_;
			}
		}

		/// <summary>
		/// Kennung
		/// </summary>
		public string Kennung
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("KE");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'Kennung'";
					log.Error("[DatensatzDsae.Kennung] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Verfahren
		/// </summary>
		public string Verfahren
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("VF");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'Verfahren'";
					log.Error("[DatensatzDsae.Verfahren] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// BetriebsNrAbsender
		/// </summary>
		public string BetriebsNrAbsender
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNRAB");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'BetriebsNrAbsender'";
					log.Error("[DatensatzDsae.BetriebsNrAbsender] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// BetriebsNrEmpfaenger
		/// </summary>
		public string BetriebsNrEmpfaenger
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNREP");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'BetriebsNrEmpfaenger'";
					log.Error("[DatensatzDsae.BetriebsNrEmpfaenger] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Versionsnummer
		/// </summary>
		public string Versionsnummer
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("VERNR");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'Versionsnummer'";
					log.Error("[DatensatzDsae.Versionsnummer] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Versionsnummer
		/// </summary>
		public int Version
		{
			get
			{
				return Convert.ToInt32(Versionsnummer, 10);
			}
		}

		/// <summary>
		/// DatumErstellung
		/// </summary>
		public string DatumErstellung
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("ED");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'DatumErstellung'";
					log.Error("[DatensatzDsae.DatumErstellung] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// FehlerKennzeichen an sich ist hier nicht so interessant, aber das Feld steht immer an dieser Stelle
		/// </summary>
		public string FehlerKennzeichen
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("FEKZ");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'FehlerKennzeichen'";
					log.Error("[DatensatzDsae.FehlerKennzeichen] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// die Anzahl der Fehler-Datenbausteine
		/// </summary>
		public int FehlerAnzahl
		{
			get
			{
				try
				{
					return int.Parse(GetFieldByKurzBezeichnung("FEAN"));
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'FehlerAnzahl'";
					log.Error("[DatensatzDsae.FehlerAnzahl] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Versicherungsnummer
		/// </summary>
		public string Versicherungsnummer
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("VSNR");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'Versicherungsnummer'";
					log.Error("[DatensatzDsae.Versicherungsnummer] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Versicherungstraeger
		/// </summary>
		public string Versicherungstraeger
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("VSTR");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'Versicherungstraeger'";
					log.Error("[DatensatzDsae.Versicherungstraeger] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// BetriebsNrVerursacher
		/// </summary>
		public string BetriebsNrVerursacher
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("BBNRVU");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'BetriebsNrVerursacher'";
					log.Error("[DatensatzDsae.BetriebsNrVerursacher] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// AktenzeichenVerursacher
		/// </summary>
		public string AktenzeichenVerursacher
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("AZ-VU");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'AktenzeichenVerursacher'";
					log.Error("[DatensatzDsae.AktenzeichenVerursacher] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Reserve
		/// </summary>
		public string Reserve
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("RES");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'Reserve'";
					log.Error("[DatensatzDsae.Reserve] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Antwort: "War der Beschaeftigte in Anrechnungszeiten im Sinne des § 58 Absatz 1 SGB XI (insbesondere Kurzarbeitsgeld nach dem Sozialgesetzbuch (SGB) III - ab 1.1.1997 - oder dem Arbeitsf\xF6rderungsgesetz - AFG - bis 31.12.1996 -, Pflichtbeitr\xE4ge nach dem BAf\xF6G)?" ist true?
		/// </summary>
		public bool IstDatenbausteinDbazVorhanden
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("MMAZ").ToUpper() == "J";
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'IstDatenbausteinDbazVorhanden'";
					log.Error("[DatensatzDsae.IstDatenbausteinDbazVorhanden] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Antwort: "Hat der Versicherte in der Zeit vom 01.01.1987 bis 31.01.1997 Arbeitnehmerbeitr\xE4ge zur Bundesanstalt f\xFCr Arbeit entrichtet, Krankengeld, Pflegeleistungen, \xDCbergangsgeld, Versorgungskrankengeld, Kurzarbeitsgeld oder Entgeltersatzleistungen nach SGB II erhalten (bei Bezug einer/s der genannten Leistungsarten ist das Feld MM-ENTGELTERSATZLEISTUNGSZEITEN mit J zu belegen)?" ist true?
		/// </summary>
		public bool IstDatenbausteinDbezVorhanden
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("MMEZ").ToUpper() == "J";
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'IstDatenbausteinDbezVorhanden'";
					log.Error("[DatensatzDsae.IstDatenbausteinDbezVorhanden] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Reserve2
		/// </summary>
		public string Reserve2
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("RES2");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'Reserve2'";
					log.Error("[DatensatzDsae.Reserve2] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// KennzeichenArbeitsagentur
		/// </summary>
		public string KennzeichenArbeitsagentur
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("KENNZUE");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'KennzeichenArbeitsagentur'";
					log.Error("[DatensatzDsae.KennzeichenArbeitsagentur] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Reserve3
		/// </summary>
		public string Reserve3
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("RES3");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'Reserve3'";
					log.Error("[DatensatzDsae.Reserve3] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// VersionsNrKernpruefung
		/// </summary>
		public string VersionsNrKernpruefung
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("VERNRKP");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'VersionsNrKernpruefung'";
					log.Error("[DatensatzDsae.VersionsNrKernpruefung] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		/// <summary>
		/// Reserve4
		/// </summary>
		public string Reserve4
		{
			get
			{
				try
				{
					return GetFieldByKurzBezeichnung("RES4");
				}
				catch (Exception x)
				{
					string message = "Fehler beim Zugriff auf 'Reserve4'";
					log.Error("[DatensatzDsae.Reserve4] " + message, x);
					throw new EveException(message, x);
				}
			}
		}

		#endregion Properties

		#region IDatensatz Members


		public MeldeDatensatzDatei Owner
		{
			get;
			private set;
		}

		/// <summary>
		/// die Klasse Fehler-Datenbaustein hat masichtrlich noch keine Methoden zum Komfortzugriff auf Inhalte, über die lese ich ganz normal den  Datensatz aus.
		/// </summary>
		public IEnumerable<DatenbausteinDbfe> Fehler
		{
			get { return DatenbausteineDbfe; }
		}

		/// <summary>
		/// enthält alle Datenbausteine in Feldern (IDatenbaustein[])  des Datensatzes
		/// </summary>
		public IEnumerable<IDatenbaustein> Datenbausteine
		{
			get
			{
				if (IstDatenbausteinDbazVorhanden)
					yield return DatenbausteinDbaz;
				if (IstDatenbausteinDbezVorhanden)
					yield return DatenbausteinDbez;
				foreach (var x in DatenbausteineDbfe) yield return x;
			}
		}

		/// <summary>
		/// enthält true, wenn im Feld Fehlerkennzeichen eine 1 steht
		/// </summary>
		public bool HasErrors
		{
			get { return FehlerKennzeichen == "1"; }
		}

		#endregion IDatensatz Members
		#endregion Properties
	}

}
