/*
 * Reads named fixed-width fields from the record text of an owning IDatensatz, starting at a given
 * offset. Each class keeps a static table from short codes to field specs. A public getter passes
 * its code to GetFieldByKurzBezeichnung, which looks up the spec and hands the positions to
 * getField; getField shifts them by Offset, checks the bounds against Satz and returns the trimmed
 * substring. A getter that fails logs the error and throws an EveException. DatenbausteinDbha also
 * keeps an error table, and its GetFehlerInfo turns an error id into a FehlerInfo holding the
 * field's long name and current value, or returns null. Nothing is cached, so every getter call
 * slices Satz again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Reads five fields that occupy positions 1 to 21 relative to Offset, and is the only class
    /// here that can describe validation errors for its fields. With Offset 0 the block needs a
    /// Satz of at least 21 characters, because URLEGGEZ ends at 21 and getField rejects any end
    /// beyond Satz.Length.
    /// </summary>
    public class DatenbausteinDbha : IDatenbaustein
    {

        /// <summary>
        /// Logger für Log4Net-Logging
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Built once when the class is first used and shared by every instance. The keys are the
        /// short codes that the getters and the error table's FeldKuerzel refer to, so renaming a
        /// key without changing those callers makes the lookup throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <summary>
        /// Maps each error id to the field it concerns and its description text. Only GetFehlerInfo
        /// reads it. Its FeldKuerzel values must be keys of fieldSpec; otherwise GetFehlerInfo ends
        /// in its catch and returns null.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        /// <summary>
        /// Offset is added to every field position, so the same specs can read a block that starts
        /// anywhere within the owner's record; an Offset of 0 reads from the first character.
        /// </summary>
        public DatenbausteinDbha(IDatensatz owner, int offset)
        {
            // Owner is assigned before the checks because Satz reads through Owner. The null check
            // below must come before the Satz check: reading Satz with a null owner would throw
            // NullReferenceException instead of ArgumentNullException.
            Owner = owner;
            Offset = offset;

            if (owner == null)
                throw new ArgumentNullException("owner");
            // Rejects a record that is null, empty or only whitespace, so the getters never see an
            // empty Satz. A record that is merely too short for a field still passes here and
            // fails later in getField.
            if (string.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException(@"übergebener Datensatz null oder ohne Inhalt");
        }

        /// <summary>
        /// Reads Owner.Satz on every access instead of keeping its own copy, so each field read
        /// slices whatever text the owner holds at that moment.
        /// </summary>
        private string Satz => Owner.Satz;

        public int Offset { get; private set; }

        /// <summary>
        /// Only StartPos, EndPos and Langbezeichnung of these specs are read in this class. The Typ
        /// and Art values are therefore not enforced when a field is read, and the getters return
        /// whatever characters sit in the range.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
            {
                { "KE"           , new FeldSpec(  1,   4, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.Mussangabe                    , @"KE"              , @"KENNUNG")                           },
                { "URLTAGE"      , new FeldSpec(  5,   7, FeldSpec.Typ.Numerisch        , FeldSpec.Art.Mussangabe                    , @"URLTAGE"         , @"URLAUBSANSPRUCH-JAHR")              },
                { "TATSURLTAGE"  , new FeldSpec(  8,  10, FeldSpec.Typ.Numerisch        , FeldSpec.Art.Mussangabe                    , @"TATSURLTAGE"     , @"BESCHEINIGTE-TATSAECHLICHE-ULAUBSTAGE") },
                { "URLEG"        , new FeldSpec( 11,  20, FeldSpec.Typ.NumerischNk     , FeldSpec.Art.Mussangabe                    , @"URLEG"           , @"URLAUBSENTGELT")                    },
                { "URLEGGEZ"     , new FeldSpec( 21,  21, FeldSpec.Typ.Numerisch        , FeldSpec.Art.Mussangabe                    , @"URLEGGEZ"        , @"GEZAHLTES-URLAUBSENTGELT")          }
                         };
        }

        /// <summary>
        /// Several ids can point at the same field. For example, DBHA001 and DBHA910 both refer to
        /// KE, so their FehlerInfo objects show the same field name and value with different
        /// descriptions.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            return new Dictionary<string, FehlerSpezifikation>
            {
                { "DBHA001"      , new FehlerSpezifikation("DBHA001", "KE"            , "Zulässig ist „DBHA“.") },
                { "DBHA910"      , new FehlerSpezifikation("DBHA910", "KE"            , "Zulässig ist nur die Datenlänge 21.") },
                { "DBHA010"      , new FehlerSpezifikation("DBHA010", "URLTAGE"       , "Zulässig sind nur numerische Zeichen.") },
                { "DBHA012"      , new FehlerSpezifikation("DBHA012", "URLTAGE"       , "Grundstellung ist unzulässig.") },
                { "DBHA020"      , new FehlerSpezifikation("DBHA020", "TATSURLTAGE"   , "Zulässig sind nur numerische Zeichen.") },
                { "DBHA030"      , new FehlerSpezifikation("DBHA030", "URLEG"         , "Zulässig sind nur numerische Zeichen.") },
                { "DBHA042"      , new FehlerSpezifikation("DBHA042", "URLEGGEZ"      , "Zulässig sind nur die Ziffern „0“ bis „2“.") },
                { "DBHA044"      , new FehlerSpezifikation("DBHA044", "URLEGGEZ"      , "Grundstellung ist unzulässig, wenn Urlaubsentgelt gezahlt wurde (URLEG ungleich Grundstellung).") }
            };
        }

        /// <summary>
        /// Returns null both for an unknown id and for any failure while building the info, so
        /// callers get either a complete FehlerInfo or nothing. Example: GetFehlerInfo("DBHA030")
        /// looks up field URLEG, takes its long name and the trimmed text at positions 11 to 20
        /// plus Offset, and returns them with the block name DBHA.
        /// </summary>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            try
            {
                FehlerSpezifikation fehlerSpezifikation;
                // For an unknown id, TryGetValue leaves fehlerSpezifikation null, and the check
                // below turns that into the null result. A null fehlerId makes TryGetValue throw,
                // and the catch also turns that into null.
                fehlerSpez.TryGetValue(fehlerId, out fehlerSpezifikation);
                if (fehlerSpezifikation != null)
                {
                    string feldname = fieldSpec[fehlerSpezifikation.FeldKuerzel].Langbezeichnung;
                    // The field value is read fresh from Satz, so a record too short for this
                    // field throws inside getField. The catch swallows that exception, and the
                    // caller gets null rather than a partial FehlerInfo.
                    string feldwert = GetFieldByKurzBezeichnung(fehlerSpezifikation.FeldKuerzel);
                    return new FehlerInfo("DBHA", feldname, fehlerSpezifikation.Beschreibung, fehlerId, feldwert);
                }
            }
            catch
            {
                //wenn etwas nicht passt, dann nur Grundmeldung weitergeben
            }
            // Reached for unknown ids and after any caught exception.
            return null;
        }

        /// <summary>
        /// Takes positions counted from 1 with both ends included, shifts them by Offset and
        /// returns the trimmed substring, so a field of only spaces comes back as an empty string.
        /// Worked example with Offset 0 for URLEG at 11 to 20: start 11, end 20, Substring(10, 10)
        /// reads indexes 10 to 19. With Offset 100 the same field reads Substring(110, 10).
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            //Aus der Excel-Datei kommt eine Angabe mit den fortlaufenden Positionen im Datensatz, für C#
            // aber müssen die Positionen wieder um eins herunter gesetzt werden, um korrekt in Satz
            // zu suchen. Steht zum Beispiel die PERSG in der Excel-Datei auf 1-4, muss in C# nach 0-3
            // gesucht werden. (Hier ausgeführt)
            int start = startPos + Offset;
            int end = endPos + Offset;

            // These checks throw an EveException with their own message before Substring can throw
            // its range exception. The getters wrap either kind in another EveException.
            if (start < 0)
                throw new EveException(@"Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            if (start > end)
                throw new EveException(@"Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            // end may equal Satz.Length because positions are 1-based. For a 21-character Satz,
            // URLEGGEZ at 21 to 21 reads index 20, the last character.
            if (end > Satz.Length)
                throw new EveException(@"Fehler beim Feldzugriff: Endposition hinter Feldende");

            // The length end - start + 1 counts both ends, so a single-position field such as
            // URLEGGEZ yields one character before trimming.
            return Satz.Substring(start-1, (end - start) + 1).Trim();
        }

        /// <summary>
        /// An unknown short code makes the dictionary indexer throw KeyNotFoundException. The
        /// calling getter logs and wraps it like any other read failure.
        /// </summary>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            FeldSpec spec = fieldSpec[kurzBezeichnung];
            return getField(spec.StartPos, spec.EndPos);
        }

        /// <summary>
        /// Each getter follows the same pattern: it reads by short code, and on any exception it
        /// logs the class and property name and throws an EveException carrying the original as its
        /// inner exception. Callers therefore only need to catch EveException.
        /// </summary>
        public string Kennung
        {
            get
            {
                //Mussangabe !
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Kennung'";
                    log.Error(@"[DatenbausteinDbha.Kennung] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Returns the raw trimmed text. Although the field is numeric, nothing converts it here,
        /// so a non-numeric value is returned unchanged rather than rejected.
        /// </summary>
        public string Urlaubstage
        {
            get
            {
                //Mussangabe ! Numerisch !
                try
                {
                    return GetFieldByKurzBezeichnung("URLTAGE");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Urlaubstage'";
                    log.Error(@"[DatenbausteinDbha.Urlaubstage] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        public string TatsaechlicheUrlaubstage
        {
            get
            {
                //Mussangabe ! Numerisch !
                try
                {
                    return GetFieldByKurzBezeichnung("TATSURLTAGE");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'TatsaechlicheUrlaubstage'";
                    log.Error(@"[DatenbausteinDbha.TatsaechlicheUrlaubstage] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Returns the value as stored, only trimmed; any decimal handling implied by its
        /// NumerischNk type is left to the caller.
        /// </summary>
        public string Urlaubsentgelt
        {
            get
            {
                //Mussangabe ! NumerischNk !
                try
                {
                    return GetFieldByKurzBezeichnung("URLEG");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Urlaubsentgelt'";
                    log.Error(@"[DatenbausteinDbha.Urlaubsentgelt] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Reads the single character at position 21 plus Offset.
        /// </summary>
        public string UrlaubsgeldGezahlt
        {
            get
            {
                //Mussangabe ! Numerisch !
                try
                {
                    return GetFieldByKurzBezeichnung("URLEGGEZ");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'UrlaubsgeldGezahlt'";
                    log.Error(@"[DatenbausteinDbha.UrlaubsgeldGezahlt] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Set only by the constructor; it is also the source of Satz for every field read.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }

    /// <summary>
    /// Uses the same reading scheme as DatenbausteinDbha for a 13-character block: a four-character
    /// KE, a one-character sign at 5 and an eight-character amount at 6 to 13. It has no error
    /// table and no GetFehlerInfo.
    /// </summary>
    public class DatenbausteinDbhb : IDatenbaustein
    {

        /// <summary>
        /// Logger für Log4Net-Logging
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared by all instances and built once. The keys KE, VZHB and HB must match the codes
        /// used by the getters below.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        /// <summary>
        /// Has the same constraints as the DBHA constructor: owner must not be null and its Satz
        /// must contain non-whitespace text. Field lengths are only checked on each read.
        /// </summary>
        public DatenbausteinDbhb(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            if (owner == null)
                throw new ArgumentNullException("owner");
            if (string.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException(@"übergebener Datensatz null oder ohne Inhalt");
        }

        private string Satz => Owner.Satz;

        public int Offset { get; private set; }

        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
            {
                { "KE"           , new FeldSpec(  1,   4, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.Mussangabe                    , @"KE"              , @"KENNUNG")                           },
                { "VZHB"         , new FeldSpec(  5,   5, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.Mussangabe                    , @"VZHB"            , @"VORZEICHENHOEHERVERS")              },
                { "HB"           , new FeldSpec(  6,  13, FeldSpec.Typ.Numerisch        , FeldSpec.Art.Mussangabe                    , @"HB"              , @"HOEHERVERS")                        }
                         };
        }


        /// <summary>
        /// Identical to the DBHA version. Example for HB with Offset 0: start 6, end 13,
        /// Substring(5, 8), which needs a Satz of at least 13 characters.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            //Aus der Excel-Datei kommt eine Angabe mit den fortlaufenden Positionen im Datensatz, für C#
            // aber müssen die Positionen wieder um eins herunter gesetzt werden, um korrekt in Satz
            // zu suchen. Steht zum Beispiel die PERSG in der Excel-Datei auf 1-4, muss in C# nach 0-3
            // gesucht werden. (Hier ausgeführt)
            int start = startPos + Offset;
            int end = endPos + Offset;

            if (start < 0)
                throw new EveException(@"Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            if (start > end)
                throw new EveException(@"Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            if (end > Satz.Length)
                throw new EveException(@"Fehler beim Feldzugriff: Endposition hinter Feldende");

            return Satz.Substring(start-1, (end - start) + 1).Trim();
        }

        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            FeldSpec spec = fieldSpec[kurzBezeichnung];
            return getField(spec.StartPos, spec.EndPos);
        }

        public string Kennung
        {
            get
            {
                //Mussangabe !
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Kennung'";
                    log.Error(@"[DatenbausteinDbhb.Kennung] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// The sign is read separately from the amount, and neither getter combines the two, so
        /// building a signed value is left to the caller.
        /// </summary>
        public string VorzeichenHoeherVsBeitragImArbeitsMonat
        {
            get
            {
                //Mussangabe !
                try
                {
                    return GetFieldByKurzBezeichnung("VZHB");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'VorzeichenHoeherVsBeitragImArbeitsMonat'";
                    log.Error(@"[DatenbausteinDbhb.VorzeichenHoeherVsBeitragImArbeitsMonat] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Trim removes leading and trailing spaces only; leading zeros in the amount stay in the
        /// returned text.
        /// </summary>
        public string HoeherVsBeitragImArbeitsMonat
        {
            get
            {
                //Mussangabe ! Numerisch !
                try
                {
                    return GetFieldByKurzBezeichnung("HB");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'HoeherVsBeitragImArbeitsMonat'";
                    log.Error(@"[DatenbausteinDbhb.HoeherVsBeitragImArbeitsMonat] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Set only by the constructor; every field read goes through Owner.Satz.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }

    /// <summary>
    /// Reads the name and address fields of a 208-character block. The ranges run back to back from
    /// KE at 1 to 4 through RESERVE at 201 to 208. With Offset 0, every field except RESERVE can be
    /// read from a Satz of 200 characters, while RESERVE needs all 208.
    /// </summary>
    public class DatenbausteinDbka : IDatenbaustein
    {

        /// <summary>
        /// Logger für Log4Net-Logging
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static and shared. The getters treat fields marked PflichtangabeSoweitBekannt no
        /// differently, since the requirement kind is never read in this class.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();

        public DatenbausteinDbka(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;

            if (owner == null)
                throw new ArgumentNullException("owner");
            if (string.IsNullOrWhiteSpace(Satz))
                throw new InvalidOperationException(@"übergebener Datensatz null oder ohne Inhalt");
        }

        private string Satz => Owner.Satz;

        public int Offset { get; private set; }

        /// <summary>
        /// Widths follow from the ranges: NAME1 at 5 to 34 covers 30 characters and ORT at 105 to
        /// 138 covers 34. Changing one range without moving the following ones would make fields
        /// overlap or leave gaps.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>
            {
                { "KE"           , new FeldSpec(  1,   4, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.Mussangabe                    , @"KE"              , @"KENNUNG")                           },
                { "NAME1"        , new FeldSpec(  5,  34, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.Mussangabe                    , @"NAME1"           , @"NAMEBEZEICHNUNG1")                  },
                { "NAME2"        , new FeldSpec( 35,  64, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.PflichtangabeSoweitBekannt    , @"NAME2"           , @"NAMEBEZEICHNUNG2")                  },
                { "NAME3"        , new FeldSpec( 65,  94, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.PflichtangabeSoweitBekannt    , @"NAME3"           , @"NAMEBEZEICHNUNG3")                  },
                { "PLZZU"        , new FeldSpec( 95, 104, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.Mussangabe                    , @"PLZZU"           , @"POSTLEITZAHLZUSTELL")               },
                { "ORT"          , new FeldSpec(105, 138, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.Mussangabe                    , @"ORT"             , @"ORT")                               },
                { "STR"          , new FeldSpec(139, 171, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.PflichtangabeSoweitBekannt    , @"STR"             , @"STRASSE")                           },
                { "HNR"          , new FeldSpec(172, 180, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.PflichtangabeSoweitBekannt    , @"HNR"             , @"HAUSNUMMER")                        },
                { "PLZPO"        , new FeldSpec(181, 190, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.PflichtangabeSoweitBekannt    , @"PLZPO"           , @"POSTLEITZAHLPOSTFACH")              },
                { "POSTFACH"     , new FeldSpec(191, 200, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.PflichtangabeSoweitBekannt    , @"POSTFACH"        , @"POSTFACH")                          },
                { "RESERVE"      , new FeldSpec(201, 208, FeldSpec.Typ.AlphaNumerisch  , FeldSpec.Art.Mussangabe                    , @"RESERVE"         , @"RESERVE")                           }
                         };
        }

        /// <summary>
        /// Same as the other getField methods. Example for ORT with Offset 10: start 115, end 148,
        /// Substring(114, 34).
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            //Aus der Excel-Datei kommt eine Angabe mit den fortlaufenden Positionen im Datensatz, für C#
            // aber müssen die Positionen wieder um eins herunter gesetzt werden, um korrekt in Satz
            // zu suchen. Steht zum Beispiel die PERSG in der Excel-Datei auf 1-4, muss in C# nach 0-3
            // gesucht werden. (Hier ausgeführt)
            int start = startPos + Offset;
            int end = endPos + Offset;

            if (start < 0)
                throw new EveException(@"Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            if (start > end)
                throw new EveException(@"Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            if (end > Satz.Length)
                throw new EveException(@"Fehler beim Feldzugriff: Endposition hinter Feldende");

            return Satz.Substring(start-1, (end - start) + 1).Trim();
        }

        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            FeldSpec spec = fieldSpec[kurzBezeichnung];
            return getField(spec.StartPos, spec.EndPos);
        }

        /// <summary>
        /// Reads the four characters at positions 1 to 4 plus Offset. As elsewhere, a failure is
        /// logged and rethrown as an EveException.
        /// </summary>
        public string Kennung
        {
            get
            {
                //Mussangabe !
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Kennun'";
                    log.Error(@"[DatenbausteinDbka.Kennun] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        public string Name1
        {
            get
            {
                //Mussangabe !
                try
                {
                    return GetFieldByKurzBezeichnung("NAME1");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Name1'";
                    log.Error(@"[DatenbausteinDbka.Name1] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// An empty name line in the record comes back as an empty string after Trim rather than as
        /// null, so callers should test for emptiness, not null.
        /// </summary>
        public string Name2
        {
            get
            {
                //Mussangabe soweit bekannt !
                try
                {
                    return GetFieldByKurzBezeichnung("NAME2");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Name2'";
                    log.Error(@"[DatenbausteinDbka.Name2] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        public string Name3
        {
            get
            {
                //Mussangabe soweit bekannt !
                try
                {
                    return GetFieldByKurzBezeichnung("NAME3");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Name3'";
                    log.Error(@"[DatenbausteinDbka.Name3] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Reads PLZZU at 95 to 104, ten characters. The value is returned as text, so leading
        /// zeros are kept.
        /// </summary>
        public string Postleitzahl
        {
            get
            {
                //Mussangabe !
                try
                {
                    return GetFieldByKurzBezeichnung("PLZZU");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Postleitzahl'";
                    log.Error(@"[DatenbausteinDbka.Postleitzahl] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        public string Ort
        {
            get
            {
                //Mussangabe !
                try
                {
                    return GetFieldByKurzBezeichnung("ORT");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Ort'";
                    log.Error(@"[DatenbausteinDbka.Ort] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        public string Strasse
        {
            get
            {
                //Mussangabe soweit bekannt !
                try
                {
                    return GetFieldByKurzBezeichnung("STR");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Strasse'";
                    log.Error(@"[DatenbausteinDbka.Strasse] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        public string Hausnummer
        {
            get
            {
                //Mussangabe soweit bekannt !
                try
                {
                    return GetFieldByKurzBezeichnung("HNR");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Hausnummer'";
                    log.Error(@"[DatenbausteinDbka.Hausnummer] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// PLZPO at 181 to 190 is a separate field from the delivery postcode that Postleitzahl
        /// reads.
        /// </summary>
        public string PostleitzahlPostfach
        {
            get
            {
                //Mussangabe soweit bekannt !
                try
                {
                    return GetFieldByKurzBezeichnung("PLZPO");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'PostleitzahlPostfach'";
                    log.Error(@"[DatenbausteinDbka.PostleitzahlPostfach] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        public string Postfach
        {
            get
            {
                //Mussangabe soweit bekannt !
                try
                {
                    return GetFieldByKurzBezeichnung("POSTFACH");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Postfach'";
                    log.Error(@"[DatenbausteinDbka.Postfach] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// The reserved range is still checked against Satz.Length. A Satz shorter than 208 plus
        /// Offset makes this getter throw even when all other fields read fine.
        /// </summary>
        public string Reserve
        {
            get
            {
                //Mussangabe !
                try
                {
                    return GetFieldByKurzBezeichnung("RESERVE");
                }
                catch (Exception e)
                {
                    string msg = @"Fehler beim Zugriff auf 'Reserve'";
                    log.Error(@"[DatenbausteinDbka.Reserve] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Set only in the constructor and never reassigned.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
