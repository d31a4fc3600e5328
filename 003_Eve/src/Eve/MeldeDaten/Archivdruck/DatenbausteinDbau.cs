/*
 * Reads named fixed-width fields out of a text record. Each of the two classes wraps an IDatensatz
 * owner and a character offset, and exposes one string (or nullable bool) property per field. A
 * getter looks up the field's 1-based start and end position by short name in a static table built
 * once per class. It shifts both positions by Offset, cuts that slice from the owner's current
 * Satz and trims it. Both classes share this pattern and differ in their tables and properties;
 * the first also switches some positions by Owner.Version. Each getter logs any failure and
 * rethrows it as an EveException.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Field reader whose table spans record positions 1 to 93, relative to Offset. Position 33 and
    /// positions 82 to 85 each have two table entries, and getters pick between them by
    /// Owner.Version.
    /// </summary>
    public class DatenbausteinDbau : IDatenbaustein
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="owner">Verweis auf den Besitzer des Datenbausteins</param>
        /// <param name="offset">Zeichenoffset</param>
        public DatenbausteinDbau(IDatensatz owner, int offset)
        {
            // Owner and Offset are stored first. The checks below still run before any field can
            // be read.
            Owner = owner;
            Offset = offset;
            // This test must come before the blank check, because Satz reads Owner.Satz and would
            // fail with a NullReferenceException on a null owner.
            if (owner == null) {
                throw new ArgumentNullException("owner");
            }
            // A null, empty or whitespace-only record is rejected here with
            // InvalidOperationException. Any record with at least one non-blank character passes,
            // whatever its length, so short records fail later in getField instead.
            if (string.IsNullOrWhiteSpace(this.Satz)) {
                throw new InvalidOperationException(
                    "übergebener Datensatz null oder ohne Inhalt");
            }
        }

        /// <summary>
        /// Datensatz, gibt den Inhalt des Datensatzes zurück
        /// </summary>
        private string Satz
        {
            // The class keeps no string of its own. Every field access goes back through the
            // owner, so getters slice whatever Owner.Satz returns at that moment.
            get { return Owner.Satz; }
        }

        /// <summary>
        /// Offset des Feldes (0 = Start des Datensatzes)
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Feldspezifikation
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Positions are 1-based and inclusive, so a field's length is EndPos - StartPos + 1;
            // for example, EG at 23..31 gives 9 characters. Keys must stay distinct, since a
            // duplicate key in the initializer would throw during type initialization. HOEBBG and
            // ABTG both name position 33, and AZSTD and RESERVE both name 82..85.
            return new Dictionary<string, FeldSpec> {
                { "KE",       new FeldSpec(1,  4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                { "KENNZV",   new FeldSpec(5,  5, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KENNZV", "KENNZVERARBEITUNG") },
                { "EZEIT-VOM",new FeldSpec(6, 13, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EZEIT-VOM", "ERSTATTUNGSZEITRAUM-VOM") },
                { "EZEIT-BIS",new FeldSpec(14,21, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EZEIT-BIS", "ERSTATTUNGSZEITRAUM-BIS") },
                { "ARTAB",    new FeldSpec(22,22, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ARTAB", "ART-DER-ABRECHNUNG") },
                { "EG",       new FeldSpec(23,31, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EG", "ENTGELT") },
                { "ARTEG",    new FeldSpec(32,32, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ARTEG", "ARTENTGELT") },
                { "HOEBBG",   new FeldSpec(33,33, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "HOEBBG", "HÖHERE-BBGRV-KBS-GILT") },
                { "ABTG",     new FeldSpec(33,33, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "ABTG", "ABTRETUNG") },
                { "AUSFALLZ", new FeldSpec(34,38, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "AUSFALLZ", "AUSFALLZEIT") },
                { "ARTAUSFALLZ",new FeldSpec(39,39, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ARTAUSFALLZ", "ARTAUSFALLZEIT") },
                { "AZWOECH",  new FeldSpec(40,43, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AZWOECH", "AZEIT-WÖCHENTL") },
                { "AZTGL",    new FeldSpec(44,47, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AZTGL", "AZEIT-TÄGL") },
                { "FBRUTAU",  new FeldSpec(48,56, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FBRUTAU", "FORTGEZAHLTES-BRUTTOARBEITSENTGELT") },
                { "FAGANT",   new FeldSpec(57,65, FeldSpec.Typ.Numerisch, FeldSpec.Art.Kannangabe, "FAGANT", "FORTGEZAHLTE-ARBEITGEBERANTEILE") },
                { "ESATZ",    new FeldSpec(66,70, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ESATZ", "ERSTATTUNGSSATZ") },
                { "EB-U",     new FeldSpec(71,79, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EB-U", "ERSTATTUNGSBETRAG") },
                { "URAU",     new FeldSpec(80,80, FeldSpec.Typ.Numerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "URAU", "URSACHE-DER-ARBEITSUNFÄHIGKEIT") },
                { "AUTG",     new FeldSpec(81,81, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "AUTG", "KENNZEICHEN-AU-TAG") },
                { "AZSTD",    new FeldSpec(82,85, FeldSpec.Typ.Numerisch, FeldSpec.Art.MussangabeUnterBedingungen, "AZSTD", "ANZAHL-STUNDEN-OHNE-ERSTATTUNG") },
                { "RESERVE",  new FeldSpec(82,85, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RESERVE", "RESERVE") },
                { "LAT",      new FeldSpec(86,93, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "LAT", "LETZTER-ARBEITSTAG") }
            };
        }

        /// <summary>
        /// Zugriff auf ein Zeichenfeld
        /// </summary>
        /// <param name="startPos">Anfangsposition (erstes Zeichen=1)</param>
        /// <param name="endPos">Endposition</param>
        /// <returns>das angeforderte getrimmte Feld</returns>
        private string getField(int startPos, int endPos)
        {
            // Offset moves the table positions into the record. With Offset 0, KE (1..4) becomes
            // s=1, e=4; with Offset 10 it becomes s=11, e=14.
            var s = startPos + Offset;
            var e = endPos + Offset;
            if (s < 0) {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            // Offset shifts both ends equally, so this only fires when a table entry's end lies
            // before its start.
            if (s > e) {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // e equal to Satz.Length is accepted, because the slice then ends on the last
            // character. Anything further out is refused with an EveException before Substring
            // runs.
            if (e > this.Satz.Length) {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            // Turns the 1-based inclusive range into Substring's 0-based start and length; s=11,
            // e=14 yields Substring(10, 4). Trim strips padding, so an all-blank field comes back
            // as an empty string, not null.
            return this.Satz.Substring(s - 1, e - s + 1).Trim();
        }

        /// <summary>
        /// Zugriff über den Feldnamen
        /// </summary>
        /// <param name="kurzBezeichnung">Kurzbezeichnung des Feldes</param>
        /// <returns>das angeforderte getrimmte Feld</returns>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // The Dictionary indexer throws KeyNotFoundException for an unknown short name. The
            // calling getter turns that into an EveException like any other failure.
            FeldSpec fs = fieldSpec[kurzBezeichnung];
            return this.getField(fs.StartPos, fs.EndPos);
        }

        /// <summary>
        /// Feld Kennung, Länge 4
        /// </summary>
        public string Kennung
        {
            get
            {
                // Every getter in this class has this shape. The read runs inside try, and any
                // exception, whether from the bounds checks, the table lookup or the owner, is
                // logged with a [Class.Property] tag.
                try {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error($"[DatenbausteinDbau.Kennung] {msg}", ex);
                    // Callers see only EveException from this getter. An EveException already
                    // thrown by getField ends up one level deeper, as InnerException.
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Kennzeichen Verarbeitung, Länge 1
        /// </summary>
        public string KennzeichenVerarbeitung
        {
            get
            {
                try {
                    // One-character numeric field at position 5. It is returned as text, and its
                    // digits are not checked.
                    return GetFieldByKurzBezeichnung("KENNZV");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'KennzeichenVerarbeitung'";
                    log.Error($"[DatenbausteinDbau.KennzeichenVerarbeitung] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Erstattungszeitraum von, Länge 8
        /// </summary>
        public string ErstattungsZeitraumVon
        {
            get
            {
                try {
                    // Both period bounds are returned as raw trimmed text from 6..13 and 14..21.
                    // No date parsing or range check happens here.
                    return GetFieldByKurzBezeichnung("EZEIT-VOM");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ErstattungsZeitraumVon'";
                    log.Error($"[DatenbausteinDbau.ErstattungsZeitraumVon] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Erstattungszeitraum bis, Länge 8
        /// </summary>
        public string ErstattungsZeitraumBis
        {
            get
            {
                try {
                    return GetFieldByKurzBezeichnung("EZEIT-BIS");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ErstattungsZeitraumBis'";
                    log.Error($"[DatenbausteinDbau.ErstattungsZeitraumBis] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Art der Abrechnung, Länge 1
        /// </summary>
        public string ArtDerAbrechnung
        {
            get
            {
                try {
                    return GetFieldByKurzBezeichnung("ARTAB");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ArtDerAbrechnung'";
                    log.Error($"[DatenbausteinDbau.ArtDerAbrechnung] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Entgelt, Länge 9
        /// </summary>
        public string Entgelt
        {
            get
            {
                try {
                    // The 9-character amount stays a string. Any numeric conversion or decimal
                    // scaling is left to the caller.
                    return GetFieldByKurzBezeichnung("EG");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'Entgelt'";
                    log.Error($"[DatenbausteinDbau.Entgelt] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Art des Entgelt, Länge 1
        /// </summary>
        public string ArtDesEntgelt
        {
            get
            {
                try {
                    return GetFieldByKurzBezeichnung("ARTEG");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ArtDesEntgelt'";
                    log.Error($"[DatenbausteinDbau.ArtDesEntgelt] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Höhere Beitragsbemessungsgrenze des Vorjahres gilt, Länge 1
        /// </summary>
        public string HoehereBeitragsBemessGrenzeGueltig
        {
            get
            {
                try {
                    // Only Version 1 reads position 33 as this flag. For any other version the
                    // same position holds Abtretung, and this getter returns null without touching
                    // the record.
                    if (this.Owner.Version == 1) {
                        return GetFieldByKurzBezeichnung("HOEBBG");
                    }
                    return null;
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'HoehereBeitragsBemessGrenzeGueltig'";
                    log.Error($"[DatenbausteinDbau.HoehereBeitragsBemessGrenzeGueltig] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Abtretung, Länge 1
        /// </summary>
        public bool? Abtretung
        {
            get {
                try {
                    // Mirror image of HoehereBeitragsBemessGrenzeGueltig: Version 1 gives null,
                    // and every other version reads position 33.
                    if (this.Owner.Version == 1) {
                        return null;
                    }
                    var istAbgetreten = GetFieldByKurzBezeichnung("ABTG");
                    // After Trim a single space becomes an empty string, so a blank slot yields
                    // null rather than false.
                    if (string.IsNullOrWhiteSpace(istAbgetreten)) {
                        return null;
                    }
                    // The comparison is exact and case-sensitive. "J" gives true, and any other
                    // non-blank value, such as "N" or "j", gives false.
                    return istAbgetreten == "J";
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'Abtretung'";
                    log.Error($"[DatenbausteinDbau.Abtretung] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Ausfallzeit, Länge 5
        /// </summary>
        public string AusfallZeit
        {
            get
            {
                try {
                    // Five-character field at 34..38, returned as trimmed text.
                    return GetFieldByKurzBezeichnung("AUSFALLZ");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'AusfallZeit'";
                    log.Error($"[DatenbausteinDbau.AusfallZeit] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Art der Ausfallzeit, Länge 1
        /// </summary>
        public string ArtDerAusfallZeit
        {
            get
            {
                try {
                    // One-character code at position 39. Its meaning is not interpreted here.
                    return GetFieldByKurzBezeichnung("ARTAUSFALLZ");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ArtDerAusfallZeit'";
                    log.Error($"[DatenbausteinDbau.ArtDerAusfallZeit] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Arbeitszeit wöchentlich, Länge 4
        /// </summary>
        public string ArbeitszeitWoechentlich
        {
            get
            {
                try {
                    // getField uses only the positions, so the Typ and Art stored in the spec are
                    // not enforced. A blank 40..43 returns an empty string whatever the condition.
                    return GetFieldByKurzBezeichnung("AZWOECH");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ArbeitszeitWoechentlich'";
                    log.Error($"[DatenbausteinDbau.ArbeitszeitWoechentlich] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Arbeitszeit täglich, Länge 4
        /// </summary>
        public string ArbeitszeitTaeglich
        {
            get
            {
                try {
                    // Four characters at 44..47, returned as text like the weekly value.
                    return GetFieldByKurzBezeichnung("AZTGL");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ArbeitszeitTaeglich'";
                    log.Error($"[DatenbausteinDbau.ArbeitszeitTaeglich] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Brutto Entgelt fortgezahlt, Länge 9
        /// </summary>
        public string BruttoEntgeltFortgezahlt
        {
            get
            {
                try {
                    // Nine-character amount at 48..56, returned unparsed.
                    return GetFieldByKurzBezeichnung("FBRUTAU");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'BruttoEntgeltFortgezahlt'";
                    log.Error($"[DatenbausteinDbau.BruttoEntgeltFortgezahlt] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Arbeitgeberanteil fortgezahlt, Länge 9
        /// </summary>
        public string ArbeitgeberAnteilFortgezahlt
        {
            get
            {
                try {
                    // The table marks this field Kannangabe. An empty slot comes back as an empty
                    // string, not as an error.
                    return GetFieldByKurzBezeichnung("FAGANT");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ArbeitgeberAnteilFortgezahlt'";
                    log.Error($"[DatenbausteinDbau.ArbeitgeberAnteilFortgezahlt] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Erstattungssatz, Länge 5
        /// </summary>
        public string ErstattungsSatz
        {
            get
            {
                try {
                    // Five characters at 66..70, returned as text with no scaling.
                    return GetFieldByKurzBezeichnung("ESATZ");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ErstattungsSatz'";
                    log.Error($"[DatenbausteinDbau.ErstattungsSatz] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Erstattungsbetrag, Länge 9
        /// </summary>
        public string ErstattungsBeitrag
        {
            get
            {
                try {
                    // Reads EB-U at 71..79, a 9-character amount, as text.
                    return GetFieldByKurzBezeichnung("EB-U");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ErstattungsBeitrag'";
                    log.Error($"[DatenbausteinDbau.ErstattungsBeitrag] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Ursache der Arbeitsunfähigkeit, Länge 1
        /// </summary>
        public string UrsacheArbeitsunfaehigkeit
        {
            get
            {
                try {
                    // Numeric one-character cause code at position 80. A blank value is returned
                    // as an empty string.
                    return GetFieldByKurzBezeichnung("URAU");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'UrsacheArbeitsunfaehigkeit'";
                    log.Error($"[DatenbausteinDbau.UrsacheArbeitsunfaehigkeit] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Kennzeichen erster AuTag gearbeitet, Länge 1
        /// </summary>
        public string KennzeichenErsterAuTagGearbeitet
        {
            get
            {
                try {
                    // Alphanumeric flag at position 81, returned as trimmed text without mapping
                    // to bool.
                    return GetFieldByKurzBezeichnung("AUTG");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'KennzeichenErsterAuTagGearbeitet'";
                    log.Error($"[DatenbausteinDbau.KennzeichenErsterAuTagGearbeitet] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Anzahl Stunden ohne Erstattung, Länge 4
        /// </summary>
        public string AnzahlStundenOhneErstattung
        {
            get
            {
                try {
                    // Version 1 reads the hour count from 82..85. Other versions return null, and
                    // those positions are not read by this getter.
                    if (this.Owner.Version == 1) {
                        return GetFieldByKurzBezeichnung("AZSTD");
                    }
                    return null;
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'AnzahlStundenOhneErstattung'";
                    log.Error($"[DatenbausteinDbau.AnzahlStundenOhneErstattung] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Letzter Arbeitstag, Länge 8
        /// </summary>
        public string LetzterArbeitstag
        {
            get
            {
                try {
                    // LAT ends at position 93, so with Offset k the record needs at least 93 + k
                    // characters. Otherwise this getter fails with an EveException, even if all
                    // earlier fields read fine.
                    return GetFieldByKurzBezeichnung("LAT");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'LetzterArbeitstag'";
                    log.Error($"[DatenbausteinDbau.LetzterArbeitstag] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Verweis auf den Besitzer des Datenbausteins
        /// </summary>
        public IDatensatz Owner { get; private set; }

        /// <summary>
        /// One logger per class, taken from the repository named by EveMain.LogRepositoryName. In a
        /// static initializer, GetCurrentMethod returns the type initializer, whose DeclaringType
        /// is DatenbausteinDbau.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built once at type initialization and shared by every instance. Static fields initialize
        /// in textual order, so log is already set by then.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
    }

    /// <summary>
    /// Same reader pattern as DatenbausteinDbau, with a five-field table covering positions 1 to 23
    /// and no version-dependent fields.
    /// </summary>
    public class DatenbausteinDbaz : IDatenbaustein
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="owner">Verweis auf den Besitzer des Datenbausteins</param>
        /// <param name="offset">Zeichenoffset</param>
        public DatenbausteinDbaz(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;
            // As in the first class, this must come before the Satz test, which dereferences
            // Owner.
            if (owner == null) {
                throw new ArgumentNullException("owner");
            }
            // Only blank records are refused here. A record shorter than 23 + Offset characters is
            // accepted and fails later, on the first field that runs past its end.
            if (string.IsNullOrWhiteSpace(this.Satz)) {
                throw new InvalidOperationException(
                    "übergebener Datensatz null oder ohne Inhalt");
            }
        }

        /// <summary>
        /// Datensatz, gibt den Inhalt des Datensatzes zurück
        /// </summary>
        private string Satz
        {
            // Reads through the owner on every access; the record string is not stored in this
            // object.
            get { return Owner.Satz; }
        }

        /// <summary>
        /// Offset des Feldes (0 = Start des Datensatzes)
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Feldspezifikation
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // The fields lie back to back at 1..4, 5, 6..7, 8..15 and 16..23, so reading
            // ZeitraumEnde needs at least 23 + Offset characters.
            return new Dictionary<string, FeldSpec> {
                { "KE",       new FeldSpec(1,  4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                { "KENNZST",  new FeldSpec(5,  5, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZST", "KENNZSTORNO") },
                { "LEAT",     new FeldSpec(6,  7, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "LEAT", "ART-DER-ZEIT") },
                { "ZRBG",     new FeldSpec(8, 15, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZRBG", "ZEITRAUMBEGINN") },
                { "ZREN",     new FeldSpec(16,23, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZREN", "ZEITRAUMENDE") }
            };
        }

        /// <summary>
        /// Zugriff auf ein Zeichenfeld
        /// </summary>
        /// <param name="startPos">Anfangsposition (erstes Zeichen=1)</param>
        /// <param name="endPos">Endposition</param>
        /// <returns>das angeforderte getrimmte Feld</returns>
        private string getField(int startPos, int endPos)
        {
            // Example: with Offset 5, ZRBG (8..15) becomes s=13 and e=20.
            var s = startPos + Offset;
            var e = endPos + Offset;
            if (s < 0) {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            if (s > e) {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // An end exactly at Satz.Length is valid; one beyond it is refused.
            if (e > this.Satz.Length) {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            // s=13, e=20 becomes Substring(12, 8), and the result is trimmed.
            return this.Satz.Substring(s - 1, e - s + 1).Trim();
        }

        /// <summary>
        /// Zugriff über den Feldnamen
        /// </summary>
        /// <param name="kurzBezeichnung">Kurzbezeichnung des Feldes</param>
        /// <returns>das angeforderte getrimmte Feld</returns>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // An unknown key throws KeyNotFoundException here, which the getter wraps into an
            // EveException.
            FeldSpec fs = fieldSpec[kurzBezeichnung];
            return this.getField(fs.StartPos, fs.EndPos);
        }

        /// <summary>
        /// Feld Kennung, Länge 4
        /// </summary>
        public string Kennung
        {
            get
            {
                // Getters here wrap failures exactly as in the first class, but log under the
                // DatenbausteinDbaz tag.
                try {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error($"[DatenbausteinDbaz.Kennung] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Kennzeichen Storno, Länge 1
        /// </summary>
        public string KennzeichenStorno
        {
            get
            {
                try {
                    // One alphanumeric character at position 5. A blank storno flag comes back as
                    // an empty string, not null.
                    return GetFieldByKurzBezeichnung("KENNZST");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'KennzeichenStorno'";
                    log.Error($"[DatenbausteinDbaz.KennzeichenStorno] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Angaben zur gemeldeten Zeit, Länge 2
        /// </summary>
        public string AngabenZurGemeldetenZeit
        {
            get
            {
                try {
                    // Two-digit code at 6..7, returned as text; leading zeros survive because
                    // nothing is parsed.
                    return GetFieldByKurzBezeichnung("LEAT");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'AngabenZurGemeldetenZeit'";
                    log.Error($"[DatenbausteinDbaz.AngabenZurGemeldetenZeit] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Zeitraum Beginn, Länge 8
        /// </summary>
        public string ZeitraumBeginn
        {
            get
            {
                try {
                    // Eight characters at 8..15, returned unparsed.
                    return GetFieldByKurzBezeichnung("ZRBG");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ZeitraumBeginn'";
                    log.Error($"[DatenbausteinDbaz.ZeitraumBeginn] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Feld Zeitraum Ende, Länge 8
        /// </summary>
        public string ZeitraumEnde
        {
            get
            {
                try {
                    // Eight characters at 16..23, the last field of this table.
                    return GetFieldByKurzBezeichnung("ZREN");
                }
                catch (Exception ex) {
                    string msg = "Fehler beim Zugriff auf 'ZeitraumEnde'";
                    log.Error($"[DatenbausteinDbaz.ZeitraumEnde] {msg}", ex);
                    throw new EveException(msg, ex);
                }
            }
        }

        /// <summary>
        /// Verweis auf den Besitzer des Datenbausteins
        /// </summary>
        public IDatensatz Owner { get; private set; }

        /// <summary>
        /// Separate logger for this class, so its messages carry the DatenbausteinDbaz type name.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This class's own table, independent of the one in DatenbausteinDbau even though both use
        /// the key KE.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
    }
}
