/*
 * Reads the fields of one fixed-width record block out of a text line that an owning IDatensatz
 * holds, starting at a given offset within that line. A static table maps each field's short name
 * to its 1-based inclusive start and end columns. Every public property looks up its entry, shifts
 * the columns by Offset, cuts out that substring and trims it. Failures are logged and rethrown as
 * EveException. Two fields depend on the owner's Version: the last working day is read only in
 * version 1, and the expected delivery date only in other versions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Never copies the record text; every field access reads the owner's current Satz again, so
    /// the owner must keep it valid for as long as this object is used.
    /// </summary>
    public class DatenbausteinDbbt : IDatenbaustein
    {
        #region Field

        /// <summary>
        /// One logger shared by every instance, so each property error is logged with a prefix
        /// naming the class and the property.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built once when the type is initialised and then only read. A short name missing from it
        /// makes the dictionary lookup throw, and the calling property wraps that error.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <summary>
        /// Forwards to the owner on each read, which is why the constructor must have a non-null
        /// owner before this is used.
        /// </summary>
        private string Satz
        {
            get { return Owner.Satz; }
        }

        #endregion

        #region Konstruktoren/Destruktoren/Initialisierung

        /// <summary>
        /// Offset is the column before the block starts. It is added to every 1-based field
        /// position, so an offset of 0 makes field columns equal line columns.
        /// </summary>
        public DatenbausteinDbbt(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            // This check must come before the Satz check below, because Satz dereferences Owner
            // and would fail first if Owner were null.
            if (owner == null)
                throw new ArgumentNullException("owner");

            // A line that is empty or only whitespace is rejected here. A line that is merely too
            // short is only caught later, when a field past its end is read.
            if (String.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
        }

        #endregion

        /// <summary>
        /// Fixed at construction; getField adds it to every start and end column.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Liefert die im jeweiligen Datensatz benutzten Felder und ihre Positionen.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Positions are 1-based and inclusive, so a field's width is endPos - startPos + 1
            // (EZEIT-VOM: 13 - 6 + 1 = 8 characters). LETZTAT and RESERVE cover the same columns
            // 23–30; only LetzterArbeitstag reads them, and only in version 1.
            var result = new Dictionary<string, FeldSpec>
            {
                { "KE", new FeldSpec(startPos:  1, endPos:   4, typ: FeldSpec.Typ.AlphaNumerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "KE", langBezeichnung: "KENNUNG") },
                { "KENNST", new FeldSpec(startPos:  5, endPos:  5, typ: FeldSpec.Typ.AlphaNumerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "KENNST", langBezeichnung: "KENNZSTORNO") },
                { "EZEIT-VOM", new FeldSpec(startPos:  6, endPos:  13, typ: FeldSpec.Typ.Numerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "EZEIT-VOM", langBezeichnung: "ERSTATTUNGSZEITRAUM-VOM") },
                { "EZEIT-BIS", new FeldSpec(startPos: 14, endPos:  21, typ: FeldSpec.Typ.Numerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "EZEIT-BIS", langBezeichnung: "ERSTATTUNGSZEITRAUM-BIS") },
                { "ARTAB", new FeldSpec(startPos: 22, endPos: 22, typ: FeldSpec.Typ.Numerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "ARTAB", langBezeichnung: "ART-DER-ABRECHNUNG") },
                { "LETZTAT", new FeldSpec(startPos: 23, endPos: 30, typ: FeldSpec.Typ.Numerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "LETZTAT", langBezeichnung: "LETZTER-ARBEITSTAG") },
                { "RESERVE", new FeldSpec(startPos: 23, endPos: 30, typ: FeldSpec.Typ.AlphaNumerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "RESERVE", langBezeichnung: "RESERVE") },
                { "FBRUTAU", new FeldSpec(startPos: 31, endPos: 39, typ: FeldSpec.Typ.Numerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "FBRUTAU", langBezeichnung: "FORTGEZAHLTES-BRUTTOARBEITSENTGELT") },
                { "FAGANT", new FeldSpec(startPos: 40, endPos: 48, typ: FeldSpec.Typ.Numerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "FAGANT", langBezeichnung: "FORTGEZAHLTE-ARBEITGEBERANTEILE") },
                { "ESATZ", new FeldSpec(startPos: 49, endPos: 53, typ: FeldSpec.Typ.Numerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "ESATZ", langBezeichnung: "ERSTATTUNGSSATZ") },
                { "EB-U", new FeldSpec(startPos: 54, endPos: 62, typ: FeldSpec.Typ.Numerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "EB-U", langBezeichnung: "ERSTATTUNGSBETRAG") },
                { "ARTBV", new FeldSpec(startPos: 63, endPos: 63, typ: FeldSpec.Typ.Numerisch, art: FeldSpec.Art.Mussangabe, kurzBezeichnung: "ARTBV", langBezeichnung: "ART DES BESCHÄFTIGUNGSVERBOTES") },
                { "MUTEN", new FeldSpec(startPos: 64, endPos: 71, typ: FeldSpec.Typ.Numerisch, art: FeldSpec.Art.Kannangabe, kurzBezeichnung: "MUTEN", langBezeichnung: "MUTMASSLICHER ENTBINDUNGSTAG") }
            };
            // Callers hold this instance only through the static field, so it is created once and
            // not modified afterwards.
            return result;
        }

        #region Feldzugriff

        /// <summary>
        /// Converts the 1-based, inclusive columns to a zero-based Substring call. With Offset 10
        /// and the field 6..13, the absolute columns are 16..23, n = 8 and Substring(15, 8) returns
        /// line characters 16 through 23. The result is trimmed, so a field of only spaces comes
        /// back as an empty string.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            // Test auf gueltige Ein/Ausgabe
            var startPosAbsolut = startPos + Offset;
            var endPosAbsolut = endPos + Offset;

            // Each of these guards raises EveException rather than letting Substring raise its own
            // range exception.
            if (startPosAbsolut < 0)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");

            if (startPosAbsolut > endPosAbsolut)
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");

            // Because the end column is inclusive and 1-based, it may equal Satz.Length. With a
            // line of 71 characters and Offset 0, MUTEN (64..71) still passes this check.
            if (endPosAbsolut > Satz.Length)
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            var n = endPosAbsolut - startPosAbsolut + 1;
            // Trim removes leading and trailing padding, so numeric fields come back without
            // surrounding blanks but keep any leading zeros.
            var s = Satz.Substring(startPosAbsolut - 1, n).Trim();
            return s;
        }

        /// <summary>
        /// Liefert den String von Position 'startPos' bis Position 'endPos'.
        /// </summary>
        /// <param name="kurzBezeichnung">kurz Bezeichnung</param>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // Throws KeyNotFoundException for an unknown short name; the public properties catch
            // that like any other error.
            var fs = fieldSpec[kurzBezeichnung];
            return getField(fs.StartPos, fs.EndPos);
        }

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Each property below follows one pattern. It reads one field as a trimmed string, logs
        /// any failure with its own name, and rethrows it as EveException with the original error
        /// as the inner exception.
        /// </summary>
        public string Kennung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatenbausteinDbbt.Kennung] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string KennzeichenStorno
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KENNST");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'KennzeichenStorno'";
                    log.Error("[DatenbausteinDbbt.KennzeichenStorno] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string ErstattungsZeitraumVon
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("EZEIT-VOM");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'ErstattungsZeitraumVon'";
                    log.Error("[DatenbausteinDbbt.ErstattungsZeitraumVon] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string ErstattungsZeitraumBis
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("EZEIT-BIS");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'ErstattungsZeitraumBis'";
                    log.Error("[DatenbausteinDbbt.ErstattungsZeitraumBis] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string ArtDerAbrechnung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ARTAB");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'ArtDerAbrechnung'";
                    log.Error("[DatenbausteinDbbt.ArtDerAbrechnung] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string LetzterArbeitstag
        {
            get
            {
                try
                {
                    // Reads Owner.Version on every access, so the result follows the owner's
                    // current version rather than the one at construction.
                    var version = Owner.Version;
                    switch (version)
                    {
                        // Columns 23–30 are read as the last working day only in version 1.
                        case 1:
                            return GetFieldByKurzBezeichnung("LETZTAT");
                        // Every other version returns null rather than an empty string, so callers
                        // can tell "not in this version" apart from a blank field.
                        default:
                            return null;
                    }
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'LetzterArbeitstag'";
                    log.Error("[DatenbausteinDbbt.LetzterArbeitstag] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        /// <summary>
        /// Numeric fields such as this one come back as raw digit strings; no number is parsed
        /// here.
        /// </summary>
        public string BruttoEntgeltFortgezahlt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("FBRUTAU");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'BruttoEntgeltFortgezahlt'";
                    log.Error("[DatenbausteinDbbt.BruttoEntgeltFortgezahlt] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string ArbeitgeberAnteilFortgezahlt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("FAGANT");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'ArbeitgeberAnteilFortgezahlt'";
                    log.Error("[DatenbausteinDbbt.ArbeitgeberAnteilFortgezahlt] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string ErstattungsSatz
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ESATZ");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'ErstattungsSatz'";
                    log.Error("[DatenbausteinDbbt.ErstattungsSatz] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string ErstattungsBetrag
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("EB-U");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'ErstattungsBetrag'";
                    log.Error("[DatenbausteinDbbt.ErstattungsBetrag] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        public string ArtDesBeschaeftigungsVerbots
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ARTBV");
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'ArtDesBeschaeftigungsVerbots'";
                    log.Error("[DatenbausteinDbbt.ArtDesBeschaeftigungsVerbots] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        /// <summary>
        /// Works the opposite way from LetzterArbeitstag: version 1 yields null, and every other
        /// version reads columns 64–71.
        /// </summary>
        public DateTime? MutmasslicherEntbindungstag
        {
            get
            {
                try
                {
                    var version = Owner.Version;
                    switch (version)
                    {
                        case 1:
                            return null;
                        default:
                            // MUTEN is the only optional field in the table, so after trimming it
                            // may be blank.
                            var muten = GetFieldByKurzBezeichnung("MUTEN");
                            // A blank field yields null instead of a parse error.
                            if (String.IsNullOrEmpty(muten))
                                return null;
                            // The text must be exactly eight digits in year, month, day order.
                            // Anything else makes ParseExact throw FormatException, which the
                            // catch below logs and wraps.
                            return DateTime.ParseExact(muten, "yyyyMMdd", CultureInfo.CurrentCulture);
                    }
                }
                catch (Exception e)
                {
                    const string text = "Fehler beim Zugriff auf 'MutmasslicherEntbindungstag'";
                    log.Error("[DatenbausteinDbbt.MutmasslicherEntbindungstag] " + text, e);
                    throw new EveException(text, e);
                }
            }
        }

        /// <summary>
        /// The setter is private and only the constructor calls it, so the owner stays fixed for
        /// the object's lifetime; its Satz and Version are still read again on every field access.
        /// </summary>
        public IDatensatz Owner { get; private set; }

        #endregion
    }
}
