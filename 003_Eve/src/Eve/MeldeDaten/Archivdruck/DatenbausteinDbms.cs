/*
 * Reads the fields of a fixed-width DBMS block from its parent record's text and describes the
 * error codes reported against them. A single static field table, independent of record version,
 * serves every instance, and the constructor only checks its inputs. Field getters and
 * GetFehlerInfo both go through GetFieldByKurzBezeichnung and GetField, which shift the 1-based
 * positions by Offset and cut a trimmed substring from Owner.Satz. CreateInfo gives a registry
 * object the block length derived from the same table.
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
    /// Die Klasse beschreibt den Datenbaustein DBMS normiert
    /// gemäß der Spezifikationen des PSVData 2.5 (GKV-KommModul Modul "PSVData") 
    /// vom 2016-03-22
    /// </summary>
    public class DatenbausteinDbms : IDatenbaustein
    {
        #region Logging-Funktionalität und lokale statische Felder

        // Statische Felder
        private static readonly ILog Log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static fields initialize in declaration order, but neither table builder reads another
        /// static field, so their order does not matter. Both tables are built once and shared by
        /// all instances.
        /// </summary>
        private static readonly Dictionary<string,FeldSpec> FieldSpec = GetFieldSpecifications();
        private static readonly Dictionary<string, FehlerSpezifikation> FehlerSpez = GetFehlerSpezifikation();

        #endregion

        #region Konstruktoren

        public DatenbausteinDbms(IDatensatz owner, int offset)
        {
            // Aufrufparameter übernehmen
            Owner = owner;
            Offset = offset;

            // Aufrufparameter prüfen
            if (owner == null) throw new ArgumentNullException("owner");
            // Owner is null-checked before Satz is touched, since Satz dereferences Owner. Blank
            // text is rejected so that field reads always have something to cut.
            if (string.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
        }

        #endregion

        #region Interne Hilfsfunktionen zur Physischen Repräsentierung und Lesen der Bausteine

        /// <summary>
        /// Satzinhalt des ElternString
        /// </summary>
        private string Satz
        {
            get { return Owner.Satz; }
        }

        // Offset zu dem im Elternsatz stehenden Baustein.
        public int Offset { get; private set; }

        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Positions are 1-based and inclusive within the block: KE 1..4, KENNZST 5, KENNZSOZA
            // 6, ZRBG 7..14 and ZREN 15..22. That makes the block 22 characters long.
            return new Dictionary<string, FeldSpec>()
            {
                { "KE",              new FeldSpec(1,  4,  FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,  "KE",                 "KENNUNG")                },
                { "KENNZST",         new FeldSpec(5,  5,  FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe,  "KENNZST",            "KENNZ-STORNO")           },
                { "KENNZSOZA",       new FeldSpec(6,  6,  FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,  "KENNZSOZA",          "KENNZ-SOZIALAUSGLEICH")  },
                { "ZRBG",            new FeldSpec(7,  14, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,  "ZRBG",               "ZEITRAUM-BEGINN")        },
                { "ZREN",            new FeldSpec(15, 22, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe,  "ZREN",               "ZEITRAUM-ENDE")          }
            };
        }

        private static int DatenbausteinLaenge
        {
            // Returns the largest EndPos, 22, recomputed on each access. It matches the length
            // named in DBMS910.
            get { return FieldSpec.Select(x => x.Value.EndPos).Max(); }
        }

        public static DatenbausteinInfo<T> CreateInfo<T>(Func<T, bool> istVorhanden) where T : IDatensatz
        {
            // The record argument is ignored because the layout does not depend on the version, so
            // every record gets a length of 22.
            return new DatenbausteinInfo<T>(istVorhanden, rec => DatenbausteinLaenge)
            {
                Kennzeichen = "DBMS",
                Datentyp = typeof(DatenbausteinDbms)
            };
        }

        #endregion

        #region Fehlerspezifikation

        // Fehlerspezifikation des Datenbausteins
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            // Each entry links an error code to the short name of its field and the message. Every
            // FeldKuerzel used here is a key of FieldSpec, so the long-name lookup in
            // GetFehlerInfo succeeds for all listed codes.
            return new Dictionary<string, FehlerSpezifikation>
            {
                {"DBMS001", new FehlerSpezifikation("DBMS001", "KE", @"Zulässig ist „DBMS“.")},
                {"DBMS910", new FehlerSpezifikation("DBMS910", "KE", @"Zulässig ist nur die Datenlänge 22.")},
                {"DBMS010", new FehlerSpezifikation("DBMS010", "KENNZST", @"Zulässig ist „N“ oder „J“.")},
                {
                    "DBMS020",
                    new FehlerSpezifikation("DBMS020", "KENNZSOZA", @"Zulässig sind nur numerische Zeichen.")
                },
                {
                    "DBMS021",
                    new FehlerSpezifikation("DBMS021", "KENNZSOZA", @"Zulässig sind nur die Werte 1, 2 oder 3.")
                },
                {"DBMS030", new FehlerSpezifikation("DBMS030", "ZRBG", @"Zulässig sind nur numerische Zeichen.")},
                {
                    "DBMS031",
                    new FehlerSpezifikation("DBMS031", "ZRBG", @"Zulässig sind logisch richtige Datumsangaben.")
                },
                {
                    "DBMS032",
                    new FehlerSpezifikation("DBMS032", "ZRBG", @"„ZRBG“ darf nicht vor dem 01.01.2012 liegen.")
                },
                {"DBMS040", new FehlerSpezifikation("DBMS040", "ZREN", @"Zulässig sind nur numerische Zeichen.")},
                {
                    "DBMS041",
                    new FehlerSpezifikation("DBMS041", "ZREN",
                        @"Ist Feld nicht auf Grundstellung, muss ein logisch richtiges Datum vorhanden sein.")
                },
                {
                    "DBMS042",
                    new FehlerSpezifikation("DBMS042", "ZREN", @"Bei MG 10 (im DSKK) ist nur Grundstellung zulässig.")
                },
                {
                    "DBMS043",
                    new FehlerSpezifikation("DBMS043", "ZREN", @"Bei MG 30 oder 40 (im DSKK) ist Grundstellung nicht zulässig.")
                },
                {
                    "DBMS044",
                    new FehlerSpezifikation("DBMS044", "ZREN",
                        @"Bei MG 30 oder 40 (im DSKK) muss ZREN >= sein als ZRGB.")
                }
            };
        }


        /// <summary>
        /// Liefert Informationen über den Fehler
        /// </summary>
        /// <param name="fehlerId">Fehlerkennung</param>
        /// <returns>Objekt mit Informationen über den Fehler</returns>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            // Informationen zurückgeben
            try
            {
                FehlerSpezifikation spez;
                // An unknown code leaves spez null, and the method returns null. A null code
                // throws inside TryGetValue, and the catch also yields null.
                FehlerSpez.TryGetValue(fehlerId, out spez);
                if (spez != null)
                {
                    string feldLangbezeichnung = FieldSpec[spez.FeldKuerzel].Langbezeichnung;
                    // Reads the field's current value for the report. If the block lies beyond the
                    // end of the record text, GetField throws and the result is null.
                    string wert = GetFieldByKurzBezeichnung(spez.FeldKuerzel);

                    return new FehlerInfo("DBMS", feldLangbezeichnung, spez.Beschreibung, fehlerId, wert);
                }
            }
            catch
            {
                // ignore
            }
            // Null covers every failure: an unknown code or a failed field read.
            return null;
        }

        #endregion

        #region Interne Hilfsfunktionen

        /// <summary>
        /// Liefert den Inhalt aus Felder unter berücksichtigung Ihrer Position
        /// </summary>
        /// <param name="startPos">Feldanfang</param>
        /// <param name="endPos">Feldende</param>
        /// <returns>Der Feldinhalt</returns>
        private string GetField(int startPos, int endPos)
        {
            // Feldanfang errechnen
            int feldAnf = startPos + Offset;
            // Example: KENNZSOZA at 6..6 with Offset 0 gives Substring(5, 1), the sixth character;
            // with Offset 30 it becomes Substring(35, 1).
            int feldEnde = endPos + Offset;

            // Prüfungen
            if (feldAnf < 0) throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");

            if (feldAnf > feldEnde)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");

            // A field ending past the record text raises EveException rather than the exception
            // Substring would throw.
            if (feldEnde > Satz.Length)
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            // Trimming turns an all-blank field into an empty string.
            return Satz.Substring(feldAnf - 1, feldEnde - feldAnf + 1).Trim();
        }

        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // Throws KeyNotFoundException for a short name not in FieldSpec, which the getters
            // wrap in EveException.
            var field = FieldSpec[kurzBezeichnung];
            return GetField(field.StartPos, field.EndPos);
        }
        #endregion

        #region Feldzugriffe

        /// <summary>
        /// Liefert den Inhalt des Feldes 'Kennung'
        /// </summary>
        /// <returns>Inhalt des Feldes 'Kennung'</returns>
        public string Kennung
        {
            get
            {
                // All getters share one pattern: log with the property name, then rethrow as
                // EveException with the original exception as the inner exception.
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex)
                {
                    Log.Error("[DatenbausteinDbms.Kennung] Fehler beim Zugriff auf 'Kennung'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'Kennung'", ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'KennzStorno'
        /// </summary>
        /// <returns>Inhalt des Feldes 'KennzStorno'</returns>
        public string KennzStorno
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KENNZST");
                }
                catch (Exception ex)
                {
                    Log.Error("[DatenbausteinDbms.KennzStorno] Fehler beim Zugriff auf 'KennzStorno'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzStorno'", ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'KennzSoza'
        /// </summary>
        /// <returns>Inhalt des Feldes 'KennzSoza'</returns>
        public string KennzSoza
        {
            get
            {
                try
                {
                    // Returns the single character at position 6 as trimmed text, so a blank
                    // yields an empty string. The 1/2/3 range from DBMS021 is not checked by this
                    // getter.
                    return GetFieldByKurzBezeichnung("KENNZSOZA");
                }
                catch (Exception ex)
                {
                    Log.Error("[DatenbausteinDbms.KennzSoza] Fehler beim Zugriff auf 'KennzSoza'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzSoza'", ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'ZeitraumBeginn'
        /// </summary>
        /// <returns>Inhalt des Feldes 'ZeitraumBeginn'</returns>
        public string ZeitraumBeginn
        {
            get
            {
                try
                {
                    // Returns the eight characters at positions 7..14 as text, with no date
                    // parsing.
                    return GetFieldByKurzBezeichnung("ZRBG");
                }
                catch (Exception ex)
                {
                    Log.Error("[DatenbausteinDbms.ZeitraumBeginn] Fehler beim Zugriff auf 'ZeitraumBeginn'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'ZeitraumBeginn'", ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'ZeitraumEnde'
        /// </summary>
        /// <returns>Inhalt des Feldes 'ZeitraumEnde'</returns>
        public string ZeitraumEnde
        {
            get
            {
                try
                {
                    // ZREN ends at 22, the block's last position, so this getter needs the record
                    // text to reach at least Offset + 22.
                    return GetFieldByKurzBezeichnung("ZREN");
                }
                catch (Exception ex)
                {
                    Log.Error("[DatenbausteinDbms.ZeitraumEnde] Fehler beim Zugriff auf 'ZeitraumEnde'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'ZeitraumEnde'", ex);
                }
            }
        }


        #endregion

        #region Implementation of IDatenbaustein

        /// <summary>
        /// Der zu dieser Strukturierungsinstanz gehörige Graph-Knoten
        /// </summary>
        public IDatensatz Owner { get; private set; }

        #endregion
    }
}
