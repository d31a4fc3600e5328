/*
 * Reads the fields of a DBNB data block out of a fixed-width record string held by an owning
 * IDatensatz, and turns DBNB error ids into displayable error details. Two static tables, built
 * once and shared by every instance, describe the block: fieldSpec maps each field short name to
 * 1-based inclusive start and end positions, and fehlerSpez maps each error id to the field it
 * concerns and a message. Every public property passes its short name through
 * GetFieldByKurzBezeichnung to getField, which shifts the positions by the instance Offset, checks
 * them against the record length and returns the trimmed slice. GetFehlerInfo joins both tables
 * with the current field value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    ///     <para>Implementierung des DEÜV Datenbausteins DBNB</para>
    /// </summary>
    public class DatenbausteinDbnb : IDatenbaustein
    {
        /// <summary>
        /// One logger per class, taken from the repository named by EveMain.LogRepositoryName;
        /// GetCurrentMethod runs inside the static initializer, so DeclaringType is
        /// DatenbausteinDbnb itself.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every short name used by the properties and by fehlerSpez must be a key here, because
        /// lookups use the indexer and throw KeyNotFoundException for a missing name.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// Each entry's FeldKuerzel is resolved against fieldSpec with the indexer in
        /// GetFehlerInfo, so it has to name an existing field.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();
        /// <summary>
        /// Binds the block to its record and to the position where the block starts in that record;
        /// the class keeps no copy of the text and reads Owner.Satz on every field access.
        /// </summary>
        public DatenbausteinDbnb(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            // This test has to run before the Satz test below, because Satz dereferences Owner and
            // would otherwise fail with a NullReferenceException instead of this
            // ArgumentNullException.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            // A null, empty or whitespace-only record is refused here; a record that is merely too
            // short for the block is only caught later, when getField compares a field end with
            // its length.
            if (string.IsNullOrWhiteSpace(Satz))
            {
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
            }
        }
        /// <summary>
        ///     <para>
        ///         Zuzugriff auf den Datensatz, dem der Baustein angehört
        ///         und dessen CharacterData verwendet werden soll
        ///     </para>
        /// </summary>
        private string Satz
        {
            get
            {
                return Owner.Satz;
            }
        }

        /// <summary>
        /// Offset in der Satzdatei.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        ///     <para>
        ///         Dient zur Ermittlung der Feldspezifikation eines Feldes
        ///         innerhalb des Bausteins
        ///     </para>
        /// </summary>
        /// <returns><see cref="FeldSpec"/> Objekt der Feldspezifikation</returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Positions are 1-based, inclusive and gapless: six four-character hour fields (5-8 up
            // to 25-28), then two 40-character fields (29-68 and 69-108), so the block spans 108
            // characters, the length named by error DBNB910. Reading uses only the positions, so
            // numeric fields come back as text.
            Dictionary<string, FeldSpec> _fieldSpec = new Dictionary<string, FeldSpec>()
                     {
                              { "KE",new FeldSpec(1,4,FeldSpec.Typ.AlphaNumerisch,
                                                 FeldSpec.Art.Mussangabe,"KE","KENNUNG")},
                              { "STU1KW",new FeldSpec(5,8,FeldSpec.Typ.NumerischNk,
                                                 FeldSpec.Art.Mussangabe,"STU1KW","ARBEITSSTUNDEN-1te-KW-DES-MONATS")},
                              { "STU2KW",new FeldSpec(9,12,FeldSpec.Typ.NumerischNk,
                                                 FeldSpec.Art.Mussangabe,"STU2KW","ARBEITSSTUNDEN-2te-KW-DES-MONATS")},
                              { "STU3KW",new FeldSpec(13,16,FeldSpec.Typ.NumerischNk,
                                                 FeldSpec.Art.Mussangabe,"STU3KW","ARBEITSSTUNDEN-3te-KW-DES-MONATS")},
                              { "STU4KW",new FeldSpec(17,20,FeldSpec.Typ.NumerischNk,
                                                 FeldSpec.Art.Mussangabe,"STU4KW","ARBEITSSTUNDEN-4te-KW-DES-MONATS")},
                              { "STU5KW",new FeldSpec(21,24,FeldSpec.Typ.NumerischNk,
                                                 FeldSpec.Art.Mussangabe,"STU5KW","ARBEITSSTUNDEN-5te-KW-DES-MONATS")},
                              { "STU6KW",new FeldSpec(25,28,FeldSpec.Typ.NumerischNk,
                                                 FeldSpec.Art.Mussangabe,"STU6KW","ARBEITSSTUNDEN-6te-KW-DES-MONATS")},
                              { "HEIMARBAUSG",new FeldSpec(29,68,FeldSpec.Typ.AlphaNumerisch,
                                                 FeldSpec.Art.MussangabeUnterBedingungen,"HEIMARBAUSG","TAG-DER-AUSGABE-BEI-HEIMARBEIT")},
                              { "HEIMARBABL",new FeldSpec(69,108,FeldSpec.Typ.AlphaNumerisch,
                                                 FeldSpec.Art.Kannangabe,"HEIMARBABL","TAG-DER-ABLIEFERUNG-BEI-HEIMARBEIT")}
                     };
            return _fieldSpec;
        }
        /// <summary>
        ///     Liest die Fehlermeldungsspezifikation für einen Baustein in ein Dictionary ein
        /// </summary>
        /// <returns>Eine Liste der Fehlerspezifikationen mit der fehlerId als Schlüssel</returns>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            // Each key repeats the id stored in its entry. DBNB001 and DBNB910 both point at KE,
            // so their FehlerInfo carries the Kennung value; the two home-work fields have no
            // entries.
            Dictionary<string, FehlerSpezifikation> _fehlerSpez = new Dictionary<string, FehlerSpezifikation>() 
                     {
                              { "DBNB001", new FehlerSpezifikation("DBNB001", "KE",
                                "Zulässig ist „DBNB“.") },
                              { "DBNB910", new FehlerSpezifikation("DBNB910", "KE",
                                "Zulässig ist nur die Datenlänge 108.") },
                              { "DBNB010", new FehlerSpezifikation("DBNB010", "STU1KW",
                                "Zulässig sind nur numerische Zeichen.") },
                              { "DBNB020", new FehlerSpezifikation("DBNB020", "STU2KW",
                                "Zulässig sind nur numerische Zeichen.") },
                              { "DBNB030", new FehlerSpezifikation("DBNB030", "STU3KW",
                                "Zulässig sind nur numerische Zeichen.") },
                              { "DBNB040", new FehlerSpezifikation("DBNB040", "STU4KW",
                                "Zulässig sind nur numerische Zeichen.") },
                              { "DBNB050", new FehlerSpezifikation("DBNB050", "STU5KW",
                                "Zulässig sind nur numerische Zeichen.") },
                              { "DBNB060", new FehlerSpezifikation("DBNB060", "STU6KW",
                                "Zulässig sind nur numerische Zeichen.") }
                     };
            return _fehlerSpez;
        }
        /// <summary>
        ///     Gibt die Fehlerinfo für die übergebene fehlerId zurück
        ///     
        ///     Die FehlerId enthält einen Datenbausteinkürzel. Es wird die zu diesem Baustein
        ///     gehörende FehlerId und Bezeichnung ausgegeben.
        ///     
        ///     Ist die übergebene FehlerId null oder leer, wird null zurückgegeben
        /// </summary>
        /// <param name="fehlerId">Die die gemeldete fehlerId</param>
        /// <returns><see cref="FehlerInfo"/>das den Datenbaustein betreffenden Parts enthält</returns>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            // Every failure in here, from a null fehlerId (TryGetValue throws
            // ArgumentNullException) to a field that cannot be read, ends in the empty catch and
            // yields null, the same result as an unknown id.
            try
            {
                FehlerSpezifikation fSpez;
                // An unknown or empty id leaves fSpez null, which skips the block and returns
                // null.
                fehlerSpez.TryGetValue(fehlerId, out fSpez);
                if (fSpez != null)
                {
                    // Example: for DBNB010 FeldKuerzel is STU1KW, so the label is
                    // ARBEITSSTUNDEN-1te-KW-DES-MONATS and the value is the trimmed text at
                    // positions 5-8 shifted by Offset.
                    string langbezeichnung = fieldSpec[fSpez.FeldKuerzel].Langbezeichnung;
                    string wert = GetFieldByKurzBezeichnung(fSpez.FeldKuerzel);
                    // The block code is fixed as DBNB; the id handed back is the caller's
                    // argument.
                    return new FehlerInfo("DBNB", langbezeichnung, fSpez.Beschreibung, fehlerId, wert);
                }
            }
            catch
            {
            }

            return null;
        }
        /// <summary>
        ///     <para>
        ///         Dient dem Zugriff auf die Felder der DEÜV
        ///     </para>
        /// </summary>
        /// <param name="startPos">Anfangsposition im Datensatz</param>
        /// <param name="endPos">Endposition im Datensatz</param>
        /// <returns>String mit dem Inhalt des Feldes (trimmed)</returns>
        private string getField(int startPos, int endPos)
        {
            // Block-relative positions become record positions here: with Offset 100, KE (1-4)
            // maps to 101-104.
            int myStart = startPos + Offset;
            int myEnd = endPos + Offset;

            // Rejects a start that a negative Offset has pushed below zero.
            if (myStart < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            if (myStart > myEnd) // demit auch Felder der Länge 1 funktionieren muss > und nicht >= sein
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // The whole field must lie inside the record: with Offset 0, reading HEIMARBABL
            // (69-108) needs at least 108 characters, so a shorter record fails here even when
            // earlier fields are readable.
            if (myEnd > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            // Converts to Substring's 0-based start and length, so positions 5-8 give Substring(4,
            // 4); Trim strips surrounding whitespace, so a blank-padded field returns an empty
            // string.
            return Satz.Substring(myStart - 1, myEnd - myStart + 1).Trim();
        }

        /// <summary>
        ///     <para>
        ///         Greift über Rückgabe des Wertes des Feldes zu.
        ///     </para>
        /// </summary>
        /// <param name="kurzBezeichnung">Das Kürzel des Feldes</param>
        /// <returns>String des Feldinhaltes</returns>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // An unknown short name throws KeyNotFoundException here, which the property getters
            // wrap like any other read error.
            FeldSpec spec = fieldSpec[kurzBezeichnung];
            return getField(spec.StartPos, spec.EndPos);
        }

        /// <summary>
        ///     KE"
        ///
        ///     KENNUNG
        ///
        ///     Zulässig ist „DBNB“.
        /// </summary>
        public string Kennung
        {
            get
            {
                try
                {
                    // Returns the raw text at positions 1-4; nothing here compares it with DBNB.
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'Kennung'";
                    // Any exception, including an EveException from getField, is logged with the
                    // prefix [DatenbausteinDbnb.Kennung] and rethrown as a new EveException with
                    // the original as inner exception; every getter below follows this pattern.
                    log.Error($"[{nameof(DatenbausteinDbnb)}.{nameof(Kennung)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     STU1KW"
        ///
        ///     ARBEITSSTUNDEN-1te-KW-DES-MONATS
        /// </summary>
        public string ArbStdKalenderWocheImMonat1
        {
            get
            {
                try
                {
                    // Positions 5-8, read as Substring(Offset + 4, 4), returned as text without
                    // parsing.
                    return GetFieldByKurzBezeichnung("STU1KW");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'ArbStdKalenderWocheImMonat1'";
                    log.Error($"[{nameof(DatenbausteinDbnb)}.{nameof(ArbStdKalenderWocheImMonat1)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     STU2KW"
        ///
        ///     ARBEITSSTUNDEN-2te-KW-DES-MONATS
        /// </summary>
        public string ArbStdKalenderWocheImMonat2
        {
            get
            {
                try
                {
                    // Positions 9-12, read as Substring(Offset + 8, 4).
                    return GetFieldByKurzBezeichnung("STU2KW");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'ArbStdKalenderWocheImMonat2'";
                    log.Error($"[{nameof(DatenbausteinDbnb)}.{nameof(ArbStdKalenderWocheImMonat2)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     STU3KW"
        ///
        ///     ARBEITSSTUNDEN-3te-KW-DES-MONATS
        /// </summary>
        public string ArbStdKalenderWocheImMonat3
        {
            get
            {
                try
                {
                    // Positions 13-16, read as Substring(Offset + 12, 4).
                    return GetFieldByKurzBezeichnung("STU3KW");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'ArbStdKalenderWocheImMonat3'";
                    log.Error($"[{nameof(DatenbausteinDbnb)}.{nameof(ArbStdKalenderWocheImMonat3)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     STU4KW"
        ///
        ///     ARBEITSSTUNDEN-4te-KW-DES-MONATS
        /// </summary>
        public string ArbStdKalenderWocheImMonat4
        {
            get
            {
                try
                {
                    // Positions 17-20, read as Substring(Offset + 16, 4).
                    return GetFieldByKurzBezeichnung("STU4KW");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'ArbStdKalenderWocheImMonat4'";
                    log.Error($"[{nameof(DatenbausteinDbnb)}.{nameof(ArbStdKalenderWocheImMonat4)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     STU5KW"
        ///
        ///     ARBEITSSTUNDEN-5te-KW-DES-MONATS
        /// </summary>
        public string ArbStdKalenderWocheImMonat5
        {
            get
            {
                try
                {
                    // Positions 21-24, read as Substring(Offset + 20, 4).
                    return GetFieldByKurzBezeichnung("STU5KW");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'ArbStdKalenderWocheImMonat5'";
                    log.Error($"[{nameof(DatenbausteinDbnb)}.{nameof(ArbStdKalenderWocheImMonat5)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     STU6KW"
        ///
        ///     ARBEITSSTUNDEN-6te-KW-DES-MONATS
        /// </summary>
        public string ArbStdKalenderWocheImMonat6
        {
            get
            {
                try
                {
                    // Positions 25-28, the last four-character hour field, reported by error
                    // DBNB060.
                    return GetFieldByKurzBezeichnung("STU6KW");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'ArbStdKalenderWocheImMonat6'";
                    log.Error($"[{nameof(DatenbausteinDbnb)}.{nameof(ArbStdKalenderWocheImMonat6)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     HEIMARBAUSG"
        ///
        ///     TAG-DER-AUSGABE-BEI-HEIMARBEIT
        ///
        ///     Mussangabe unter Bedingungen
        /// </summary>
        public string TagAusgabe
        {
            get
            {
                try
                {
                    // Positions 29-68, 40 characters; no error id refers to this field, so
                    // GetFehlerInfo never reports it.
                    return GetFieldByKurzBezeichnung("HEIMARBAUSG");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'TagAusgabe'";
                    log.Error($"[{nameof(DatenbausteinDbnb)}.{nameof(TagAusgabe)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     HEIMARBABL"
        ///
        ///     TAG-DER-ABLIEFERUNG-BEI-HEIMARBEIT
        ///
        ///     Kannangabe
        /// </summary>
        public string TagAblieferung
        {
            get
            {
                try
                {
                    // Positions 69-108 close the block, so this read needs the record to reach
                    // Offset + 108 characters, otherwise getField's length check fails and the
                    // getter rethrows as EveException.
                    return GetFieldByKurzBezeichnung("HEIMARBABL");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'TagAblieferung'";
                    log.Error($"[{nameof(DatenbausteinDbnb)}.{nameof(TagAblieferung)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }

        /// <summary>
        /// BACK-Referenz auf den Datensatz, der diesen Baustein enthält.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
