/*
 * Reads one fixed-width segment out of the owning record's text, starting at a given offset, and
 * exposes each field as a trimmed string. A static table maps each short name to 1-based,
 * inclusive start and end positions. Every public property looks up its key, cuts that span out of
 * Owner.Satz shifted by Offset, and turns any failure into a logged EveException. The segment's
 * own 208 characters end with a two-digit count. That count decides how many DatenbausteinDbrgw
 * segments of fixed length follow directly behind it, and their absolute offsets are computed once
 * and handed to new DatenbausteinDbrgw instances that read the same record text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using NHibernate.Engine;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    public class DatenbausteinDbrg : IDatenbaustein
    {
        /// <summary>
        /// log4net logger in the EveMain.LogRepositoryName repository, named after this class;
        /// every property getter writes its failure here before rethrowing.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName,
            MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built once when the type is initialised and shared by all instances. Positions are
        /// relative to the segment start, so the same table serves any Offset. Characters 21 to 25
        /// are covered by no entry and cannot be read through a property.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// Absolute offsets of the appended segments, filled on the first read of DbrgwPositions
        /// and reused afterwards; null means not yet computed.
        /// </summary>
        private int[] dbrgwPositions_ = null;

        /// <summary>
        /// Only two things are checked here: that an owner exists and that its record text is not
        /// blank. Neither Offset nor the record length is checked, so a segment placed beyond the
        /// end of the text fails only when a field is read.
        /// </summary>
        public DatenbausteinDbrg(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;
            // Owner is assigned before this check, but Satz dereferences Owner, so this null test
            // has to stay ahead of the Satz test; otherwise a null owner would raise a
            // NullReferenceException instead of ArgumentNullException.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            if (String.IsNullOrWhiteSpace(Satz))
            {
                throw new InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
            }
        }

        /// <summary>
        /// Nothing is cached here: every field read goes back to Owner.Satz.
        /// </summary>
        private string Satz
        {
            get { return Owner.Satz; }
        }

        /// <summary>
        /// Number of record characters that lie before this segment; it is added to every 1-based
        /// field position.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Length of the segment's own fields, KE through ANRG at positions 1 to 208.
        /// DbrgwPositions adds it to Offset to find where the first appended segment starts.
        /// </summary>
        public static int GetBaseLength()
        {
            return 208;
        }

        /// <summary>
        /// Erstellt eine <see cref="Dictionary{TKey,TValue}"/> mit den Spezifikationen
        /// für die Felder des <see cref="DatenbausteinDbrg"/>. Key ist dabei die Kurzbezeichnung.
        /// </summary>
        /// <returns>Die Feld-Spezifikationen.</returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Only StartPos and EndPos of these entries are used in this class. ZRBG and ZREN span
            // 8 characters each (5–12 and 13–20), and ANRG occupies the last two positions of the
            // 208.
            return new Dictionary<string, FeldSpec>
            {
                { "KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                { "ZRBG", new FeldSpec(5, 12, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZRBG", "ZEITRAUMBEGINN") },
                { "ZREN", new FeldSpec(13, 20, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZREN", "ZEITRAUMENDE") },
                { "WG", new FeldSpec(26, 26, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "WG", "WAEHRUNGSKENNZ") },
                { "EG", new FeldSpec(27, 32, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EG", "ENTGELT") },
                { "BYGR", new FeldSpec(33, 36, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "BYGR", "BEITRAGSGRUPPE") },
                { "BBNRAG", new FeldSpec(37, 51, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAG", "BBNR-AG") },
                { "BBNRKK", new FeldSpec(52, 66, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRKK", "BBNR-KK") },
                { "NABE1", new FeldSpec(67, 94, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "NABE1", "NAMEBETRIEB-1") },
                { "NABE2", new FeldSpec(95, 122, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "NABE2", "NAMEBETRIEB-2") },
                { "STR", new FeldSpec(123, 150, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "STR", "STRASSE") },
                { "PLZ", new FeldSpec(151, 155, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "PLZ", "POSTLEITZAHL") },
                { "OT", new FeldSpec(156, 187, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "OT", "ORT") },
                { "PZB", new FeldSpec(188, 206, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "PZB", "PZB") },
                { "ANRG", new FeldSpec(207, 208, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ANRG", "ZAEHLER") },
            };
        }

        /// <summary>
        /// Liest den angegebenen Bereich des Satzes aus.
        /// <param name="startPos">Anfang des einzulesenden Bereichs (Feld).</param>
        /// <param name="endPos">Ende des einzulesenden Bereichs (Feld).</param>
        /// </summary>
        /// <exception cref="EveException">
        /// Wenn eine der folgenden Bedingungen zutrifft:
        /// 1. startPos kleiner Null
        /// 2. startPos größer als endPos
        /// 3. endPos Größer Satzlänge
        /// </exception>
        /// <returns>Den Wert des angegebenen Bereichs.</returns>
        private string getField(int startPos, int endPos)
        {
            // Der Satz/String ist abhängig von einem Offset.
            int start = startPos + Offset;
            // Both ends are shifted by the same Offset, so the field width endPos - startPos + 1
            // stays the same wherever the segment sits in the record.
            int end = endPos + Offset;
            if (start < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }

            if (start > end)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }

            // end equal to Satz.Length is allowed because end names the last character to read,
            // counted from 1; anything past the text throws.
            if (end > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }

            // Converting from 1-based, inclusive positions: the substring begins at start - 1 and
            // has length end - start + 1. Example: ZRBG (5, 12) with Offset 10 gives start 15 and
            // end 22, so Substring(14, 8) returns the 15th to 22nd character. Trim strips padding
            // on both sides, so an all-blank field returns an empty string rather than failing.
            return Satz.Substring(start - 1, (end - start) + 1).Trim();
        }

        /// <summary>
        /// A key missing from fieldSpec throws KeyNotFoundException; the calling property wraps it
        /// in an EveException like any range error.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            FeldSpec spec = fieldSpec[kurzBezeichnung];
            return getField(spec.StartPos, spec.EndPos);
        }

        /// <summary>
        /// Builds the absolute offsets lazily. The first appended segment starts right after the
        /// 208 base characters, and each further one starts DatenbausteinDbrgw.GetLength() (206)
        /// characters later. Example: Offset 0 and ANRG "02" give 208 and 414, so the first
        /// DatenbausteinDbrgw reads its position 1 from the 209th character.
        /// </summary>
        private int[] DbrgwPositions
        {
            get
            {
                if (dbrgwPositions_ == null)
                {
                    // If ANRG is not a number, this throws an EveException before the array is
                    // assigned, so the cache stays null and the next access tries again.
                    int count = AnzahlAngehaengterDatenbausteine;
                    dbrgwPositions_ = new int[count];
                    int length = Eve.MeldeDaten.Archivdruck.DatenbausteinDbrgw.GetLength();
                    int currPos = Offset + GetBaseLength();
                    for (int i = 0; i < count; i++)
                    {
                        dbrgwPositions_[i] = currPos;
                        currPos += length;
                    }
                }

                return dbrgwPositions_;
            }
        }

        /// <summary>
        /// Equals the parsed ANRG value; reading it can throw, because it triggers the position
        /// computation.
        /// </summary>
        public int AnzahlDatenbausteineDbrgw
        {
            get { return DbrgwPositions.Length; }
        }

        /// <summary>
        /// Each call creates a new wrapper over the same owner. An index outside 0 to count - 1
        /// yields null rather than an exception, so callers must check the result.
        /// </summary>
        public DatenbausteinDbrgw DatenbausteinDbrgw(int i)
        {
            if (i >= 0 && i < AnzahlDatenbausteineDbrgw)
            {
                return new DatenbausteinDbrgw(Owner, DbrgwPositions[i]);
            }

            return null;
        }

        /// <summary>
        /// All getters below follow the same pattern: look up the key, read and trim the span, and
        /// on any exception log it under the property name and throw an EveException carrying the
        /// original as inner exception.
        /// </summary>
        public string Kennung // "DBRG"
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error($"[DatenbausteinDbrg.Kennung] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string ZeitraumBeginn // "YYYYMMDD"
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZRBG");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'ZeitraumBeginn'";
                    log.Error($"[DatenbausteinDbrg.ZeitraumBeginn] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string ZeitraumEnde // "YYYYMMDD"
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZREN");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'ZeitraumEnde'";
                    log.Error($"[DatenbausteinDbrg.ZeitraumEnde] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string Waehrungskennzeichen // "E"
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("WG");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Waehrungskennzeichen'";
                    log.Error($"[DatenbausteinDbrg.Waehrungskennzeichen] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        /// <summary>
        /// Returned as the raw trimmed characters of positions 27 to 32; no numeric parsing happens
        /// here.
        /// </summary>
        public string Entgelt
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("EG");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Entgelt'";
                    log.Error($"[DatenbausteinDbrg.Entgelt] {message}", e);
                    throw new EveException(message, e);
                }

            }
        }

        public string BeitragsgruppeAnlage1
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BYGR");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'BeitragsgruppeAnlage1'";
                    log.Error($"[DatenbausteinDbrg.BeitragsgruppeAnlage1] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string BetriebsNrArbeitgebers
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BBNRAG");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'BetriebsNrArbeitgebers'";
                    log.Error($"[DatenbausteinDbrg.BetriebsNrArbeitgebers] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string BetriebsNrKrankenkasse
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BBNRKK");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'BetriebsNrKrankenkasse'";
                    log.Error($"[DatenbausteinDbrg.BetriebsNrKrankenkasse] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string Betriebsname1
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("NABE1");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Betriebsname1'";
                    log.Error($"[DatenbausteinDbrg.Betriebsname1] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string Betriebsname2
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("NABE2");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Betriebsname2'";
                    log.Error($"[DatenbausteinDbrg.Betriebsname2] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string Strasse
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("STR");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Strasse'";
                    log.Error($"[DatenbausteinDbrg.Strasse] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string Postleitzahl
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("PLZ");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Postleitzahl'";
                    log.Error($"[DatenbausteinDbrg.Postleitzahl] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string Ort
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("OT");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Ort'";
                    log.Error($"[DatenbausteinDbrg.Ort] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string Pzb
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("PZB");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Pzb'";
                    log.Error($"[DatenbausteinDbrg.Pzb] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        /// <summary>
        /// Only this field is parsed to an int. "03" gives 3, while a blank field trims to "", so
        /// Int32.Parse fails, and the caller sees that as an EveException.
        /// </summary>
        public int AnzahlAngehaengterDatenbausteine
        {
            get
            {
                try
                {
                    return Int32.Parse(GetFieldByKurzBezeichnung("ANRG"));
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'AnzahlAngehaengterDatenbausteine'";
                    log.Error($"[DatenbausteinDbrg.AnzahlAngehaengterDatenbausteine] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        /// <summary>
        /// Source of the record text for all field reads; set once in the constructor and passed on
        /// to every DatenbausteinDbrgw created here.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
