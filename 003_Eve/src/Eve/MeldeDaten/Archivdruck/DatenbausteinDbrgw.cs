/*
 * Reads one fixed-length, 206-character segment of the owning record's text at an absolute offset
 * and exposes its fields as trimmed strings. A static table maps short names to 1-based, inclusive
 * positions inside the segment. Each property looks up its key, shifts the span by Offset, cuts it
 * out of Owner.Satz and turns any failure into a logged EveException. DatenbausteinDbrg creates
 * the instances and places them one after another behind its own fields, using GetLength as the
 * step. The segment itself holds no count and refers to no further segments.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using NHibernate.Engine;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    public class DatenbausteinDbrgw : IDatenbaustein
    {
        /// <summary>
        /// log4net logger in the EveMain.LogRepositoryName repository, named after this class; each
        /// property getter writes its failure here before rethrowing.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName,
            MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared by all instances and built once at type initialisation. Positions 23 to 28 are
        /// covered by no entry. Most keys carry the suffix "nn", but WG, BYGR, HW and ZLTG1 do not,
        /// and each getter must use the exact key or the lookup fails.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <summary>
        /// Only checks that an owner exists and that its record text is not blank. The offset is
        /// taken as given, so a segment lying partly past the end of the text fails only when one
        /// of its fields is read.
        /// </summary>
        public DatenbausteinDbrgw(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;
            // Must stay ahead of the Satz test, because Satz dereferences Owner and would
            // otherwise turn a null owner into a NullReferenceException.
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
        /// Every field read goes back to Owner.Satz; this class keeps no copy of the text.
        /// </summary>
        private string Satz
        {
            get { return Owner.Satz; }
        }

        /// <summary>
        /// Absolute number of record characters before this segment. When created by
        /// DatenbausteinDbrg, it equals that segment's Offset plus 208, plus 206 for each segment
        /// in front of this one.
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// Equals the end position of PZBnn, the last table entry. DatenbausteinDbrg steps by this
        /// value, so changing it moves every appended segment after the first.
        /// </summary>
        public static int GetLength()
        {
            return 206;
        }

        /// <summary>
        /// Erstellt eine <see cref="Dictionary{TKey,TValue}"/> mit den Spezifikationen
        /// für die Felder des <see cref="DatenbausteinDbrgw"/>. Key ist dabei die Kurzbezeichnung.
        /// </summary>
        /// <returns>Die Feld-Spezifikationen.</returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // HW is the only entry marked MussangabeUnterBedingungen; every other entry is
            // Mussangabe. Only StartPos and EndPos are read in this class.
            return new Dictionary<string, FeldSpec>
            {
                { "ZRBGnn", new FeldSpec(1, 8, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZRBGnn", "ZEITRAUMBEGINN-nn") },
                { "ZRENnn", new FeldSpec(9, 16, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZRENnn", "ZEITRAUMENDE-nn") },
                { "PERSGRnn", new FeldSpec(17, 19, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "PERSGRnn", "PERSONENGRUPPE-nn") },
                { "ZLTG1", new FeldSpec(20, 21, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ZLTG1", "ZAHL-TAGE-nn") },
                { "WG", new FeldSpec(22, 22, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "WG", "WAEHRUNGSKENNZ") },
                { "BYGR", new FeldSpec(29, 32, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "BYGR", "BEITRAGSGRUPPE") },
                { "BBNRAGnn", new FeldSpec(33, 47, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAGnn", "BBNR-AG-nn") },
                { "EPNRnn", new FeldSpec(48, 62, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "EPNRnn", "BBNR-KK-nn") },
                { "HW", new FeldSpec(63, 66, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.MussangabeUnterBedingungen, "HW", "HINWEIS") },
                { "NABE1nn", new FeldSpec(67, 94, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "NABE1nn", "NAMEBETRIEB-1-nn") },
                { "NABE2nn", new FeldSpec(95, 122, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "NABE2nn", "NAMEBETRIEB-2-nn") },
                { "STRnn", new FeldSpec(123, 150, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "STRnn", "STRASSE-nn") },
                { "PLZnn", new FeldSpec(151, 155, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "PLZnn", "POSTLEITZAHLnn") },
                { "OTnn", new FeldSpec(156, 187, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "OTnn", "ORT-nn") },
                { "PZBnn", new FeldSpec(188, 206, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "PZBnn", "PZB-nn") },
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
            // Both ends move by the same Offset, so the width endPos - startPos + 1 stays the
            // same.
            int end = endPos + Offset;
            // These three checks throw an EveException, which the calling property wraps once more
            // with its own message.
            if (start < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }

            if (start > end)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }

            // end may equal Satz.Length, since it is the 1-based position of the last character to
            // read.
            if (end > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }

            // Example: the second segment behind a DatenbausteinDbrg at offset 0 has Offset 414.
            // For PLZnn (151, 155) this gives start 565 and end 569, so Substring(564, 5) returns
            // the five characters at 565 to 569, trimmed.
            return Satz.Substring(start - 1, (end - start) + 1).Trim();
        }

        /// <summary>
        /// An unknown key throws KeyNotFoundException here; the calling getter converts it into an
        /// EveException.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            var spec = fieldSpec[kurzBezeichnung];
            return getField(spec.StartPos, spec.EndPos);
        }

        /// <summary>
        /// Every getter below repeats this pattern: read the span by key, trim it, and on any
        /// exception log under the property name and throw an EveException with the original as
        /// inner exception.
        /// </summary>
        public string ZeitraumBegin // "YYYYMMDD"
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZRBGnn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'ZeitraumBegin'";
                    log.Error($"[DatenbausteinDbrgw.ZeitraumBegin] {message}", e);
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
                    return GetFieldByKurzBezeichnung("ZRENnn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'ZeitraumEnde'";
                    log.Error($"[DatenbausteinDbrgw.ZeitraumEnde] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string Personengruppenkennzeichen
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("PERSGRnn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Personengruppenkennzeichen'";
                    log.Error($"[DatenbausteinDbrgw.Personengruppenkennzeichen] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        /// <summary>
        /// Positions 20–21 are returned as a trimmed string and not parsed to a number.
        /// </summary>
        public string AnzahlTageDerWeiterenBeschaeftigung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("ZLTG1");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'AnzahlTageDerWeiterenBeschaeftigung'";
                    log.Error($"[DatenbausteinDbrgw.AnzahlTageDerWeiterenBeschaeftigung] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        /// <summary>
        /// Position 22, a single character; a blank value comes back as an empty string.
        /// </summary>
        public string Waehrungskennzeichen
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
                    log.Error($"[DatenbausteinDbrgw.Waehrungskennzeichen] {message}", e);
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
                    log.Error($"[DatenbausteinDbrgw.BeitragsgruppeAnlage1] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        public string BetriebsNrArbeitgeber
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("BBNRAGnn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'BetriebsNrArbeitgeber'";
                    log.Error($"[DatenbausteinDbrgw.BetriebsNrArbeitgeber] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        /// <summary>
        /// Reads key EPNRnn at positions 48 to 62; its long name in the table is BBNR-KK-nn.
        /// </summary>
        public string BetriebsNrKrankenkasseBeschäftigung
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("EPNRnn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'BetriebsNrKrankenkasseBeschäftigung'";
                    log.Error($"[DatenbausteinDbrgw.BetriebsNrKrankenkasseBeschäftigung] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        /// <summary>
        /// Positions 63–66. This is the conditionally required field, so a blank value simply
        /// yields an empty string; only a range or lookup problem throws.
        /// </summary>
        public string Hinweis
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung("HW");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Hinweis'";
                    log.Error($"[DatenbausteinDbrgw.Hinweis] {message}", e);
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
                    return GetFieldByKurzBezeichnung("NABE1nn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Betriebsname1'";
                    log.Error($"[DatenbausteinDbrgw.Betriebsname1] {message}", e);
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
                    return GetFieldByKurzBezeichnung("NABE2nn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Betriebsname2'";
                    log.Error($"[DatenbausteinDbrgw.Betriebsname2] {message}", e);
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
                    return GetFieldByKurzBezeichnung("STRnn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Strasse'";
                    log.Error($"[DatenbausteinDbrgw.Strasse] {message}", e);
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
                    return GetFieldByKurzBezeichnung("PLZnn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Postleitzahl'";
                    log.Error($"[DatenbausteinDbrgw.Postleitzahl] {message}", e);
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
                    return GetFieldByKurzBezeichnung("OTnn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Ort'";
                    log.Error($"[DatenbausteinDbrgw.Ort] {message}", e);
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
                    return GetFieldByKurzBezeichnung("PZBnn");
                }
                catch (Exception e)
                {
                    string message = "Fehler beim Zugriff auf 'Pzb'";
                    log.Error($"[DatenbausteinDbrgw.Pzb] {message}", e);
                    throw new EveException(message, e);
                }
            }
        }

        /// <summary>
        /// Source of the record text for every field read; set once in the constructor and never
        /// changed afterwards.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
