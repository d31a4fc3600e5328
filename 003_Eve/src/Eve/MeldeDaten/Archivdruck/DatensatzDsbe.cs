/*
 * Reads one fixed-width text record and exposes each of its fields as a trimmed string, with an
 * optional trailing area that may hold sub-blocks. A static table maps each short field code to a
 * 1-based inclusive character range. Each public property looks up its code in that table, cuts
 * that range out of `Satz` through `getField`, and rethrows any failure as an `EveException` after
 * logging it. Two single-character flag fields decide whether the sub-blocks are searched for
 * after the 377-character base part. Found sub-blocks are built on first access and then cached
 * per instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    using Exception = System.Exception;
    /// <summary>
    /// Read-only view over one record string; all field values are computed from `Satz` on each
    /// access, and only the two sub-block objects are cached.
    /// </summary>
    public class DatensatzDsbe : IDatensatz
    {
        /// <summary>
        /// ctor
        /// </summary>
        public DatensatzDsbe(MeldeDatensatzDatei owner, string satz, VerfahrensKuerzel ursprung)
        {
            // `Owner` is assigned before the checks, but when a check throws, the half-built
            // object is never handed to the caller.
            this.Owner = owner;

            // Rejects null, empty and whitespace-only input; the error is logged before the
            // `ArgumentException` is thrown, so it appears in the log even if the caller swallows
            // it.
            if (string.IsNullOrWhiteSpace( satz ))
            {
                var msg = "übergebener Datensatz null oder ohne Inhalt";
                log.Error( "[DatensatzDsbe] " + msg );
                throw new ArgumentException( msg, nameof( satz ) );
            }

            // `Array.Find` returns the matching entry, or the default value of the enum type when
            // nothing matches; the record is accepted only if that result is not
            // `VerfahrensKuerzel.None`, and `BekannteVerfahren` holds only `BEA`.
            if (Array.Find( BekannteVerfahren, x => x == ursprung ) == VerfahrensKuerzel.None )
            {
                var msg = "das anhand des Verfahrenskürzel angegebene Verfahren wird nicht unterstützt";
                log.Error( "[DatensatzDsbe] " + msg );
                throw new ArgumentException( msg, nameof( ursprung ) );
            }

            // The record length is not checked here; a record that is too short only fails later,
            // when a property reads a range past its end.
            this.Satz = satz;
            this.Ursprung = ursprung;
        }

        /// <summary>
        /// Raw record text as passed in, untrimmed, so the 1-based field positions line up with its
        /// characters.
        /// </summary>
        public string Satz { get; private set; }
        public VerfahrensKuerzel Ursprung { get; private set; }

        ///<summary>
        /// Feldspezifikationen
        ///</summary>
        /// <returns>Feldspezifikationen</returns>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            // Each entry gives start and end positions (1-based, both inclusive), type,
            // requirement kind, short code and long name; for example "VF" spans 5..9, so it is 9
            // - 5 + 1 = 5 characters wide.
            var feldSpec = new Dictionary<string, FeldSpec>()
            {
                { "KE", new FeldSpec( 1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG" ) },
                { "VF", new FeldSpec( 5, 9, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VF", "VERFAHREN" ) },
                {
                    "BBNRAB",
                    new FeldSpec( 10, 24, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRAB",
                        "BBNR-ABSENDER" )
                },
                {
                    "BBNREP",
                    new FeldSpec( 25, 39, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNREP",
                        "BBNR-EMPFAENGER" )
                },
                {
                    "VERDS",
                    new FeldSpec( 40, 41, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VERDS",
                        "VERSIONS-NRDATENSATZ" )
                },
                {
                    "VERKP",
                    new FeldSpec( 42, 43, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VERKP",
                        "VERSIONS-NRKERNPRUEFPROGR" )
                },
                {
                    "ED",
                    new FeldSpec( 44, 63, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ED", "DATUM-ERSTELLUNG" )
                },
                {
                    "FEKZ",
                    new FeldSpec( 64, 64, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "FEKZ", "FEHLER-KENNZ" )
                },
                {
                    "NA1",
                    new FeldSpec( 66, 95, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "NA1",
                        "NAME1-ARBEITGEBER" )
                },
                {
                    "NA2",
                    new FeldSpec( 96, 125, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt,
                        "NA2", "NAME2-ARBEITGEBER" )
                },
                {
                    "NA3",
                    new FeldSpec( 126, 155, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt,
                        "NA3", "NAME3-ARBEITGEBER" )
                },
                {
                    "STR",
                    new FeldSpec( 156, 188, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt,
                        "STR", "STRASSEBETRIEBSSTAETTE" )
                },
                {
                    "HNR",
                    new FeldSpec( 189, 197, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt,
                        "HNR", "HAUSNRBETRIEBSSTAETTE" )
                },
                {
                    "PLZ",
                    new FeldSpec( 198, 202, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "PLZ",
                        "POSTLEITZAHLBETRIEBSSTAETTE" )
                },
                {
                    "ORT",
                    new FeldSpec( 203, 236, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "ORT",
                        "ORTBETRIEBSSTAETTE" )
                },
                {
                    "AZ-VU",
                    new FeldSpec( 237, 256, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Kannangabe, "AZ-VU",
                        "AKTENZEICHENVERURSACHER" )
                },
                {
                    "BBNRVU",
                    new FeldSpec( 257, 271, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRVU",
                        "BBNR-VERURSACHER" )
                },
                {
                    "BBNRAS",
                    new FeldSpec( 272, 286, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt,
                        "BBNRAS", "BBNRABRECHNUNGSSTELLE" )
                },
                {
                    "BBNRBV",
                    new FeldSpec( 287, 301, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BBNRBV",
                        "BBNRBERUFSSTAENDISCHEVERSORGUNGSEINR" )
                },
                {
                    "MNRBV",
                    new FeldSpec( 302, 318, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MNRBV",
                        "MITGLIEDSNUMMER" )
                },
                {
                    "ABMO",
                    new FeldSpec( 319, 324, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "ABMO",
                        "ABGERECHN-MONAT" )
                },
                {
                    "VEMO",
                    new FeldSpec( 325, 330, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "VEMO",
                        "VERARB-MONAT" )
                },
                {
                    "MEVO",
                    new FeldSpec( 331, 331, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "MEVO",
                        "MELDEVORGANG" )
                },
                {
                    "VZSVTG",
                    new FeldSpec( 332, 332, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VZSVTG",
                        "VORZEICHENSOZIALVERS-TAGE" )
                },
                {
                    "SVTG",
                    new FeldSpec( 333, 334, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "SVTG",
                        "SOZIALVERS-TAGE" )
                },
                {
                    "VZLGA",
                    new FeldSpec( 335, 335, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VZLGA",
                        "VORZEICHENLFD-ENTGELT" )
                },
                {
                    "LGA",
                    new FeldSpec( 336, 343, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "LGA",
                        "LFD-ENTGELT" )
                },
                {
                    "IK",
                    new FeldSpec( 344, 344, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "IK",
                        "INTERNKENNUNG" )
                },
                {
                    "VZEGA",
                    new FeldSpec( 345, 345, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VZEGA",
                        "VORZEICHENEINMALIGESENTGELT" )
                },
                {
                    "EGA",
                    new FeldSpec( 346, 354, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EGA",
                        "EINMALIGESENTGELT" )
                },
                {
                    "VZEGAB",
                    new FeldSpec( 355, 355, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VZEGAB",
                        "VORZEICHENBEMGRUNDL-EGA" )
                },
                {
                    "EGAB",
                    new FeldSpec( 356, 363, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "EGAB",
                        "BEMGRUNDL-EGA" )
                },
                {
                    "BZ",
                    new FeldSpec( 364, 364, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "BZ",
                        "KENNZ-BEITRAGSZLG" )
                },
                {
                    "VZPB",
                    new FeldSpec( 365, 365, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "VZPB",
                        "VORZEICHENPFLICHTBEITRAG" )
                },
                {
                    "PB",
                    new FeldSpec( 366, 373, FeldSpec.Typ.Numerisch, FeldSpec.Art.Mussangabe, "PB",
                        "PFLICHTBEITRAG" )
                },
                {
                    "DBMIV",
                    new FeldSpec( 374, 374, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "DBMIV",
                        "MM-MITGLIEDSIDENT" )
                },
                {
                    "DBHBV",
                    new FeldSpec( 375, 375, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "DBHBV",
                        "MM-HOEHERVERS" )
                },
                {
                    "RES",
                    new FeldSpec( 376, 377, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "RES", "RESERVE" )
                },
            };

            // The ranges cover 1..64 and 66..377 in ascending order, so character 65 is never read
            // by any property; the last range ends at 377, which matches `BaseLength`.
            return feldSpec;
        }

        ///<summary>
        /// Basislänge
        ///</summary>
        private static int BaseLength => 377;

        /// <summary>
        /// Cuts a 1-based, end-inclusive range out of `Satz` and trims it. Every property goes
        /// through this method.
        /// </summary>
        private string getField( int startPos, int endPos )
        {
            // Each guard throws `EveException` instead of letting `Substring` fail, and the
            // calling property wraps it again with its own message.
            if (startPos < 0)
            {
                throw new EveException( "Fehler beim Feldzugriff: Anfangsposition kleiner Null" );
            }

            if (startPos > endPos)
            {
                throw new EveException( "Fehler beim Feldzugriff: Anfangsposition größer als Endposition" );
            }

            // Compares against the length as a 1-based position: a 377-character record allows
            // `endPos` 377 but not 378.
            if (endPos > this.Satz.Length)
            {
                throw new EveException( "Fehler beim Feldzugriff: Endposition hinter Feldende" );
            }

            // Converts the range to `Substring` arguments: for "PLZ" at 198..202 this is
            // `Substring(197, 5)`. `Trim` strips padding, so a field made only of blanks comes
            // back as an empty string.
            return Satz.Substring( startPos - 1, endPos - startPos + 1 ).Trim();
        }

        /// <summary>
        /// Zugriff auf ein Feld über seine Kurzbezeichnung
        /// </summary>
        private string GetFieldByKurzBezeichnung( string kurzBezeichnung )
        {
            // A code missing from the table raises `KeyNotFoundException` here, and the calling
            // property's catch turns it into an `EveException`.
            var spec = fieldSpec[kurzBezeichnung];

            return getField( spec.StartPos, spec.EndPos );
        }

        /// <summary>
        /// Cache for the DBMI sub-block; it stays null until the getter finds the marker, and it is
        /// never reset.
        /// </summary>
        private DatenbausteinDbmi datenbausteinDbmi_;

        ///<summary>
        /// Zugriff auf den Subdatenbaustein 'DbmiDetails'
        ///</summary>
        public DatenbausteinDbmi DatenbausteinDbmi
        {
            get
            {
                // The flag is read from `Satz` on every call; the search runs only while nothing
                // is cached, so once a sub-block is found it is not searched for again.
                if (IstDatenbausteinDbmiVorhanden &&
                    datenbausteinDbmi_ == null)
                {
                    // The search starts at 0-based index 377, the first character after the base
                    // part, so the marker text cannot be matched inside the fixed fields.
                    var startIndex = Satz.IndexOf( "DBMI", BaseLength );

                    // `IndexOf` returns -1 when the marker is absent. The cache then stays null,
                    // the getter returns null, and the next access searches again.
                    if (startIndex >= BaseLength)
                    {
                        // The sub-block gets this record and the 0-based index where its marker
                        // starts, so it can read its own fields out of `Satz`.
                        datenbausteinDbmi_ = new DatenbausteinDbmi( this, startIndex );
                    }
                }

                return datenbausteinDbmi_;
            }
        }

        /// <summary>
        /// Cache for the DBHB sub-block, filled on first successful search in the same way as the
        /// DBMI cache.
        /// </summary>
        private DatenbausteinDbhb datenbausteinDbhb_;

        ///<summary>
        /// Zugriff auf den Subdatenbaustein 'DbhbDetails'
        ///</summary>
        public DatenbausteinDbhb DatenbausteinDbhb
        {
            get
            {
                // Works the same way as the DBMI getter, with the "DBHB" marker and the flag at
                // position 375.
                if (IstDatenbausteinDbhbVorhanden &&
                    datenbausteinDbhb_ == null)
                {
                    var startIndex = Satz.IndexOf( "DBHB", BaseLength );

                    if (startIndex >= BaseLength)
                    {
                        datenbausteinDbhb_ = new DatenbausteinDbhb( this, startIndex );
                    }
                }

                // Null when the flag is not "J" or when no "DBHB" marker follows position 377.
                return datenbausteinDbhb_;
            }
        }

        /// <summary>
        /// Kennung
        /// </summary>
        public string Kennung
        {
            get
            {
                // Positions 1..4. Like every field property below, it logs with a
                // "[DatensatzDsbe.<Property>]" prefix and rethrows as `EveException` with the
                // original error as inner exception.
                try
                {
                    return GetFieldByKurzBezeichnung( "KE" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Kennung'";

                    log.Error( "[DatensatzDsbe.Kennung] " + msg, ex );

                    // Wrapping means callers only need to catch `EveException` for any
                    // field-access failure: a short record, a bad range or a missing table entry.
                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// Verfahren
        /// </summary>
        public string Verfahren
        {
            get
            {
                try
                {
                    // Positions 5..9; this is the raw text of the record, independent of the
                    // `Ursprung` value checked in the constructor.
                    return GetFieldByKurzBezeichnung( "VF" );
                }
                catch (Exception ex)
                {
                    log.Error( "[DatensatzDsbe.Verfahren] Fehler beim Zugriff auf 'Verfahren'", ex );

                    throw new EveException( "Fehler beim Zugriff auf 'Verfahren'", ex );
                }
            }
        }

        /// <summary>
        /// BetriebsNrAbsender
        /// </summary>
        public string BetriebsNrAbsender
        {
            get
            {
                try
                {
                    // Positions 10..24, 15 characters, trimmed.
                    return GetFieldByKurzBezeichnung( "BBNRAB" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrAbsender'";

                    log.Error( "[DatensatzDsbe.BetriebsNrAbsender] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// BetriebsNrEmpfaenger
        /// </summary>
        public string BetriebsNrEmpfaenger
        {
            get
            {
                try
                {
                    // Positions 25..39, 15 characters, trimmed.
                    return GetFieldByKurzBezeichnung( "BBNREP" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrEmpfaenger'";

                    log.Error( "[DatensatzDsbe.BetriebsNrEmpfaenger] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// Versionsnummer
        /// </summary>
        public string Versionsnummer
        {
            get
            {
                try
                {
                    // Positions 40..41, returned as text; `Version` parses this value.
                    return GetFieldByKurzBezeichnung( "VERDS" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Versionsnummer'";

                    log.Error( "[DatensatzDsbe.Versionsnummer] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// Parses the two-digit version field as base 10; for example "02" gives 2. This getter has
        /// no try/catch, so content that is not a number makes the conversion throw, and that
        /// exception is not converted to `EveException`.
        /// </summary>
        public int Version
        {
            get { return Convert.ToInt32( Versionsnummer, 10 ); }
        }

        /// <summary>
        /// VersionsnummerKernpruefung
        /// </summary>
        public string VersionsnummerKernpruefung
        {
            get
            {
                try
                {
                    // Positions 42..43, returned as text without parsing.
                    return GetFieldByKurzBezeichnung( "VERKP" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'VersionsnummerKernpruefung'";

                    log.Error( "[DatensatzDsbe.VersionsnummerKernpruefung] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// DatumErstellung
        /// </summary>
        public string DatumErstellung
        {
            get
            {
                try
                {
                    // Positions 44..63, 20 characters, returned as the raw trimmed text without
                    // any date parsing.
                    return GetFieldByKurzBezeichnung( "ED" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'DatumErstellung'";

                    log.Error( "[DatensatzDsbe.DatumErstellung] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// FehlerKennzeichen
        /// </summary>
        public string FehlerKennzeichen
        {
            get
            {
                try
                {
                    // Position 64, a single character; `HasErrors` compares this value with "1".
                    return GetFieldByKurzBezeichnung( "FEKZ" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'FehlerKennzeichen'";

                    log.Error( "[DatensatzDsbe.FehlerKennzeichen] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// ArbeitgeberName
        /// </summary>
        public string ArbeitgeberName
        {
            get
            {
                try
                {
                    // Positions 66..95, 30 characters; position 65 lies between this field and the
                    // previous one and is skipped.
                    return GetFieldByKurzBezeichnung( "NA1" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'ArbeitgeberName'";

                    log.Error( "[DatensatzDsbe.ArbeitgeberName] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// ArbeitgeberName2
        /// </summary>
        public string ArbeitgeberName2
        {
            get
            {
                try
                {
                    // Positions 96..125; marked as required-if-known in the table, so an empty
                    // string is a normal result.
                    return GetFieldByKurzBezeichnung( "NA2" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'ArbeitgeberName2'";

                    log.Error( "[DatensatzDsbe.ArbeitgeberName2] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// ArbeitgeberName3
        /// </summary>
        public string ArbeitgeberName3
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung( "NA3" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'ArbeitgeberName3'";

                    log.Error( "[DatensatzDsbe.ArbeitgeberName3] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// Strasse
        /// </summary>
        public string Strasse
        {
            get
            {
                try
                {
                    // Positions 156..188, 33 characters.
                    return GetFieldByKurzBezeichnung( "STR" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Strasse'";

                    log.Error( "[DatensatzDsbe.Strasse] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// Hausnummer
        /// </summary>
        public string Hausnummer
        {
            get
            {
                try
                {
                    // Positions 189..197, returned as text, so values such as "12a" are kept as
                    // they are.
                    return GetFieldByKurzBezeichnung( "HNR" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Hausnummer'";

                    log.Error( "[DatensatzDsbe.Hausnummer] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// Postleitzahl
        /// </summary>
        public string Postleitzahl
        {
            get
            {
                try
                {
                    // Positions 198..202, 5 characters, returned as a string, so leading zeros are
                    // kept.
                    return GetFieldByKurzBezeichnung( "PLZ" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Postleitzahl'";

                    log.Error( "[DatensatzDsbe.Postleitzahl] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// Ort
        /// </summary>
        public string Ort
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung( "ORT" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Ort'";

                    log.Error( "[DatensatzDsbe.Ort] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// AktenzeichenVerursacher
        /// </summary>
        public string AktenzeichenVerursacher
        {
            get
            {
                try
                {
                    // Positions 237..256; marked as an optional field in the table, so it is often
                    // empty after trimming.
                    return GetFieldByKurzBezeichnung( "AZ-VU" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'AktenzeichenVerursacher'";

                    log.Error( "[DatensatzDsbe.AktenzeichenVerursacher] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// BetriebsNrVerursacher
        /// </summary>
        public string BetriebsNrVerursacher
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung( "BBNRVU" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrVerursacher'";

                    log.Error( "[DatensatzDsbe.BetriebsNrVerursacher] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// BetriebsNrAbrechnungsstelle
        /// </summary>
        public string BetriebsNrAbrechnungsstelle
        {
            get
            {
                try
                {
                    // Positions 272..286; may be empty, since the table marks it as required only
                    // if known.
                    return GetFieldByKurzBezeichnung( "BBNRAS" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrAbrechnungsstelle'";

                    log.Error( "[DatensatzDsbe.BetriebsNrAbrechnungsstelle] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// BetriebsNrBerufsstVersorgEinrichtBeschaeftigten
        /// </summary>
        public string BetriebsNrBerufsstVersorgEinrichtBeschaeftigten
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung( "BBNRBV" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BetriebsNrBerufsstVersorgEinrichtBeschaeftigten'";

                    log.Error( "[DatensatzDsbe.BetriebsNrBerufsstVersorgEinrichtBeschaeftigten] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// MitgliedsNrVersicherten
        /// </summary>
        public string MitgliedsNrVersicherten
        {
            get
            {
                try
                {
                    // Positions 302..318, 17 characters.
                    return GetFieldByKurzBezeichnung( "MNRBV" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'MitgliedsNrVersicherten'";

                    log.Error( "[DatensatzDsbe.MitgliedsNrVersicherten] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// MonatAbrechnungs
        /// </summary>
        public string MonatAbrechnungs
        {
            get
            {
                try
                {
                    // Positions 319..324, six characters, returned unparsed.
                    return GetFieldByKurzBezeichnung( "ABMO" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'MonatAbrechnungs'";

                    log.Error( "[DatensatzDsbe.MonatAbrechnungs] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// MonatMeldung
        /// </summary>
        public string MonatMeldung
        {
            get
            {
                try
                {
                    // Positions 325..330, six characters, returned unparsed.
                    return GetFieldByKurzBezeichnung( "VEMO" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'MonatMeldung'";

                    log.Error( "[DatensatzDsbe.MonatMeldung] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// Meldevorgang
        /// </summary>
        public string Meldevorgang
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung( "MEVO" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Meldevorgang'";

                    log.Error( "[DatensatzDsbe.Meldevorgang] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// VorzeichenSvTageImArbeitsMonat
        /// </summary>
        public string VorzeichenSvTageImArbeitsMonat
        {
            get
            {
                try
                {
                    // Position 331 holds the sign, and this one-character field is read separately
                    // from the day count at 333..334, so callers must combine the two.
                    return GetFieldByKurzBezeichnung( "VZSVTG" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'VorzeichenSvTageImArbeitsMonat'";

                    log.Error( "[DatensatzDsbe.VorzeichenSvTageImArbeitsMonat] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// SvTageImArbeitsMonat
        /// </summary>
        public string SvTageImArbeitsMonat
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung( "SVTG" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'SvTageImArbeitsMonat'";

                    log.Error( "[DatensatzDsbe.SvTageImArbeitsMonat] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// VorzeichenLaufendesEntgeltImArbeitsMonat
        /// </summary>
        public string VorzeichenLaufendesEntgeltImArbeitsMonat
        {
            get
            {
                try
                {
                    // Position 335; the matching amount is at 336..343 in
                    // `LaufendesEntgeltImArbeitsMonat`.
                    return GetFieldByKurzBezeichnung( "VZLGA" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'VorzeichenLaufendesEntgeltImArbeitsMonat'";

                    log.Error( "[DatensatzDsbe.VorzeichenLaufendesEntgeltImArbeitsMonat] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// LaufendesEntgeltImArbeitsMonat
        /// </summary>
        public string LaufendesEntgeltImArbeitsMonat
        {
            get
            {
                try
                {
                    // Positions 336..343, returned as digits without sign or decimal handling.
                    return GetFieldByKurzBezeichnung( "LGA" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'LaufendesEntgeltImArbeitsMonat'";

                    log.Error( "[DatensatzDsbe.LaufendesEntgeltImArbeitsMonat] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// InternKennung
        /// </summary>
        public string InternKennung
        {
            get
            {
                try
                {
                    // Position 344, a single numeric character.
                    return GetFieldByKurzBezeichnung( "IK" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'InternKennung'";

                    log.Error( "[DatensatzDsbe.InternKennung] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// VorzeichenEinmalzahlungImArbeitsMonat
        /// </summary>
        public string VorzeichenEinmalzahlungImArbeitsMonat
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung( "VZEGA" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'VorzeichenEinmalzahlungImArbeitsMonat'";

                    log.Error( "[DatensatzDsbe.VorzeichenEinmalzahlungImArbeitsMonat] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// EinmalzahlungImArbeitsMonat
        /// </summary>
        public string EinmalzahlungImArbeitsMonat
        {
            get
            {
                try
                {
                    // Positions 346..354; its sign is at 345 in
                    // `VorzeichenEinmalzahlungImArbeitsMonat`.
                    return GetFieldByKurzBezeichnung( "EGA" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'EinmalzahlungImArbeitsMonat'";

                    log.Error( "[DatensatzDsbe.EinmalzahlungImArbeitsMonat] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// VorzeichenBemessGrundlgeImArbeitsMonat
        /// </summary>
        public string VorzeichenBemessGrundlgeImArbeitsMonat
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung( "VZEGAB" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'VorzeichenBemessGrundlgeImArbeitsMonat'";

                    log.Error( "[DatensatzDsbe.VorzeichenBemessGrundlgeImArbeitsMonat] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// BemessGrundlgeImArbeitsMonat
        /// </summary>
        public string BemessGrundlgeImArbeitsMonat
        {
            get
            {
                try
                {
                    // Positions 356..363; its sign is the character at 355.
                    return GetFieldByKurzBezeichnung( "EGAB" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'BemessGrundlgeImArbeitsMonat'";

                    log.Error( "[DatensatzDsbe.BemessGrundlgeImArbeitsMonat] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// KennzeichenBeitragsZahler
        /// </summary>
        public string KennzeichenBeitragsZahler
        {
            get
            {
                try
                {
                    // Position 364, a single character, returned unchanged apart from trimming.
                    return GetFieldByKurzBezeichnung( "BZ" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'KennzeichenBeitragsZahler'";

                    log.Error( "[DatensatzDsbe.KennzeichenBeitragsZahler] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// VorzeichenPflichtBeitrgImArbeitsMonat
        /// </summary>
        public string VorzeichenPflichtBeitrgImArbeitsMonat
        {
            get
            {
                try
                {
                    return GetFieldByKurzBezeichnung( "VZPB" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'VorzeichenPflichtBeitrgImArbeitsMonat'";

                    log.Error( "[DatensatzDsbe.VorzeichenPflichtBeitrgImArbeitsMonat] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// PflichtBeitrgImArbeitsMonat
        /// </summary>
        public string PflichtBeitrgImArbeitsMonat
        {
            get
            {
                try
                {
                    // Positions 366..373; its sign is at 365 in
                    // `VorzeichenPflichtBeitrgImArbeitsMonat`.
                    return GetFieldByKurzBezeichnung( "PB" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'PflichtBeitrgImArbeitsMonat'";

                    log.Error( "[DatensatzDsbe.PflichtBeitrgImArbeitsMonat] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// IstDatenbausteinDbmiVorhanden
        /// </summary>
        public bool IstDatenbausteinDbmiVorhanden
        {
            get
            {
                try
                {
                    // Position 374. The `DatenbausteinDbmi` getter and `Datenbausteine` depend on
                    // this flag.
                    var @field = GetFieldByKurzBezeichnung( "DBMIV" );

                    // Upper-casing makes "j" and "J" both count as present; any other value,
                    // including a blank that trims to "", gives false.
                    return @field.ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbmiVorhanden'";

                    log.Error( "[DatensatzDsbe.IstDatenbausteinDbmiVorhanden] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// IstDatenbausteinDbhbVorhanden
        /// </summary>
        public bool IstDatenbausteinDbhbVorhanden
        {
            get
            {
                try
                {
                    // Position 375; gates the DBHB search in the same way as position 374 gates
                    // DBMI.
                    var @field = GetFieldByKurzBezeichnung( "DBHBV" );

                    // Same rule as the DBMI flag: "J" or "j" means present, anything else means
                    // absent.
                    return @field.ToUpper() == "J";
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'IstDatenbausteinDbhbVorhanden'";

                    log.Error( "[DatensatzDsbe.IstDatenbausteinDbhbVorhanden] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// Reserve
        /// </summary>
        public string Reserve
        {
            get
            {
                try
                {
                    // Positions 376..377, the last two characters of the base part.
                    return GetFieldByKurzBezeichnung( "RES" );
                }
                catch (Exception ex)
                {
                    var msg = "Fehler beim Zugriff auf 'Reserve'";

                    log.Error( "[DatensatzDsbe.Reserve] " + msg, ex );

                    throw new EveException( msg, ex );
                }
            }
        }

        /// <summary>
        /// The containing file object passed to the constructor, kept for callers; this class does
        /// not read it.
        /// </summary>
        public MeldeDatensatzDatei Owner { get; private set; }

        public IEnumerable<DatenbausteinDbfe> Fehler
        {
            get
            {
                // Always an empty sequence; this record type reports no error sub-blocks.
                yield break;
            }
        }

        /// <summary>
        /// Lazy iterator: the flags are read and the sub-blocks searched only while the caller
        /// enumerates, so access errors surface during enumeration, not when the property is read.
        /// </summary>
        public IEnumerable<IDatenbaustein> Datenbausteine
        {
            get
            {
                // DBHB is yielded before DBMI whatever their order in the text; a yielded value
                // can be null when the flag says "J" but the marker is not found after position
                // 377.
                if (IstDatenbausteinDbhbVorhanden)
                {
                    yield return DatenbausteinDbhb;
                }

                if (IstDatenbausteinDbmiVorhanden)
                {
                    yield return DatenbausteinDbmi;
                }
            }
        }

        /// <summary>
        /// True only when position 64, after trimming, is exactly "1"; a blank field gives "" and
        /// therefore false.
        /// </summary>
        public bool HasErrors => FehlerKennzeichen == "1";

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog log =
            LogManager.GetLogger( EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// The only procedure code the constructor accepts.
        /// </summary>
        private static readonly VerfahrensKuerzel[] BekannteVerfahren = new[] { VerfahrensKuerzel.BEA };

        /// <summary>
        /// Built once when the class is initialized and shared by all instances; the constructor
        /// and field accessors read it but do not change it.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
    }
}
