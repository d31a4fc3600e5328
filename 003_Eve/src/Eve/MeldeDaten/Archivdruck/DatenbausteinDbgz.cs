/*
 * Reads a fixed-width block of 95 characters from the owning record's text at a given offset and
 * returns its named fields as trimmed strings. The positions come from a static field table
 * (1-based, inclusive), and error ids resolve through a static error table to a field key and a
 * German message. Every access runs from a getter or GetFehlerInfo through
 * GetFieldByKurzBezeichnung into GetField, which adds Offset, checks bounds and slices Owner.Satz.
 * The reserve fields RES1–RES11 appear only in the table and have no getter. Getters wrap failures
 * in EveException after logging them, while GetFehlerInfo yields null.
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
    /// Holds only a reference to the owner and an offset; the record text is looked up through
    /// Owner on each read.
    /// </summary>
    public class DatenbausteinDbgz : IDatenbaustein
    {
        /// <summary>
        /// The class-wide log4net logger, taken from the EveMain.LogRepositoryName repository at
        /// type initialization.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Start and end are 1-based and inclusive. Most fields span six positions, ZRBG and ZREN
        /// span eight, and KENNZST, KENNZGLZ and RES11 span one. The keys match the short names
        /// given to FeldSpec and are what the getters and error entries refer to.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
            {
                { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                { "KENNZST", new FeldSpec(5, 5, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KENNZST", "KENNZ-STORNO") },
                { "KENNZGLZ", new FeldSpec(6, 6, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "KENNZGLZ", "KENNZEICHEN-GLEITZONE") },
                { "GAEG", new FeldSpec(7, 12, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "GAEG", "LAUFENDES GESAMT-ENTGELT") },
                { "EGAEG", new FeldSpec(13, 18, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EGAEG", "EINMALIG GEZAHLTES GESAMT-ENTGELT") },
                { "RES1", new FeldSpec(19, 24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES1", "RESERVE") },
                { "ZRBG", new FeldSpec(25, 32, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZRBG", "ZEITRAUM-BEGINN") },
                { "ZREN", new FeldSpec(33, 40, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZREN", "ZEITRAUM-ENDE") },
                { "RES2", new FeldSpec(41, 46, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES2", "RESERVE") },
                { "RES3", new FeldSpec(47, 52, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES3", "RESERVE") },
                { "RES4", new FeldSpec(53, 58, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES4", "RESERVE") },
                { "RES5", new FeldSpec(59, 64, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES5", "RESERVE") },
                { "RES6", new FeldSpec(65, 46, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES6", "RESERVE") },
                { "RES7", new FeldSpec(71, 46, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES7", "RESERVE") },
                { "RES8", new FeldSpec(77, 46, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES8", "RESERVE") },
                { "RES9", new FeldSpec(83, 46, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES9", "RESERVE") },
                { "RES10", new FeldSpec(89, 94, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES10", "RESERVE") },
                { "RES11", new FeldSpec(95, 95, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES11", "RESERVE") }
            };
        }

        /// <summary>
        /// Maximum EndPos over the table, computed on each call. RES11's 95 is the highest, which
        /// matches the length given in DBGZ910.
        /// </summary>
        private static int DatenbausteinLaenge => FieldSpec.Select(x => x.Value.EndPos).Max();

        /// <summary>
        /// Presence comes from the caller's istVorhanden predicate. The length delegate always
        /// answers 95, whatever record it is given.
        /// </summary>
        public static DatenbausteinInfo<T> CreateInfo<T>(Func<T, bool> istVorhanden) where T : IDatensatz
        {
            return new DatenbausteinInfo<T>(istVorhanden, rec => DatenbausteinLaenge)
            {
                Kennzeichen = "DBGZ",
                Datentyp = typeof (DatenbausteinDbgz)
            };
        }

        /// <summary>
        /// Offset moves every table position. With offset 50, for example, KENNZST at 5 is read
        /// from character 55.
        /// </summary>
        public DatenbausteinDbgz(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            // Checked before Satz is touched, because Satz goes through Owner.
            if (owner == null) throw new ArgumentNullException(nameof(owner));
            // Only null or blank text is refused here. Short text is accepted, and an out-of-range
            // field read fails later in GetField.
            if (string.IsNullOrWhiteSpace(Satz)) throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
        }

        private string Satz => Owner.Satz;

        /// <summary>
        /// Only the constructor sets this, without a check; bounds are checked per read.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// The shared field table, built once when the type initializes.
        /// </summary>
        private static readonly Dictionary<string, FeldSpec> FieldSpec = GetFieldSpecifications();

        #region Fehlerbeschreibungen

        /// <summary>
        /// The shared error table, built once when the type initializes.
        /// </summary>
        private static readonly Dictionary<string, FehlerSpezifikation> FehlerSpez = GetFehlerSpezifikation();

        /// <summary>
        /// Ids must be unique or type initialization fails. All field keys named here (KE, KENNZST,
        /// KENNZGLZ, GAEG, EGAEG, ZRBG, ZREN) exist in FieldSpec.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            // ReSharper disable StringLiteralTypo
            return new Dictionary<string, FehlerSpezifikation>
            {
                { "DBGZ001", new FehlerSpezifikation("DBGZ001", "KE", "Zulässig ist „DBGZ“.") },

                { "DBGZ910", new FehlerSpezifikation("DBGZ910", "KE", "Zulässig ist nur die Datenlänge 95.") },

                { "DBGZ010", new FehlerSpezifikation("DBGZ010", "KENNZST", "Zulässig ist „N“ oder „J“.") },

                { "DBGZ020", new FehlerSpezifikation("DBGZ020", "KENNZGLZ", "Zulässig sind nur numerische Zeichen.") },
                { "DBGZ021", new FehlerSpezifikation("DBGZ021", "KENNZGLZ", "Zulässig sind nur die Werte 1 oder 2.") },

                { "DBGZ030", new FehlerSpezifikation("DBGZ030", "GAEG", "Zulässig sind nur numerische Zeichen.") },
                { "DBGZ031", new FehlerSpezifikation("DBGZ031", "GAEG", "Bei Wert 1 im Feld „KENNZGLZ“ ist die Grundstellung nicht zulässig.") },
                { "DBGZ032", new FehlerSpezifikation("DBGZ032", "GAEG", "Bei Wert 2 im Feld „KENNZGLZ“ ist die Grundstellung nicht zulässig.") },

                { "DBGZ040", new FehlerSpezifikation("DBGZ040", "EGAEG", "Zulässig sind nur numerische Zeichen.") },

                { "DBGZ060", new FehlerSpezifikation("DBGZ060", "ZRBG", "Zulässig sind nur numerische Zeichen.") },
                { "DBGZ061", new FehlerSpezifikation("DBGZ061", "ZRBG", "Zulässig sind logisch richtige Datumsangaben.") },
                { "DBGZ062", new FehlerSpezifikation("DBGZ062", "ZRBG", "„ZRBG“ darf nicht vor dem 01.01.2012 liegen.") },

                { "DBGZ070", new FehlerSpezifikation("DBGZ070", "ZREN", "Zulässig sind nur numerische Zeichen.") },
                { "DBGZ072", new FehlerSpezifikation("DBGZ072", "ZREN", "Ist Feld nicht auf Grundstellung, muss ein logisch richtiges Datum vorhanden sein.") },
                { "DBGZ073", new FehlerSpezifikation("DBGZ073", "ZREN", "Bei MG 10 (Stelle 076-077 im DSKK) ist nur Grundstellung zulässig.") },
                { "DBGZ074", new FehlerSpezifikation("DBGZ074", "ZREN", "Bei MG 30 oder 40 (im DSKK) ist Grundstellung nicht zulässig.") },
                { "DBGZ075", new FehlerSpezifikation("DBGZ075", "ZREN", "Bei MG 30 oder 40 (im DSKK) muss ZREN >= sein als ZRGB.") }

            };
            // ReSharper restore StringLiteralTypo
        }

        #endregion

        #region Felddefinitionen

        /// <summary>
        /// Resolves an error id into a FehlerInfo made of "DBGZ", the field's long name, the
        /// message, the id and the field's trimmed record text. Example: "DBGZ060" names ZRBG, so
        /// the long name is "ZEITRAUM-BEGINN" and the text is positions 25–32 plus Offset.
        /// </summary>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            try
            {
                FehlerSpezifikation spez;
                // A missing id leaves spez null. A null id throws inside TryGetValue and is
                // absorbed by the catch.
                FehlerSpez.TryGetValue(fehlerId, out spez);
                if (spez != null)
                {
                    var langbez = FieldSpec[spez.FeldKuerzel].Langbezeichnung;
                    // This is the field's value from the record. A record too short for it ends
                    // the lookup with null.
                    var kurzbez = GetFieldByKurzBezeichnung(spez.FeldKuerzel);
                    return new FehlerInfo("DBGZ", langbez, spez.Beschreibung, fehlerId, kurzbez);
                }
            }
            catch
            {
                // Abfangen von Fehlern bei der Zuordnung, die ist nämlich Schrott und deswegen reicht es aus einfach nil zu liefern und nichts zu tun ...
            }
            // Result for unknown ids and for every exception caught above.
            return null;
        }

        /// <summary>
        /// Adds Offset, validates, then slices and trims. Example: GAEG 7–12 at offset 0 gives
        /// start 7 and ende 12, so Substring(6, 6).
        /// </summary>
        private string GetField(int startPos, int endPos)
        {
            var start = startPos + Offset;
            var ende = endPos + Offset;
            // A start before the text, a start after the end, or an end past Satz each raise their
            // own EveException.
            if (start < 0) throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            if (start > ende) throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            if (ende > Satz.Length) throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");

            // start - 1 makes the index 0-based, and ende - start + 1 counts both ends, so
            // one-position fields such as KENNZST have length 1.
            return Satz.Substring(start - 1, ende - start + 1).Trim();
        }

        /// <summary>
        /// An unknown key throws KeyNotFoundException from the dictionary.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var feldSpez = FieldSpec[kurzBezeichnung];
            return GetField(feldSpez.StartPos, feldSpez.EndPos);
        }

        #endregion

        #region Felddeskriptoren (this indexer like VB)

        /// <summary>
        /// Shared getter pattern: read by key, and on failure log at error level and rethrow as
        /// EveException with the cause inside.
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
                    Log.Error("[DatenbausteinDbgz.Kennung] Fehler beim Zugriff auf 'Kennung'", e);
                    throw new EveException("Fehler beim Zugriff auf 'Kennung'", e);
                }
            }
        }

        /// <summary>
        /// Position 5, trimmed text.
        /// </summary>
        public string KennzStorno
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KENNZST");
                }
                catch (Exception e)
                {
                    Log.Error("[DatenbausteinDbgz.KennzStorno] Fehler beim Zugriff auf 'KennzStorno'", e);
                    throw new EveException("Fehler beim Zugriff auf 'KennzStorno'", e);
                }
            }
        }

        /// <summary>
        /// Position 6. The table marks it numeric, but it is returned as text and not converted.
        /// </summary>
        public string KennzGlz
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KENNZGLZ");
                }
                catch (Exception e)
                {
                    Log.Error("[DatenbausteinDbgz.KennzGlz] Fehler beim Zugriff auf 'KennzGlz'", e);
                    throw new EveException("Fehler beim Zugriff auf 'KennzGlz'", e);
                }
            }
        }

        /// <summary>
        /// Positions 7–12 as trimmed text, with no numeric parsing.
        /// </summary>
        public string LaufendesGesamtEntgelt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("GAEG");
                }
                catch (Exception e)
                {
                    Log.Error("[DatenbausteinDbgz.LaufendesGesamtEntgelt] Fehler beim Zugriff auf 'LaufendesGesamtEntgelt'", e);
                    throw new EveException("Fehler beim Zugriff auf 'LaufendesGesamtEntgelt'", e);
                }
            }
        }

        /// <summary>
        /// Positions 13–18, handled like LaufendesGesamtEntgelt.
        /// </summary>
        public string EinmaligGezahltesGesamtEntgelt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("EGAEG");
                }
                catch (Exception e)
                {
                    Log.Error("[DatenbausteinDbgz.EinmaligGezahltesGesamtEntgelt] Fehler beim Zugriff auf 'EinmaligGezahltesGesamtEntgelt'", e);
                    throw new EveException("Fehler beim Zugriff auf 'EinmaligGezahltesGesamtEntgelt'", e);
                }
            }
        }

        /// <summary>
        /// Positions 25–32 as raw text, not parsed into a date.
        /// </summary>
        public string ZeitraumBeginn
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZRBG");
                }
                catch (Exception e)
                {
                    Log.Error("[DatenbausteinDbgz.ZeitraumBeginn] Fehler beim Zugriff auf 'ZeitraumBeginn'", e);
                    throw new EveException("Fehler beim Zugriff auf 'ZeitraumBeginn'", e);
                }
            }
        }

        /// <summary>
        /// Positions 33–40, the furthest any getter reads, so the getters need only Offset + 40
        /// characters of Satz.
        /// </summary>
        public string ZeitraumEnde
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZREN");
                }
                catch (Exception e)
                {
                    Log.Error("[DatenbausteinDbgz.ZeitraumEnde] Fehler beim Zugriff auf 'ZeitraumEnde'", e);
                    throw new EveException("Fehler beim Zugriff auf 'ZeitraumEnde'", e);
                }
            }
        }
        #endregion

        /// <summary>
        /// Only the constructor sets this, and it does so ahead of the null check.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
