/*
 * Reads one fixed-width data block out of the text record held by an owning IDatensatz, starting
 * at a given Offset, and exposes its fields as trimmed strings. Each field property looks up a
 * short key in the static position table, hands the 1-based start and end to GetField, and wraps
 * any failure in an EveException after logging it. Derived properties split the four-character
 * contribution group into single digits and map each digit to a description table. They also split
 * the nine-character activity key into parts, with a layout and labels chosen by a version index.
 * Nothing is cached, so every read slices the owner's current Satz again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Read-only view over a slice of the owner's record; it holds only the owner reference and the
    /// offset.
    /// </summary>
    public class DatenbausteinDbme : IDatenbaustein
    {
        /// <summary>
        /// Owner is assigned before the null check, but Satz is not read until owner is known to be
        /// non-null, because Satz dereferences Owner; a record that is null, empty or only
        /// whitespace is rejected at construction.
        /// </summary>
        public DatenbausteinDbme(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            if (string.IsNullOrWhiteSpace(Satz))
            {
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
            }
        }

        // ReSharper disable once InconsistentNaming
        private string Satz => Owner.Satz;

        /// <summary>
        /// Added to every 1-based position from the field table, so the block can sit anywhere in
        /// the record; with Offset 10, field KE (1..4) is read from record positions 11..14.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Positions are 1-based and inclusive, so a field's length is end - start + 1: ZRBG 7..14
        /// gives 8 characters, and TTSC 36..44 gives the 9 characters that
        /// TaetigkeitsSchluesselVersion and the key-part properties slice. Dictionary keys repeat
        /// the first short-name argument and are the strings the property getters pass in.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
            {
                {"KE",     new FeldSpec(1, 4,   FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE",     "KENNUNG")},
                {"KENNZST",new FeldSpec(5, 5,   FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZST","KENNZSTORNO")},
                {"KENNZGLE",new FeldSpec(6, 6,  FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZGLE","KENNZGLEITZONE")},
                {"ZRBG",   new FeldSpec(7, 14,  FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe, "ZRBG", "ZEITRAUMBEGINN")},
                {"ZREN",   new FeldSpec(15, 22, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe, "ZREN", "ZEITRAUMENDE")},
                {"ZLTG",   new FeldSpec(23, 24, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe, "ZLTG", "ZAHL-TAGE")},
                {"WG",     new FeldSpec(25, 25, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "WG", "WAEHRUNGSKENNZ")},
                {"EG",     new FeldSpec(26, 31, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe, "EG","ENTGELT")},
                {"BYGR",   new FeldSpec(32, 35, FeldSpec.Typ.Numerisch,      FeldSpec.Art.Mussangabe, "BYGR", "BEITRAGSGRUPPE")},
                {"TTSC",   new FeldSpec(36, 44, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "TTSC", "TAETIGKEITSSC")},
                {"KENNZRK",new FeldSpec(45, 45, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZRK", "KENNZRECHTSKREIS")},
                {"KENNZMF",new FeldSpec(46, 46, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZMF", "KENNZMEHRFACH")}
            };
        }

        /// <summary>
        /// Turns a 1-based inclusive range into a Substring call after shifting it by Offset and
        /// checking it against the record length.
        /// </summary>
        private string GetField(int startPos, int endPos)
        {
            int startPosRel = startPos + Offset;
            int endPosRel = endPos + Offset;

            if (startPosRel < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            // A reversed range would give Substring a negative length, so it is reported as an
            // EveException first.
            if (startPosRel > endPosRel)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // endPosRel may equal Satz.Length because positions are 1-based; e.g. a 46-character
            // record with Offset 0 can still read KENNZMF at 46..46.
            if (endPosRel > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }

            // Subtracting 1 converts to the 0-based Substring index: with Offset 0, ZRBG becomes
            // Substring(6, 8). Only trailing padding is removed; leading spaces stay part of the
            // value.
            return Satz.Substring(startPosRel - 1, endPosRel - startPosRel + 1).TrimEnd();
        }

        /// <summary>
        /// An unknown key makes the indexer throw KeyNotFoundException, which the calling property
        /// getter catches and wraps.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var spec = _fieldSpec[kurzBezeichnung];

            return GetField(spec.StartPos, spec.EndPos);
        }

        // 10.2 Kennung
        public string Kennung
        {
            get 
            { 
                // Every field getter uses this pattern: any exception, including an EveException
                // already thrown by GetField, is logged with the property name and rethrown as a
                // new EveException with the original as inner exception.
                try 
                {
                    return GetFieldByKurzBezeichnung("KE");
                } 
                catch (Exception ex) 
                { 
                    _log.Error(
                        "[DatenbausteinDbme.Kennung] Fehler beim Zugriff auf 'Kennung'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'Kennung'", ex);
                }
            }
        }

        // 10.3 Kennzeichen Storno
        public string KennzeichenStorno
        {
            get 
            { 
                try 
                {
                    return GetFieldByKurzBezeichnung("KENNZST");
                } 
                catch (Exception ex) 
                { 
                    _log.Error(
                        "[DatenbausteinDbme.KennzeichenStorno] Fehler beim Zugriff auf 'KennzeichenStorno'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzeichenStorno'", ex);
                }
            }
        }

        // 10.4 Kennzeichen Gleitzone
        public string KennzeichenGleitzone
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KENNZGLE");
                }
                catch (Exception ex)
                {
                    _log.Error(
                        "[DatenbausteinDbme.KennzeichenGleitzone] Fehler beim Zugriff auf 'KennzeichenGleitzone'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzeichenGleitzone'", ex);
                }
            }
        }

        // 10.5 Zeitraum Beginn
        public string ZeitraumBeginn
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZRBG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbme.ZeitraumBeginn] Fehler beim Zugriff auf 'ZeitraumBeginn'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'ZeitraumBeginn'", ex);
                }
            }
        }

        // 10.6 Zeitraum Ende
        public string ZeitraumEnde
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZREN");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbme.ZeitraumEnde] Fehler beim Zugriff auf 'ZeitraumEnde'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'ZeitraumEnde'", ex);
                }
            }
        }

        // 10.7 Anzahl Tage kurzfristig Beschäftigte
        public string AnzahlTageKurzfristigBeschaeftigte
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZLTG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbme.AnzahlTageKurzfristigBeschaeftigte] Fehler beim Zugriff auf 'AnzahlTageKurzfristigBeschaeftigte'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'AnzahlTageKurzfristigBeschaeftigte'", ex);
                }
            }
        }

        // 10.8 Währungskennzeichen
        public string WaehrungsKennzeichen
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("WG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbme.WaehrungsKennzeichen] Fehler beim Zugriff auf 'WaehrungsKennzeichen'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'WaehrungsKennzeichen'", ex);
                }
            }
        }

        // 10.9 Entgelt
        public string Entgelt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("EG");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbme.Entgelt] Fehler beim Zugriff auf 'Entgelt'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'Entgelt'", ex);
                }
            }
        }

        /// <summary>
        /// 10.10.1 Beitragsgruppe
        /// </summary>
        public string BeitragsGruppe
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BYGR");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbme.BeitragsGruppe] Fehler beim Zugriff auf 'BeitragsGruppe'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'BeitragsGruppe'", ex);
                }
            }
        }

        /// <summary>
        /// Needs all four characters of the trimmed contribution group; a blank or shorter value
        /// yields null instead of an exception. BeitragsGruppe is read up to three times here, and
        /// each read slices the record again; an EveException from it is not caught. Example:
        /// "1111" gives "1".
        /// </summary>
        public string BeitragsGruppeKV
        {
            get
            {
                if (string.IsNullOrWhiteSpace(BeitragsGruppe) || BeitragsGruppe.Length < 4)
                    return null;
                return BeitragsGruppe.Substring(0, 1);
            }
        }

        /// <summary>
        /// Second character of the contribution group, under the same length rule: "3500" gives
        /// "5".
        /// </summary>
        public string BeitragsGruppeRV
        {
            get
            {
                if (string.IsNullOrWhiteSpace(BeitragsGruppe) || BeitragsGruppe.Length < 4)
                    return null;
                return BeitragsGruppe.Substring(1, 1);
            }
        }

        /// <summary>
        /// Third character of the contribution group; null when the group is blank or shorter than
        /// four characters.
        /// </summary>
        public string BeitragsGruppeAV
        {
            get
            {
                if (string.IsNullOrWhiteSpace(BeitragsGruppe) || BeitragsGruppe.Length < 4)
                    return null;
                return BeitragsGruppe.Substring(2, 1);
            }
        }

        /// <summary>
        /// Fourth character of the contribution group; null when the group is blank or shorter than
        /// four characters.
        /// </summary>
        public string BeitragsGruppePV
        {
            get
            {
                if (string.IsNullOrWhiteSpace(BeitragsGruppe) || BeitragsGruppe.Length < 4)
                    return null;
                return BeitragsGruppe.Substring(3, 1);
            }
        }

        /// <summary>
        /// Parses the single digit and looks it up. A non-digit character makes Int32.Parse throw
        /// FormatException, and a digit missing from the table (e.g. 7) returns null. Example:
        /// group "3111" gives key "3", then 3, then the reduced-rate text.
        /// </summary>
        public string BeitragsGruppeKVBeschreibung
        {
            get
            {
                string key = BeitragsGruppeKV;
                var descriptions = _beitragsGruppeKVBeschreibungen;
                if (string.IsNullOrWhiteSpace(key))
                    return null;
                // The key is exactly one character here, so Parse yields a value from 0 to 9 when
                // it succeeds.
                var keyInt = Int32.Parse(key);
                if (!descriptions.ContainsKey(keyInt))
                    return null;
                return descriptions[keyInt];
            }
        }

        /// <summary>
        /// Same parse-and-lookup as the KV description, but it uses the second digit and the RV
        /// table, which lists 0 to 6.
        /// </summary>
        public string BeitragsGruppeRVBeschreibung
        {
            get
            {
                string key = BeitragsGruppeRV;
                var descriptions = _beitragsGruppeRVBeschreibungen;
                if (string.IsNullOrWhiteSpace(key))
                    return null;
                var keyInt = Int32.Parse(key);
                if (!descriptions.ContainsKey(keyInt))
                    return null;
                return descriptions[keyInt];
            }
        }

        /// <summary>
        /// Uses the third digit against the AV table, which lists only 0 to 2; any other digit
        /// returns null.
        /// </summary>
        public string BeitragsGruppeAVBeschreibung
        {
            get
            {
                string key = BeitragsGruppeAV;
                var descriptions = _beitragsGruppeAVBeschreibungen;
                if (string.IsNullOrWhiteSpace(key))
                    return null;
                var keyInt = Int32.Parse(key);
                if (!descriptions.ContainsKey(keyInt))
                    return null;
                return descriptions[keyInt];
            }
        }

        /// <summary>
        /// Uses the fourth digit against the PV table, which lists only 0 to 2; any other digit
        /// returns null.
        /// </summary>
        public string BeitragsGruppePVBeschreibung
        {
            get
            {
                string key = BeitragsGruppePV;
                var descriptions = _beitragsGruppePVBeschreibungen;
                if (string.IsNullOrWhiteSpace(key))
                    return null;
                var keyInt = Int32.Parse(key);
                if (!descriptions.ContainsKey(keyInt))
                    return null;
                return descriptions[keyInt];
            }
        }

        // 10.10.2 Tätigkeitsschl.

        public string TaetigkeitsSchluessel
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("TTSC");
                }
                catch (Exception ex)
                {
                    _log.Error("[DatenbausteinDbme.TaetigkeitsSchluessel] Fehler beim Zugriff auf 'TaetigkeitsSchluessel'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'TaetigkeitsSchluessel'", ex);
                }
            }
        }

        /// <summary>
        /// Returns an index, 0 or 1, into the per-version arrays used by the label and description
        /// helpers, not the version number itself. Because the field is right-trimmed, a value with
        /// fewer than 9 remaining characters selects index 0. Every call re-reads
        /// TaetigkeitsSchluessel, so an access error surfaces here as an EveException.
        /// </summary>
        public int TaetigkeitsSchluesselVersion
        {
            get
            {
                // Wenn der Tätigkeitsschlüssel kürzer als 9 ist oder 4 Leerzeichen hat, 
                // handelt es sich um die alte Version 1
                // ansonsten handelt es sich um die neue Version 2
                if (TaetigkeitsSchluessel.Length < 9 || TaetigkeitsSchluessel.EndsWith("    "))
                    return 0;
                return 1;
            }
        }

        /// <summary>
        /// Picks the label for the current version index. Callers pass one string per index, so two
        /// labels cover indexes 0 and 1; a shorter list throws NotSupportedException.
        /// </summary>
        private string GetTaetigkeitsSchluesselLabel(params string[] labelsForVersions)
        {
            if (TaetigkeitsSchluesselVersion >= labelsForVersions.Length)
                throw new NotSupportedException();
            return labelsForVersions[TaetigkeitsSchluesselVersion];
        }

        /// <summary>
        /// Index 0 gives the short code "A"; index 1 gives the long label.
        /// </summary>
        public string TaetigkeitsSchluesselLabelA
        {
            get
            {
                return GetTaetigkeitsSchluesselLabel(
                    "A", 
                    "Ausgeübte Tätigkeit"
                    );
            }
        }

        public string TaetigkeitsSchluesselLabelB1
        {
            get
            {
                return GetTaetigkeitsSchluesselLabel(
                    "B1"
                    , "Höchst. Schulabschl."
                    );
            }
        }

        public string TaetigkeitsSchluesselLabelB2
        {
            get
            {
                return GetTaetigkeitsSchluesselLabel(
                    "B2",
                    "Höchst. berufl. Abschl."
                    );
            }
        }

        public string TaetigkeitsSchluesselLabelB3
        {
            get
            {
                return GetTaetigkeitsSchluesselLabel(
                    "B3",
                    "AN-Überlassung"
                    );
            }
        }

        public string TaetigkeitsSchluesselLabelB4
        {
            get
            {
                return GetTaetigkeitsSchluesselLabel(
                    "B4",
                    "Vertragsform"
                    );
            }
        }

        /// <summary>
        /// Order matters: the per-version table is checked for null before the key, so a version
        /// with no table always yields null, even for a blank key. With a table present, a blank
        /// key gives null, an unknown key gives defaultDescription, and a known key gives its text.
        /// </summary>
        private string GetTaetigkeitsSchluesselDescription(string keyValue, string defaultDescription, params Dictionary<string, string>[] keyDescriptions)
        {
            if (TaetigkeitsSchluesselVersion >= keyDescriptions.Length)
                throw new NotSupportedException();
            var keyDescriptionsForVersion = keyDescriptions[TaetigkeitsSchluesselVersion];
            if (keyDescriptionsForVersion == null)
                return null;
            if (string.IsNullOrWhiteSpace(keyValue))
                return null;
            if (!keyDescriptionsForVersion.ContainsKey(keyValue))
                return defaultDescription;
            return keyDescriptionsForVersion[keyValue];
        }

        // http://www.gkv-datenaustausch.de/Schluesselverzeichnisse2009/T__Gkv_Partner/Rzgg/Dbme/Fachliche_Kodierungen/Schluessel_Stand_2013/DBME_Ausgeubte_Tatigkeit_2013_UeberSicht.pdf
        public string TaetigkeitsSchluesselDescriptionA
        {
            // Index 0 passes a null table and so returns null. Index 1 passes an empty table, so
            // any non-blank part A returns the fixed default text rather than a lookup.
            get
            {
                return GetTaetigkeitsSchluesselDescription(
                    TaetigkeitsSchluesselA,
                    "Die Bezeichnung wird in der Meldedatei nicht übergeben.",
                    null,
                    new Dictionary<string, string>()
                    );
            }
        }

        // http://www.gkv-datenaustausch.de/Schluesselverzeichnisse2009/T__Gkv_Partner/Rzgg/Dbme/Fachliche_Kodierungen/Schluessel_Stand_2013/DBME_Ausgeubte_Tatigkeit_2013_UeberSicht.pdf
        public string TaetigkeitsSchluesselDescriptionB1
        {
            get
            {
                // Only index 1 has a table, so the default text is used only there, and it embeds
                // the index-1 label: an unknown key "7" gives "Unbekannter Schlüssel Höchst.
                // Schulabschl.". B2 to B4 below follow the same pattern.
                return GetTaetigkeitsSchluesselDescription(
                    TaetigkeitsSchluesselB1,
                    $"Unbekannter Schlüssel {TaetigkeitsSchluesselLabelB1}",
                    null,
                    _descriptionsB1Version1
                    );
            }
        }

        // http://www.gkv-datenaustausch.de/Schluesselverzeichnisse2009/T__Gkv_Partner/Rzgg/Dbme/Fachliche_Kodierungen/Schluessel_Stand_2013/DBME_Ausgeubte_Tatigkeit_2013_UeberSicht.pdf
        public string TaetigkeitsSchluesselDescriptionB2
        {
            get
            {
                return GetTaetigkeitsSchluesselDescription(
                    TaetigkeitsSchluesselB2,
                    $"Unbekannter Schlüssel {TaetigkeitsSchluesselLabelB2}",
                    null,
                    _descriptionsB2Version1
                    );
            }
        }

        // http://www.gkv-datenaustausch.de/Schluesselverzeichnisse2009/T__Gkv_Partner/Rzgg/Dbme/Fachliche_Kodierungen/Schluessel_Stand_2013/DBME_Ausgeubte_Tatigkeit_2013_UeberSicht.pdf
        public string TaetigkeitsSchluesselDescriptionB3
        {
            get
            {
                return GetTaetigkeitsSchluesselDescription(
                    TaetigkeitsSchluesselB3,
                    $"Unbekannter Schlüssel {TaetigkeitsSchluesselLabelB3}",
                    null,
                    _descriptionsB3Version1
                    );
            }
        }

        // http://www.gkv-datenaustausch.de/Schluesselverzeichnisse2009/T__Gkv_Partner/Rzgg/Dbme/Fachliche_Kodierungen/Schluessel_Stand_2013/DBME_Ausgeubte_Tatigkeit_2013_UeberSicht.pdf
        public string TaetigkeitsSchluesselDescriptionB4
        {
            get
            {
                return GetTaetigkeitsSchluesselDescription(
                    TaetigkeitsSchluesselB4,
                    $"Unbekannter Schlüssel {TaetigkeitsSchluesselLabelB4}",
                    null,
                    _descriptionsB4Version1
                    );
            }
        }

        /// <summary>
        /// Keys are one-character strings because the B-part properties each slice exactly one
        /// character of the key.
        /// </summary>
        private static readonly Dictionary<string, string> _descriptionsB1Version1 =
                new Dictionary<string, string>()
                {
                    // http://www.gkv-datenaustausch.de/Schluesselverzeichnisse2009/T__Gkv_Partner/Rzgg/Dbme/Fachliche_Kodierungen/Schluessel_Stand_2013/DBME_Ausgeubte_Tatigkeit_2013_UeberSicht.pdf
                    { "1" , "Ohne Schulabschluss" },
                    { "2" , "Haupt-/Volksschulabschluss" },
                    { "3" , "Mittlere Reife oder gleichwertiger Abschluss" },
                    { "4" , "Abitur/Fachabitur" },
                    { "9" , "Abschluss unbekannt" }
                };

        private static readonly Dictionary<string, string> _descriptionsB2Version1 =
                new Dictionary<string, string>()
                {
                    // http://www.gkv-datenaustausch.de/Schluesselverzeichnisse2009/T__Gkv_Partner/Rzgg/Dbme/Fachliche_Kodierungen/Schluessel_Stand_2013/DBME_Ausgeubte_Tatigkeit_2013_UeberSicht.pdf
                    { "1" , "Ohne beruflichen Ausbildungsabschluss" },
                    { "2" , "Abschluss einer anerkannten Berufsausbildung" },
                    { "3" , "Meister-/Techniker- oder gleichwertiger Fachschulabschluss" },
                    { "4" , "Bachelor" },
                    { "5" , "Diplom/Magister/Master/Staatsexamen" },
                    { "6" , "Promotion" },
                    { "9" , "Abschluss unbekannt" }
                };

        /// <summary>
        /// Only "1" and "2" are listed, so any other B3 digit falls back to the default
        /// description.
        /// </summary>
        private static readonly Dictionary<string, string> _descriptionsB3Version1 =
                new Dictionary<string, string>()
                {
                    // http://www.gkv-datenaustausch.de/Schluesselverzeichnisse2009/T__Gkv_Partner/Rzgg/Dbme/Fachliche_Kodierungen/Schluessel_Stand_2013/DBME_Ausgeubte_Tatigkeit_2013_UeberSicht.pdf
                    { "1" , "nein" },
                    { "2" , "ja" }
                };

        private static readonly Dictionary<string, string> _descriptionsB4Version1 =
                new Dictionary<string, string>()
                {
                    // http://www.gkv-datenaustausch.de/Schluesselverzeichnisse2009/T__Gkv_Partner/Rzgg/Dbme/Fachliche_Kodierungen/Schluessel_Stand_2013/DBME_Ausgeubte_Tatigkeit_2013_UeberSicht.pdf
                    { "1" , "Unbefristet, Vollzeit" },
                    { "2" , "Unbefristet, Teilzeit" },
                    { "3" , "Befristet, Vollzeit" },
                    { "4" , "Befristet, Teilzeit" }
                };

        /// <summary>
        /// Index 0 layout: A is characters 0..2, B1 is 3 and B2 is 4, with no B3 or B4. Index 1
        /// layout: A is 0..4, B1 is 5, B2 is 6, B3 is 7 and B4 is 8, which fills all nine
        /// characters. Example at index 1: "123453221" gives A "12345" and B1 "3".
        /// </summary>
        public string TaetigkeitsSchluesselA
        {
            get
            {
                if (string.IsNullOrWhiteSpace(TaetigkeitsSchluessel))
                {
                    return null;
                }

                if (TaetigkeitsSchluesselVersion == 0)
                {
                    // Requires at least three characters; a shorter non-blank value makes
                    // Substring throw ArgumentOutOfRangeException, which is not caught here.
                    return TaetigkeitsSchluessel.Substring(0, 3);
                }
                else
                {
                    return TaetigkeitsSchluessel.Substring(0, 5);
                }
            }
        }
        /// <summary>
        /// Index 0 reads character 3 and needs at least four characters; index 1 reads character 5.
        /// </summary>
        public string TaetigkeitsSchluesselB1
        {
            get
            {
                if (string.IsNullOrWhiteSpace(TaetigkeitsSchluessel))
                {
                    return null;
                }

                if (TaetigkeitsSchluesselVersion == 0)
                {
                    return TaetigkeitsSchluessel.Substring(3, 1);
                }
                else
                {
                    return TaetigkeitsSchluessel.Substring(5, 1);
                }
            }
        }
        /// <summary>
        /// Index 0 reads character 4 and needs at least five characters; index 1 reads character 6.
        /// </summary>
        public string TaetigkeitsSchluesselB2
        {
            get
            {
                if (string.IsNullOrWhiteSpace(TaetigkeitsSchluessel))
                {
                    return null;
                }

                if (TaetigkeitsSchluesselVersion == 0)
                {
                    return TaetigkeitsSchluessel.Substring(4, 1);
                }
                else
                {
                    return TaetigkeitsSchluessel.Substring(6, 1);
                }
            }
        }
        /// <summary>
        /// B3 exists only in the index-1 layout, so index 0 returns null, which the description
        /// helper turns into null as well.
        /// </summary>
        public string TaetigkeitsSchluesselB3
        {
            get
            {
                if (string.IsNullOrWhiteSpace(TaetigkeitsSchluessel))
                {
                    return null;
                }

                if (TaetigkeitsSchluesselVersion == 0)
                {
                    return null;
                }
                else
                {
                    return TaetigkeitsSchluessel.Substring(7, 1);
                }
            }
        }
        /// <summary>
        /// B4 also exists only in the index-1 layout and is the last of the nine characters.
        /// </summary>
        public string TaetigkeitsSchluesselB4
        {
            get
            {
                if (string.IsNullOrWhiteSpace(TaetigkeitsSchluessel))
                {
                    return null;
                }

                if (TaetigkeitsSchluesselVersion == 0)
                {
                    return null;
                }
                else
                {
                    return TaetigkeitsSchluessel.Substring(8, 1);
                }
            }
        }

        // 10.11 Kennzeichen Betriebsstätte
        public string KennzeichenBetriebsStaette
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KENNZRK");
                }
                catch (Exception ex)
                {
                    _log.Error(
                        "[DatenbausteinDbme.KennzeichenBetriebsStaette] Fehler beim Zugriff auf 'KennzeichenBetriebsStaette'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzeichenBetriebsStaette'", ex);
                }
            }
        }

        // 10.12 Kennzeichen mehrfach Beschäftigter
        public string KennzeichenMehrfachBeschaeftigter
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KENNZMF");
                }
                catch (Exception ex)
                {
                    _log.Error(
                        "[DatenbausteinDbme.KennzeichenMehrfachBeschaeftigter] Fehler beim Zugriff auf 'KennzeichenMehrfachBeschaeftigter'", ex);
                    throw new EveException("Fehler beim Zugriff auf 'KennzeichenMehrfachBeschaeftigter'", ex);
                }
            }
        }

        /// <summary>
        /// Keys are ints because the contribution-group description properties parse a single digit
        /// before the lookup; digits 7 and 8 are absent and map to null.
        /// </summary>
        private static readonly Dictionary<int, string> _beitragsGruppeKVBeschreibungen =
                new Dictionary<int, string>()
                {
                    { 0 , "Krankenversicherung, kein Beitrag"}
                ,   { 1 , "Krankenversicherung, allgemeiner Beitragssatz"}
                ,   { 2 , "Krankenversicherung, erhöhter Beitragssatz (alt: nur noch bis 31.12.2008)"}
                ,   { 3 ,"Krankenversicherung, ermässigter Beitragssatz"}
                ,   { 4 ,"Beitrag zur landwirtschaftl. KV für Zweitbeschäftigungen mitarbeitender Familienangehöriger"}
                ,   { 5 ,"Beitrag zur landwirtschaftl. KV, halber Beitrag für befr. Besch. landwirtschaftl. Unternehmer"}
                ,   { 6 ,"Krankenversicherung, pauschaler Beitrag für geringfügig Beschäftigte"}
                ,   { 9 ,"Freiwillige Krankenversicherung, Firmenzahler"}
                };

        private static readonly Dictionary<int, string> _beitragsGruppeAVBeschreibungen =
                new Dictionary<int, string>()
                {
                    { 0 , "Arbeitslosenversicherung, kein Beitrag"}
                ,   { 1 , "Arbeitslosenversicherung, voller Beitrag"}
                ,   { 2 , "Arbeitslosenversicherung, halber Beitrag"}
                };

        private static readonly Dictionary<int, string> _beitragsGruppeRVBeschreibungen =
                new Dictionary<int, string>()
                {
                    { 0 , "Rentenversicherung, kein Beitrag"}
                ,   { 1 , "Rentenversicherung, voller Beitrag"}
                ,   { 2 , "Rentenversicherung der Angestellten (alt: nur noch bis 31.12.2004)"}
                ,   { 3 , "Rentenversicherung, halber Beitrag"}
                ,   { 4 , "Rentenversicherung der Angestellten, halber Beitrag (alt: nur noch bis 31.12.2004)"}
                ,   { 5 , "Rentenversicherung, pauschaler Beitrag für geringfügig Beschäftigte"}
                ,   { 6 , "Rentenversicherung der Angestellten, pauschaler Beitrag für geringfügig Beschäftigte (alt)"}
                };

        private static readonly Dictionary<int, string> _beitragsGruppePVBeschreibungen =
                new Dictionary<int, string>()
                {
                    { 0 , "Pflegeversicherung, kein Beitrag"}
                ,   { 1 , "Pflegeversicherung, voller Beitrag"}
                ,   { 2 , "Pflegeversicherung, halber Beitrag"}
                };

        /// <summary>
        /// Inside a static field initializer, GetCurrentMethod is the type initializer, so
        /// DeclaringType resolves to this class and names the logger after it.
        /// </summary>
        private static readonly ILog _log = 
            LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built once when the type is initialized and shared by all instances; field reads only
        /// look it up and never change it.
        /// </summary>
        private static readonly Dictionary<string, FeldSpec> _fieldSpec = GetFieldSpecifications();

        #region IDatenbaustein Members

        /// <summary>
        /// Set only by the constructor. Satz is read through this reference on every field access,
        /// so what each property returns depends on the owner's Satz at the time of the read.
        /// </summary>
        public IDatensatz Owner { get; private set; }

        #endregion
    }
}
