/*
 * Reads the KE, FMNA, VONA, VOSA, NAZU, TITEL and RES fields of a fixed-width DBNA block from its
 * parent record's text and describes the error codes reported against them. One static field table
 * and one static error table serve every instance, and the constructor only checks its arguments.
 * Each property getter goes through GetFieldByKurzBezeichnung and getField, which shift the
 * 1-based table positions by Offset and cut a trimmed substring from Owner.Satz. GetFehlerInfo
 * combines an error entry with that field's long name and current value. CreateInfo reports the
 * block length derived from the table.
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
    /// Die Klasse beschreibt den Datenbaustein DBNA normiert
    /// gemäß der Spezifikationen DEÜV 2.6
    /// https://www.itsg.de/Assoziierte%20Themen/Rundschreiben/Rundschreiben.aspx
    /// </summary>
    public class DatenbausteinDbna : IDatenbaustein
    {
        #region Logging-Funktionalität und lokale statische Felder

        // Statische Felder
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Built once when the type initializes and shared by all instances. Neither table builder
        /// reads another static field, so the declaration order does not matter.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// Error table keyed by code. Every FeldKuerzel in it (KE, FMNA, VONA, VOSA, NAZU, TITEL,
        /// RES) is a key of fieldSpec, which the long-name lookup in GetFehlerInfo needs.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="owner">Elternknoten, der diesen Datenbaustein enthält</param>
        /// <param name="offset">Offset, anhand dessen die relativen Positionen des 
        /// Datenbausteins anzupassen sind</param>
        public DatenbausteinDbna(IDatensatz owner, int offset)
        {
            // Aufrufparameter übernehmen
            Owner = owner;
            Offset = offset;

            // Aufrufparameter prüfen
            if (owner == null) throw new ArgumentNullException("owner");
            // The null check on owner has to come before this line because Satz dereferences
            // Owner. Blank record text is rejected here.
            if (string.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");

        }

        #endregion

        #region Interne Hilfsfunktionen zur Physischen Repräsentierung und Lesen der Bausteine

        /// <summary>
        /// Satzinhalt des ElternString
        /// </summary>
        private string Satz { get { return Owner.Satz; } }

        // Offset zu dem im Elternsatz stehenden Baustein.
        public int Offset { get; private set; }

        /// <summary>
        /// This class reads only StartPos, EndPos and Langbezeichnung from these entries. The type
        /// and obligation markings, such as PflichtangabeSoweitBekannt on VOSA, NAZU and TITEL, are
        /// not evaluated here.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Positions are 1-based and inclusive: KE 1..4 (4), FMNA 5..34 (30), VONA 35..64 (30),
            // VOSA 65..84 (20), NAZU 85..104 (20), TITEL 105..124 (20) and RES 125 (1). The ranges
            // adjoin without gaps, so the block is 125 characters long.
            return new Dictionary<string, FeldSpec>
            {
                {"KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG")},
                {
                    "FMNA",
                    new FeldSpec(5, 34, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "FMNA", "FAMILIENNAME")
                },
                {"VONA", new FeldSpec(35, 64, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VONA", "VORNAME")},
                {
                    "VOSA",
                    new FeldSpec(65, 84, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "VOSA",
                        "VORSATZ-WORT")
                },
                {
                    "NAZU",
                    new FeldSpec(85, 104, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "NAZU",
                        "NAMENSZUSATZ")
                },
                {
                    "TITEL",
                    new FeldSpec(105, 124, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "TITEL",
                        "TITEL")
                },
                {"RES", new FeldSpec(125, 125, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES", "RESERVE")}
            };
        }

        // Länge des gesamten Bausteins in Byte
        private static int DatenbausteinLaenge
        { 
            // Returns the largest EndPos, 125, recomputed on each access. It matches the length
            // named in DBNA910.
            get { return fieldSpec.Select(x => x.Value.EndPos).Max(); }
        }

        public static DatenbausteinInfo<T> CreateInfo<T>(Func<T, bool> istVorhanden) where T : IDatensatz
        {
            // The record argument is ignored, so every record reports a block length of 125.
            return new DatenbausteinInfo<T>(istVorhanden, rec => DatenbausteinLaenge)
            {
                Kennzeichen = "DBNA",
                Datentyp = typeof(DatenbausteinDbna)
            };
        }

        #endregion

        #region Fehlerspezifikation

        // Fehlerspezifikation des Datenbausteins
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            // Lookups are by code, so the listing order (DBNA035 appears after DBNA038) has no
            // effect. Several codes share one field: eleven point at FMNA, nine at VONA and seven
            // at TITEL.
            return new Dictionary<string, FehlerSpezifikation>
            {
                {"DBNA001", new FehlerSpezifikation("DBNA001", "KE", @"Zulässig ist „DBNA“.")},
                {"DBNA910", new FehlerSpezifikation("DBNA910", "KE", @"Zulässig ist nur die Datenlänge 125.")},
                {
                    "DBNA005",
                    new FehlerSpezifikation("DBNA005", "FMNA", @"Der Familienname muss immer vorhanden sein.")
                },
                {
                    "DBNA007",
                    new FehlerSpezifikation("DBNA007", "FMNA",
                        @"Der Familienname muss beim DSVV aus mindestens zwei Buchstaben bestehen.")
                },
                {
                    "DBNA010",
                    new FehlerSpezifikation("DBNA010", "FMNA",
                        @"Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.")
                },
                {
                    "DBNA011",
                    new FehlerSpezifikation("DBNA011", "FMNA",
                        @"Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn des Familiennamens sind unzulässig.")
                },
                {
                    "DBNA012",
                    new FehlerSpezifikation("DBNA012", "FMNA", @"Vor und nach Bindestrichen sind keine Leerzeichen erlaubt.")
                },
                {
                    "DBNA014",
                    new FehlerSpezifikation("DBNA014", "FMNA",
                        @"Zulässig sind Buchstaben, Leerzeichen, Bindestriche, Apostrophe, Ziffern oder ein Punkt.")
                },
                {
                    "DBNA015",
                    new FehlerSpezifikation("DBNA015", "FMNA",
                        @"Der Familienname enthält mehr als 2 Ziffern oder 2 Ziffern, die nicht unmittelbar hintereinander stehen.")
                },
                {
                    "DBNA016",
                    new FehlerSpezifikation("DBNA016", "FMNA",
                        @"Ein Punkt ist (1.) nur nach einer Ziffer am Ende des Familiennamens oder (2.) in der Zeichenfolge “St.“ zugelassen.")
                },
                {
                    "DBNA018",
                    new FehlerSpezifikation("DBNA018", "FMNA",
                        @"Im Familiennamen muss vor einer Ziffer oder Ziffernfolge ein Leerzeichen stehen.")
                },
                {
                    "DBNA020",
                    new FehlerSpezifikation("DBNA020", "FMNA", @"Auf der ersten Stelle des Familiennamens ist nur ein Buchstabe ungleich „ß“ zugelassen.")
                },
                {
                    "DBNA022",
                    new FehlerSpezifikation("DBNA022", "FMNA",
                        @"Auf der letzten Stelle des Familiennamens ist nur ein Buchstabe, eine Ziffer oder ein Punkt zugelassen.")
                },
                {
                    "DBNA028",
                    new FehlerSpezifikation("DBNA028", "VONA", @"Der Vorname muss immer vorhanden sein.")
                },
                {
                    "DBNA029",
                    new FehlerSpezifikation("DBNA029", "VONA",
                        @"Der Vorname muss beim DSVV aus mindestens zwei Buchstaben bestehen.")
                },
                {
                    "DBNA030",
                    new FehlerSpezifikation("DBNA030", "VONA",
                        @"Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.")
                },
                {
                    "DBNA031",
                    new FehlerSpezifikation("DBNA031", "VONA",
                        @"Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn des Vornamens sind unzulässig.")
                },
                {
                    "DBNA032",
                    new FehlerSpezifikation("DBNA032", "VONA", @"Vor und nach Bindestrichen sind keine Leerzeichen erlaubt.")
                },
                {
                    "DBNA034",
                    new FehlerSpezifikation("DBNA034", "VONA",
                        @"Zulässig sind Buchstaben, Bindestriche oder Leerzeichen.")
                },
                {
                    "DBNA036",
                    new FehlerSpezifikation("DBNA036", "VONA",
                        @"Auf der ersten Stelle des Vornamens ist nur ein Buchstabe ungleich „ß“ und auf der letzten Stelle ist nur ein Buchstabe zugelassen.")
                },
                {
                    "DBNA038",
                    new FehlerSpezifikation("DBNA038", "VONA", @"Es ist eine unzulässige Kombination von Vor- und Familienname angegeben (z. B. Storno, Storno). ")
                },
                {
                    "DBNA035",
                    new FehlerSpezifikation("DBNA035", "VONA",
                        @"Unzulässiger fiktiver Vorname (z.B. ohne, unbekannt).")
                },
                {
                    "DBNA050",
                    new FehlerSpezifikation("DBNA050", "VOSA",
                        @"Zulässig sind nur die Vorsatzworte der Anlage „Tabelle der gültigen Vorsatzworte“ (Anlage 6 des gemeinsamen Rundschreibens DEÜV).")
                },
                {
                    "DBNA070",
                    new FehlerSpezifikation("DBNA070", "NAZU",
                        @"Zulässig sind nur die Namenszusätze der Anlage „Tabelle der gültigen Namenszusätze“ (Anlage 7 des gemeinsamen Rundschreibens DEÜV).")
                },
                {
                    "DBNA080",
                    new FehlerSpezifikation("DBNA080", "TITEL",
                        @"Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.")
                },
                {
                    "DBNA081",
                    new FehlerSpezifikation("DBNA081", "TITEL",
                        @"Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn des Titels sind unzulässig.")
                },
                {
                    "DBNA082",
                    new FehlerSpezifikation("DBNA082", "TITEL",
                        @"Vor und nach Bindestrichen sind keine Leerzeichen erlaubt.")
                },
                {
                    "DBNA084",
                    new FehlerSpezifikation("DBNA084", "TITEL",
                        @"Zulässig sind Buchstaben, Leerzeichen, Punkte, Bindestriche oder Klammern.")
                },
                {
                    "DBNA086",
                    new FehlerSpezifikation("DBNA086", "TITEL", @"Auf der ersten Stelle des Titels ist nur ein Buchstabe zugelassen.")
                },
                {
                    "DBNA088",
                    new FehlerSpezifikation("DBNA088", "TITEL", @"Vor einem Punkt ist mindestens ein Buchstabe erforderlich.")
                },
                {
                    "DBNA089",
                    new FehlerSpezifikation("DBNA089", "TITEL",
                        @"Auf der letzten Stelle des Titels ist nur ein Buchstabe, ein Punkt oder eine rechte Klammer zugelassen.")
                },
                {"DBNA900", new FehlerSpezifikation("DBNA900", "RES", @"Zulässig ist nur die Grundstellung.")}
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
                // An unknown code leaves spez null. A null code throws inside TryGetValue and is
                // caught. Both cases end in a null result.
                fehlerSpez.TryGetValue(fehlerId, out spez);
                if (spez != null)
                {
                    // The long name comes from the field table via the entry's FeldKuerzel; for
                    // example, DBNA050 leads to VOSA and then to "VORSATZ-WORT".
                    string feldLangbezeichnung = fieldSpec[spez.FeldKuerzel].Langbezeichnung;
                    // Reads the field's current trimmed value for the report. If the record text
                    // is too short for the field, getField throws and the catch returns null.
                    string wert = GetFieldByKurzBezeichnung(spez.FeldKuerzel);

                    return new FehlerInfo("DBNA", feldLangbezeichnung, spez.Beschreibung, fehlerId, wert);
                }
            }
            catch
            {
                // ignore
            }
            // Null covers unknown codes and failed reads alike, so a caller cannot tell them
            // apart.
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
        private string getField(int startPos, int endPos)
        {
            // Feldanfang errechnen
            int feldAnf = startPos + Offset;
            // Example: FMNA 5..34 with Offset 0 gives feldAnf 5 and feldEnde 34, so Substring(4,
            // 30); with Offset 100 the same field is Substring(104, 30).
            int feldEnde = endPos + Offset;

            // Prüfungen
            if (feldAnf < 0) throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");

            // Rejects a table entry whose end precedes its start, which would otherwise give
            // Substring a negative length.
            if (feldAnf > feldEnde)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");

            // The whole field must lie inside the record text; for RES at Offset 0 the text needs
            // at least 125 characters.
            if (feldEnde > Satz.Length)
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            // Trim strips the blank padding of fixed-width fields. A 30-character field holding
            // five letters and 25 blanks comes back as those five letters, and an all-blank field
            // as an empty string.
            return Satz.Substring(feldAnf - 1, feldEnde - feldAnf + 1).Trim();
        }

        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // An unknown short name throws KeyNotFoundException, which the property getters wrap
            // in EveException.
            var field = fieldSpec[kurzBezeichnung];
            return getField(field.StartPos, field.EndPos);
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
                // Each getter builds one message, logs it prefixed with the class and property
                // name, and rethrows it as EveException with the original exception as the inner
                // exception.
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatenbausteinDbna.Kennung] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'FamiliennName'
        /// </summary>
        /// <returns>Inhalt des Feldes 'FamiliennName'</returns>
        public string FamilienName
        {
            get
            {
                try
                {
                    // Returns up to 30 characters from positions 5..34. The naming rules described
                    // by DBNA005 to DBNA022 are not applied by this getter.
                    return GetFieldByKurzBezeichnung("FMNA");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'FamilienName'";
                    log.Error("[DatenbausteinDbna.FamilienName] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'Vorname'
        /// </summary>
        /// <returns>Inhalt des Feldes 'Vorname'</returns>
        public string Vorname
        {
            get
            {
                try
                {
                    // Positions 35..64, up to 30 characters, returned trimmed.
                    return GetFieldByKurzBezeichnung("VONA");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Vorname'";
                    log.Error("[DatenbausteinDbna.Vorname] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'VorsatzWort'
        /// </summary>
        /// <returns>Inhalt des Feldes 'Vorsatzwort'</returns>
        public string VorsatzWort
        {
            get
            {
                try
                {
                    // Positions 65..84; an unset prefix word comes back as an empty string after
                    // trimming.
                    return GetFieldByKurzBezeichnung("VOSA");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'VorsatzWort'";
                    log.Error("[DatenbausteinDbna.VorsatzWort] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'Namenszusatz'
        /// </summary>
        /// <returns>Inhalt des Feldes 'Namenszusatz'</returns>
        public string Namenszusatz
        {
            get
            {
                try
                {
                    // Positions 85..104, trimmed. No comparison against the suffix table that
                    // DBNA070 refers to takes place in this getter.
                    return GetFieldByKurzBezeichnung("NAZU");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Namenszusatz'";
                    log.Error("[DatenbausteinDbna.Namenszusatz] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'Titel'
        /// </summary>
        /// <returns>Inhalt des Feldes 'Titel'</returns>
        public string Titel
        {
            get
            {
                try
                {
                    // Positions 105..124, up to 20 characters, returned trimmed.
                    return GetFieldByKurzBezeichnung("TITEL");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Titel'";
                    log.Error("[DatenbausteinDbna.Titel] " + msg, ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Liefert den Inhalt des Feldes 'Reserve'
        /// </summary>
        /// <returns>Inhalt des Feldes 'Reserve'</returns>
        public string Reserve
        {
            get
            {
                try
                {
                    // Single character at position 125, the block's last, so this is the one field
                    // that needs the record text to reach Offset + 125. Trimming makes a blank
                    // reserve an empty string.
                    return GetFieldByKurzBezeichnung("RES");
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Reserve'";
                    log.Error("[DatenbausteinDbna.Reserve] " + msg, ex);
                    throw new EveException(msg, ex);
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
