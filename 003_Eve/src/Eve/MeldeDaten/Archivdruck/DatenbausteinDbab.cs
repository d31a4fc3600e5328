/*
 * Reads the fields of one fixed-width DBAB block (country code, postcode and place of employment)
 * out of the record string of its owning data record. The block starts at Offset inside the
 * owner's record. A static table maps each field's short name to 1-based inclusive positions, and
 * a second static table maps DBAB error codes to the field they concern. Every field read goes
 * through GetFieldByKurzBezeichnung and getField, which add Offset and check the bounds.
 * GetFehlerInfo joins both tables with the current field content into a FehlerInfo for display.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck {
    using Exception = System.Exception;

    /// <summary>
    /// Pos.   Feldname         Länge     nullnotNull      Hinweis
    /// 1-4  KE                   4     m         "DBAB"
    /// 5-7  BORTLDKZ	3	m	Anlage 8 gRS DEÜV
    /// 8-17 BPLZ 10 m Postleitzahl
    /// 18-51  BORT               34    m         Beschäftigungsort bzw. kein Beschäftigungsort bekannt
    /// Besonderheit: Beim Baustein DBAB hat mit der Specialist-Version 22 / DEÜV-Version 2.5
    /// vom 1.7.2014 eine Verkürzung der Datenlänge in Folge des Wegfalls von Telefon, Mail und
    /// Gewährsmann stattgefunden (nun 51 statt wie zuvor 285 Zeichen).
    /// </summary>
    public class DatenbausteinDbab : IDatenbaustein {
        private static readonly ILog log = LogManager.GetLogger( EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType );
        /// <summary>
        /// Keyed by field short name; positions are 1-based and inclusive relative to Offset, so
        /// the four fields together cover 51 characters.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// Keyed by error code; each entry's FeldKuerzel must be a key of fieldSpec, otherwise
        /// GetFehlerInfo hits a KeyNotFoundException and returns null.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        #region "Public definierte Members"

        public DatenbausteinDbab( IDatensatz owner, int offset ) {
            // Properties setzen
            this.Owner = owner;
            this.Offset = offset;
            // Argument prüfen
            if ( owner == null ) {
                throw new ArgumentNullException( "owner" );
            }
            // Satz reads Owner.Satz, so this check only works after the null check above; a record
            // of only whitespace is rejected too, but its length is not checked here and is only
            // verified on field access.
            if ( string.IsNullOrWhiteSpace( Satz ) ) {
                throw new InvalidOperationException( "übergebener Datensatz null oder ohne Inhalt" );
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Read from the owner on every access, so field values always reflect the owner's current
        /// record.
        /// </summary>
        private string Satz {
            get { return Owner.Satz; }
        }

        /// <summary>
        /// Example: BPLZ spans 8 to 17, which is 10 characters; BORT ends at 51, the full block
        /// length.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications() {
            return new Dictionary<string, FeldSpec> {
                {"KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG")},
                {"BORTLDKZ", new FeldSpec(5, 7, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BORTLDKZ", "LAENDERKENNZ-BESCHAEFTIGUNGSORT")},
                {"BPLZ", new FeldSpec(8, 17, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BPLZ", "PLZ")},
                {"BORT", new FeldSpec(18, 51, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BORT", "BESCHÄFTIGUNGSORT")}
            };
        }

        /// <summary>
        /// The descriptions are the texts shown to the user through GetFehlerInfo.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation() {
            return new Dictionary<string, FehlerSpezifikation>
            {
                {"DBAB001", new FehlerSpezifikation("DBAB001", "KE", "Zulässig ist „DBAB“.")},
                {"DBAB910", new FehlerSpezifikation("DBAB910", "KE", "Zulässig ist nur die Datenlänge 51.")},
                
                {"DBAB012", new FehlerSpezifikation("DBAB012", "BORTLDKZ", "Bei Inlandsanschriften ist das BORTLDKZ mit Leerzeichen oder ‘D’ zu verschlüsseln. Bei Auslandsanschriften (BORTLDKZ ungleich Leerzeichen) ist das BORTLDKZ gemäß Anlage 8 gRS DEÜV anzugeben.")},
                {"DBAB013", new FehlerSpezifikation("DBAB013", "BORTLDKZ", "Bei Meldungen von Auslandsanschriften ist die Angabe des Länderkennzeichens für Jugoslawien oder Serbien-Montenegro (BORTLDKZ = „YU“ oder „SCG“) unzulässig.")},

                {"DBAB018", new FehlerSpezifikation("DBAB018", "BPLZ", "Bei Auslandsanschriften (BORTLDKZ ungleich Leerzeichen und „D“) ist im Feld PLZ die Grundstellung zulässig.")},
                {"DBAB020", new FehlerSpezifikation("DBAB020", "BPLZ", "Bei Inlandsanschriften sind die gültigen Postleitzahlen im Rahmen der Ziffern „01000“ bis „99999“ zulässig.")},
                {"DBAB022", new FehlerSpezifikation("DBAB022", "BPLZ", "Bei Auslandsanschriften (BORTLDKZ ungleich Leerzeichen und „D“) sind Buchstaben, Ziffern, Bindestrich oder Leerzeichen zulässig.")},
                {"DBAB026", new FehlerSpezifikation("DBAB026", "BPLZ", "Bei den in der Anlage 18 gRS DEÜV aufgeführten Auslandsanschriften sind nur die beschriebenen Formate der Postleitzahl zulässig.")},

                {"DBAB120", new FehlerSpezifikation("DBAB120", "BORT", "Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.")},
                {"DBAB121", new FehlerSpezifikation("DBAB121", "BORT", "Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn des Beschäftigungsortes sind unzulässig.")},
                {"DBAB124", new FehlerSpezifikation("DBAB124", "BORT", "Auf der ersten Stelle des Beschäftigungsortes ist nur ein Buchstabe zugelassen.")},
                {"DBAB130", new FehlerSpezifikation("DBAB130", "BORT", "Der Beschäftigungsort muss aus mindestens zwei Buchstaben bestehen.")},
                {"DBAB126", new FehlerSpezifikation("DBAB126", "BORT", "Besonderheiten bei Inlandsanschriften: Es sind Buchstaben, Punkte, Kommata, Leerzeichen, Bindestriche, Schrägstriche oder Klammern zulässig.")},
                {"DBAB128", new FehlerSpezifikation("DBAB128", "BORT", "Vor einem Punkt ist nur ein Buchstabe zugelassen.")},
                {"DBAB140", new FehlerSpezifikation("DBAB140", "BORT", "Besonderheiten bei Auslandsanschriften (BORTLDKZ ungleich Leerzeichen, „D“): Zulässig sind Buchstaben, Ziffern, Leerzeichen, Punkte, Bindestriche, Kommata, Schrägstriche, Apostrophe oder Klammern.")},
                {"DBAB144", new FehlerSpezifikation("DBAB144", "BORT", "Auf der letzten Stelle des Beschäftigungsortes ist nur eine Ziffer, ein Buchstabe, ein Punkt oder eine rechte Klammer zugelassen.")}
            };
        }

        #endregion

        #region Implementation of IDatenbaustein

        /// <summary>
        /// Liefert Informationen zu einer Fehlermeldung
        /// </summary>
        /// <param name="fehlerId">zu suchenden Fehler</param>
        /// <returns>Informationen zum Fehler</returns>
        public FehlerInfo GetFehlerInfo( string fehlerId ) {
            // Any failure, such as a record too short for the field or a null id rejected by the
            // dictionary, is swallowed, and the caller gets null.
            try {
                FehlerSpezifikation fehlerSpezifikation;
                fehlerSpez.TryGetValue( fehlerId, out fehlerSpezifikation );

                // An unknown id leaves the out value null, so the method falls through to return
                // null.
                if ( fehlerSpezifikation != null ) {
                    string feldName = fieldSpec[fehlerSpezifikation.FeldKuerzel].Langbezeichnung;
                    // The current trimmed content of the affected field is passed along, so the
                    // message can show the offending value.
                    string inhaltDesFeldes = GetFieldByKurzBezeichnung( fehlerSpezifikation.FeldKuerzel );

                    return new FehlerInfo( "DBAB", feldName, fehlerSpezifikation.Beschreibung, fehlerId, inhaltDesFeldes);
                }
            }
            catch {} // ignore errors while analyzing

            return null;
        }

        /// <summary>
        /// Hoehere Ebene der Positionsbestimmung
        /// </summary>
        /// <param name="startPos">Startposition des gewünschten Feldes</param>
        /// <param name="endPos">Endposition des gewünschten Feldes</param>
        /// <returns>Inhalt des Feldes bzw. Teilsatzes</returns>
        private string getField( int startPos, int endPos ) {
            // Converts block-relative positions into record positions. Example: with Offset 100,
            // BPLZ 8..17 becomes 108..117.
            int start = startPos + Offset;
            int ende = endPos + Offset;

            if ( start < 0 ) {
                throw new EveException( "Fehler beim Feldzugriff: Anfangsposition kleiner Null" );
            }
            if ( start > ende ) {
                throw new EveException( "Fehler beim Feldzugriff: Anfangsposition größer als Endposition" );
            }
            // ende equal to Satz.Length is allowed because positions are inclusive; with Offset 0
            // and a 51-character record, BORT 18..51 fits exactly.
            if ( ende > Satz.Length ) {
                throw new EveException( "Fehler beim Feldzugriff: Endposition hinter Feldende" );
            }

            // Shifts to 0-based for Substring. Example: start 8, ende 17 gives Substring(7, 10).
            // Trimming turns an all-blank field into an empty string, as with a blank BORTLDKZ.
            return Satz.Substring( start - 1, ende - start + 1 ).Trim();
        }

        /// <summary>
        /// An unknown short name throws KeyNotFoundException from the dictionary lookup.
        /// </summary>
        private string GetFieldByKurzBezeichnung( string kurzBezeichnung ) {
            var feldSpec = fieldSpec[kurzBezeichnung];

            return getField( feldSpec.StartPos, feldSpec.EndPos );
        }

        #endregion

        #region Properties

        /// <summary>
        /// Kennung des Datenbausteins („DBAB“)
        /// </summary>
        public string Kennung {
            get {
                // Each property getter logs every failure and rethrows it as an EveException,
                // keeping the original as the inner exception.
                try {
                    // Wert aus dem gültigen Bereich übernehmen
                    return GetFieldByKurzBezeichnung( "KE" );
                } catch ( Exception exc ) {
                    string msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error( "[DatenbausteinDbab.Kennung] " + msg, exc );
                    throw new EveException( msg, exc );
                }
            }
        }

        /// <summary>
        /// Länderkennzeichen des Beschäftigungsortes / Anlage 8
        /// </summary>
        public string LaenderKennzeichen {
            get {
                try {
                    // The value can be empty after trimming, because blank is a permitted value
                    // for this field.
                    return GetFieldByKurzBezeichnung( "BORTLDKZ" );
                }
                catch ( Exception exc ) {
                    string msg = "Fehler beim Zugriff auf 'LaenderKennzeichen'";
                    log.Error( "[DatenbausteinDbab.LaenderKennzeichen] " + msg, exc );
                    throw new EveException( msg, exc );
                }
            }
        }

        /// <summary>
        /// PLZ
        /// </summary>
        public string Postleitzahl {
            get {
                try {
                    // Trimmed, so a postcode padded with blanks comes back without them.
                    return GetFieldByKurzBezeichnung( "BPLZ" );
                } catch ( Exception exc ) {
                    string msg = "Fehler beim Zugriff auf 'Postleitzahl'";
                    log.Error( "[DatenbausteinDbab.Postleitzahl] " + msg, exc );
                    throw new EveException( msg, exc );
                }
            }
        }

        /// <summary>
        /// Ort
        /// </summary>
        public string Ort {
            get {
                try {
                    // Covers positions 18 to 51 and is the last field of the block.
                    return GetFieldByKurzBezeichnung( "BORT" );
                }
                catch ( Exception exc ) {
                    log.Error( "[DatenbausteinDbab.Ort] Fehler beim Zugriff auf 'Ort'", exc );
                    throw new EveException( "Fehler beim Zugriff auf 'Ort'", exc );
                }
            }
        }

        public IDatensatz Owner {
            get;
            private set;
        }

        /// <summary>
        /// Startposition auf einem Datensatz (der zu analysierenden Meldedatei)
        /// </summary>
        public int Offset {
            // Added to every field position; 0 means the block begins at the first character of
            // the owner's record.
            get;
            private set;
        }

        #endregion
    }
}
