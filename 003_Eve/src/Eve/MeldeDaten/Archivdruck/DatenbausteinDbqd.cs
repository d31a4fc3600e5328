/*
 * Reads the fields of a DBQD data block out of a fixed-width record string held by an owning
 * IDatensatz. A static table, built once and shared by all instances, maps each field short name
 * to 1-based inclusive start and end positions. Each public property passes its short name through
 * GetFieldByKurzBezeichnung to getField, which adds the instance Offset, checks the bounds against
 * the current record length and returns the trimmed slice. A failed read is logged and rethrown as
 * an EveException. Dates, file number and counts are returned as text without parsing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    public class DatenbausteinDbqd : IDatenbaustein
    {
        /// <summary>
        /// One logger per class from the repository named by EveMain.LogRepositoryName;
        /// DeclaringType of the running static initializer is DatenbausteinDbqd.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Every short name used by the properties must be a key here; a missing one makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// Binds the block to its record and to the block's start position in it; the text is read
        /// through Owner on each access and not copied.
        /// </summary>
        public DatenbausteinDbqd(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            // Must precede the Satz test, since Satz dereferences Owner and would fail with a
            // NullReferenceException first.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            // Rejects a null, empty or whitespace-only record; a record too short for the block
            // passes and only fails on the first field read beyond its end.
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
            // Forwarded on each call, so field reads see the owner's current text.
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
            // Positions are 1-based, inclusive and gapless: KE 4 characters, VF 5, the two dates 8
            // each, DTNR 6 and four eight-character counts, so the block ends at position 63. Only
            // the positions affect reading; Typ does not convert values.
            Dictionary<string, FeldSpec> _fieldSpec = new Dictionary<string, FeldSpec>()
                     {
                              { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch,
                                 FeldSpec.Art.Mussangabe, "KE", "KENNUNG")},
                              { "VF", new FeldSpec(5, 9, FeldSpec.Typ.AlphaNumerisch,
                                 FeldSpec.Art.Mussangabe, "VF", "VERFAHREN")},
                              { "VD", new FeldSpec(10, 17, FeldSpec.Typ.Numerisch,
                                 FeldSpec.Art.Mussangabe, "VD", "DATUMVERARBEITUNG")},
                              { "ED", new FeldSpec(18, 25, FeldSpec.Typ.Numerisch,
                                 FeldSpec.Art.Mussangabe, "ED", "DATUMERSTELLUNG")},
                              { "DTNR", new FeldSpec(26, 31, FeldSpec.Typ.Numerisch,
                                 FeldSpec.Art.Mussangabe, "DTNR", "DATEINUMMER")},
                              { "ANZDS", new FeldSpec(32, 39, FeldSpec.Typ.Numerisch,
                                 FeldSpec.Art.Mussangabe, "ANZDS", "ANZAHL-DATENSAETZE")},
                              { "ANZOK", new FeldSpec(40, 47, FeldSpec.Typ.Numerisch,
                                 FeldSpec.Art.Mussangabe, "ANZOK", "ANZAHL-FEHLERFREIE-DATENSAETZE")},
                              { "ANZFE", new FeldSpec(48, 55, FeldSpec.Typ.Numerisch,
                                 FeldSpec.Art.Mussangabe, "ANZFE", "ANZAHL-FEHLERHAFTE-DATENSAETZE")},
                              { "ANZHW", new FeldSpec(56, 63, FeldSpec.Typ.Numerisch,
                                 FeldSpec.Art.Mussangabe, "ANZHW", "ANZAHL-ERSTELLTE-HINWEISE")}
                     };
            return _fieldSpec;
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
            // Block-relative positions become record positions: with Offset 20, VF (5-9) maps to
            // 25-29.
            int myStart = startPos + Offset;
            int myEnd = endPos + Offset;

            // Rejects a start that a negative Offset has pushed below zero.
            if (myStart < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            if (myStart > myEnd) // demit auch Felder der Länge 1 funktionieren muss > und nich >= sein
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // The whole field must fit: with Offset 0, reading ANZHW (56-63) needs at least 63
            // characters.
            if (myEnd > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            // Converts to Substring's 0-based start and length, so VF at 5-9 gives Substring(4,
            // 5); Trim makes a blank-padded field an empty string.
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
            // An unknown short name throws KeyNotFoundException, which the getters wrap like any
            // other read error.
            FeldSpec spec = fieldSpec[kurzBezeichnung];
            return getField(spec.StartPos, spec.EndPos);
        }

        /// <summary>
        ///     KE"
        ///
        ///     KENNUNG
        ///
        ///     Zulässig ist „DBQD“
        /// </summary>
        public string Kennung
        {
            get
            {
                try
                {
                    // Returns the raw text at positions 1-4; nothing here checks it against DBQD.
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'Kennung'";
                    // Logged with the prefix [DatenbausteinDbqd.Kennung] and rethrown as a new
                    // EveException wrapping the original, even when the original already is an
                    // EveException from getField; all getters below do the same.
                    log.Error($"[{nameof(DatenbausteinDbqd)}.{nameof(Kennung)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     VF"
        ///
        ///     VERFAHREN
        /// </summary>
        public string Verfahren
        {
            get
            {
                try
                {
                    // Positions 5-9, five characters, read as Substring(Offset + 4, 5).
                    return GetFieldByKurzBezeichnung("VF");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'Verfahren'";
                    log.Error($"[{nameof(DatenbausteinDbqd)}.{nameof(Verfahren)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     VD"
        ///
        ///     DATUMVERARBEITUNG
        /// </summary>
        public string DatumVerarbeitung
        {
            get
            {
                try
                {
                    // Positions 10-17, eight characters, returned as text without any date
                    // parsing.
                    return GetFieldByKurzBezeichnung("VD");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'DatumVerarbeitung'";
                    log.Error($"[{nameof(DatenbausteinDbqd)}.{nameof(DatumVerarbeitung)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     ED"
        ///
        ///     DATUMERSTELLUNG
        /// </summary>
        public string DatumErstellung
        {
            get
            {
                try
                {
                    // Positions 18-25, directly after the processing date.
                    return GetFieldByKurzBezeichnung("ED");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'DatumErstellung'";
                    log.Error($"[{nameof(DatenbausteinDbqd)}.{nameof(DatumErstellung)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     DTNR"
        ///
        ///     DATEINUMMER
        /// </summary>
        public string DateinummerSendung
        {
            get
            {
                try
                {
                    // Positions 26-31, six characters.
                    return GetFieldByKurzBezeichnung("DTNR");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'DateinummerSendung'";
                    log.Error($"[{nameof(DatenbausteinDbqd)}.{nameof(DateinummerSendung)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     ANZDS"
        ///
        ///     ANZAHL-DATENSAETZE
        /// </summary>
        public string AnzahlUebermittelterDeuevDatensaetze
        {
            get
            {
                try
                {
                    // Positions 32-39, the first of four eight-character counts.
                    return GetFieldByKurzBezeichnung("ANZDS");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'AnzahlUebermittelterDeuevDatensaetze'";
                    log.Error($"[{nameof(DatenbausteinDbqd)}.{nameof(AnzahlUebermittelterDeuevDatensaetze)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     ANZOK"
        ///
        ///     ANZAHL-FEHLERFREIE-DATENSAETZE
        /// </summary>
        public string AnzahlDatensaetzeFehlerfreie
        {
            get
            {
                try
                {
                    // Positions 40-47.
                    return GetFieldByKurzBezeichnung("ANZOK");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'AnzahlDatensaetzeFehlerfreie'";
                    log.Error($"[{nameof(DatenbausteinDbqd)}.{nameof(AnzahlDatensaetzeFehlerfreie)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     ANZFE"
        ///
        ///     ANZAHL-FEHLERHAFTE-DATENSAETZE
        /// </summary>
        public string AnzahlDatenMitFehlern
        {
            get
            {
                try
                {
                    // Positions 48-55.
                    return GetFieldByKurzBezeichnung("ANZFE");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'AnzahlDatenMitFehlern'";
                    log.Error($"[{nameof(DatenbausteinDbqd)}.{nameof(AnzahlDatenMitFehlern)}] {message}", ex);
                    throw new EveException(message, ex);
                }
            }
        }
        /// <summary>
        ///     ANZHW"
        ///
        ///     ANZAHL-ERSTELLTE-HINWEISE
        /// </summary>
        public string AnzahlHinweise
        {
            get
            {
                try
                {
                    // Positions 56-63, the end of the block, so this read needs the record to
                    // reach Offset + 63 characters.
                    return GetFieldByKurzBezeichnung("ANZHW");
                }
                catch (Exception ex)
                {
                    string message = @"Fehler beim Zugriff auf 'AnzahlHinweise'";
                    log.Error($"[{nameof(DatenbausteinDbqd)}.{nameof(AnzahlHinweise)}] {message}", ex);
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
