/*
 * Reads the named fields of one fixed-width "DBAG" block out of the text record held by an owning
 * IDatensatz, and turns validation error ids into readable error details for that block. A static
 * table maps each field's short name to 1-based, inclusive start and end positions, and every read
 * adds the instance's Offset to those positions before cutting the trimmed substring out of the
 * owner's record. A second static table maps error ids to a field short name and a description.
 * GetFehlerInfo joins the two: it looks up the error, then the field's long name and current
 * content. Each public property reads one field and turns any failure into a logged EveException.
 */
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace Eve.MeldeDaten.Archivdruck
{
    public class DatenbausteinDbag : IDatenbaustein
    {
        /// <summary>
        /// Logger registered under EveMain.LogRepositoryName; only the property getters use it, to
        /// log a failed field read before rethrowing.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Not cached: every field read goes back to Owner.Satz, so Owner must already be set when
        /// this is first used, and the constructor does that before it touches Satz.
        /// </summary>
        private string Satz { get { return Owner.Satz; } }

        /// <summary>
        /// Built once when the type is initialised and shared by all instances. Positions are
        /// relative to the start of the block, not to the start of the record; Offset shifts them
        /// at read time.
        /// </summary>
        private static Dictionary<string, FeldSpec> fieldSpec = GetFieldSpecifications();
        /// <summary>
        /// Keyed by error id; each entry's FeldKuerzel must also be a key of fieldSpec, or
        /// GetFehlerInfo cannot resolve the field and returns null.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> fehlerSpez = GetFehlerSpezifikation();

        /// <summary>
        /// The offset is the number of record characters that come before this block. The
        /// constructor checks that the record is present and not blank, but it does not check the
        /// record's length, so a record that is too short only fails when a field is read.
        /// </summary>
        public DatenbausteinDbag(IDatensatz owner, int offset)
        {
            Owner = owner;
            Offset = offset;
            // This check has to come before the Satz check, because Satz dereferences Owner and
            // would otherwise throw a NullReferenceException instead of this
            // ArgumentNullException.
            if (owner == null)
            {
                throw new System.ArgumentNullException("owner");
            }
            // A record that is null, empty or only whitespace is rejected here. Any other record
            // is accepted, even if it holds fewer characters than the block needs.
            if (string.IsNullOrWhiteSpace(Satz))
            {
                throw new System.InvalidOperationException("übergebener Datensatz null oder ohne Inhalt");
            }
        }

        /// <summary>
        /// Added to every field position in getField. Example: with Offset 100, KE (positions 1..4)
        /// is read from record positions 101..104, which is Substring(100, 4).
        /// </summary>
        public int Offset { get; private set; }

        /// <summary>
        /// The ranges follow each other with no gap or overlap, each field starting one past the
        /// previous end, from 1 up to 378, so the block is 378 characters long. If positions change
        /// here, the neighbouring ranges must stay contiguous and consistent with that length.
        /// </summary>
        private static Dictionary<string, FeldSpec> GetFieldSpecifications()
        {
            return new Dictionary<string, FeldSpec>{
                {"KE", new FeldSpec(1, 4, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "KE", "KENNUNG") },
                {"NAME1AG", new FeldSpec(5, 34, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "NAME1AG", "ARBEITGEBERNAME1-DIENSTHERR") },
                {"NAME2AG", new FeldSpec(35, 64, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "NAME2AG", "ARBEITGEBERNAME2-DIENSTHERR") },
                {"NAME3AG", new FeldSpec(65, 94, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "NAME3AG", "ARBEITGEBERNAME3-DIENSTHERR") },
                {"AGLDKZ", new FeldSpec(95, 97, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "AGLDKZ", "LAENDERKENNZ") },
                {"AGPLZ", new FeldSpec(98, 107, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "AGPLZ", "PLZ") },
                {"AGORT", new FeldSpec(108, 141, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "AGORT", "ORT") },
                {"AGSTR", new FeldSpec(142, 174, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "AGSTR", "STRASSE") },
                {"AGHAUSNR", new FeldSpec(175, 183, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "AGHAUSNR", "HAUS-NR") },
                {"AGADRZU", new FeldSpec(184, 223, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "AGADRZU", "ADR-ZUSATZ") },
                {"AGAP", new FeldSpec(224, 283, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "AGAP", "NAME-ANSPRECHPARTNER") },
                {"AGTEL", new FeldSpec(284, 308, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.Mussangabe, "AGTEL", "TEL-NUMMER-ANSPRECHPARTNER") },
                {"AGEMAIL", new FeldSpec(309, 378, FeldSpec.Typ.AlphaNumerisch, FeldSpec.Art.PflichtangabeSoweitBekannt, "AGEMAIL", "EMAILADRESSE-ANSPRECHPARTNER") }
            };
        }

        /// <summary>
        /// Each key repeats its fehlerId. The dictionary initialiser throws on a duplicate key, and
        /// because this runs during static initialisation, such an error would make the whole type
        /// unusable. Not every field has entries; NAME2AG and NAME3AG have none.
        /// </summary>
        private static Dictionary<string, FehlerSpezifikation> GetFehlerSpezifikation()
        {
            return new Dictionary<string, FehlerSpezifikation>{
                {"DBAG001", new FehlerSpezifikation(fehlerId:"DBAG001", feldKuerzel:"KE", beschreibung:"Zulässig ist „DBAG“.") },
                {"DBAG910", new FehlerSpezifikation(fehlerId:"DBAG910", feldKuerzel:"KE", beschreibung:"Zulässig ist nur die Datenlänge 378.") },
                {"DBAG010", new FehlerSpezifikation(fehlerId:"DBAG010", feldKuerzel:"NAME1AG", beschreibung:"Feldinhalt ist leer.") },
                {"DBAG012", new FehlerSpezifikation(fehlerId:"DBAG012", feldKuerzel:"AGLDKZ", beschreibung:"Das Länderkennzeichen ist gemäß Anlage 8 des gemeinsamen Rundschreibens DEÜV oder mit Leerzeichen anzugeben.") },
                {"DBAG020", new FehlerSpezifikation(fehlerId:"DBAG020", feldKuerzel:"AGPLZ", beschreibung:"Bei Inlandsanschriften sind die gültigen Postleitzahlen im Rahmen der Ziffern „01000“ bis „99999“ zulässig. ") },
                {"DBAG024", new FehlerSpezifikation(fehlerId:"DBAG024", feldKuerzel:"AGPLZ", beschreibung:"Bindestriche dürfen nicht mehrfach aufeinander folgen.") },
                {"DBAG026", new FehlerSpezifikation(fehlerId:"DBAG026", feldKuerzel:"AGPLZ", beschreibung:"Bei den in der Anlage 18 des gemeinsamen Rundschreibens DEÜV aufgeführten Auslandsanschriften sind nur die beschriebenen Formate der Postleitzahl zulässig.") },
                {"DBAG118", new FehlerSpezifikation(fehlerId:"DBAG118", feldKuerzel:"AGORT", beschreibung:"Der Standort muss immer vorhanden sein.") },
                {"DBAG120", new FehlerSpezifikation(fehlerId:"DBAG120", feldKuerzel:"AGORT", beschreibung:"Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.") },
                {"DBAG121", new FehlerSpezifikation(fehlerId:"DBAG121", feldKuerzel:"AGORT", beschreibung:"Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn des Standortes sind unzulässig.") },
                {"DBAG124", new FehlerSpezifikation(fehlerId:"DBAG124", feldKuerzel:"AGORT", beschreibung:"Auf der ersten Stelle des Standortes ist nur ein Buchstabe zugelassen. ") },
                {"DBAG130", new FehlerSpezifikation(fehlerId:"DBAG130", feldKuerzel:"AGORT", beschreibung:"Der Standort muss aus mindestens zwei Buchstaben bestehen.") },
                {"DBAG126", new FehlerSpezifikation(fehlerId:"DBAG126", feldKuerzel:"AGORT", beschreibung:"Es sind Buchstaben, Punkte, Kommata, Leerzeichen, Bindestriche, Schrägstriche oder Klammern zulässig.") },
                {"DBAG128", new FehlerSpezifikation(fehlerId:"DBAG128", feldKuerzel:"AGORT", beschreibung:"Vor einem Punkt ist nur ein Buchstabe zugelassen.") },
                {"DBAG144", new FehlerSpezifikation(fehlerId:"DBAG144", feldKuerzel:"AGORT", beschreibung:"Auf der letzten Stelle des Standortes ist nur eine Ziffer, ein Buchstabe, ein Punkt oder eine rechte Klammer zugelassen.") },
                {"DBAG150", new FehlerSpezifikation(fehlerId:"DBAG150", feldKuerzel:"AGSTR", beschreibung:"Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.") },
                {"DBAG151", new FehlerSpezifikation(fehlerId:"DBAG151", feldKuerzel:"AGSTR", beschreibung:"Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn der Straße sind unzulässig, es sei denn, [1.]- die Straße beginnt mit „III“ und an der 4. Stelle folgt ein Punkt, der nicht letztes Zeichen der Straße ist oder [2.] - die Straße beginnt mit der Zeichenfolge „MMM-Str“.") },
                {"DBAG156", new FehlerSpezifikation(fehlerId:"DBAG156", feldKuerzel:"AGSTR", beschreibung:"Zulässig sind Buchstaben, Ziffern, Leerzeichen, Punkte, Kommata, Bindestriche, Schrägstriche, Apostrophe, Klammern, Hochkommata oder Anführungszeichen.") },
                {"DBAG158", new FehlerSpezifikation(fehlerId:"DBAG158", feldKuerzel:"AGSTR", beschreibung:"Soweit eine Straße vorhanden ist, muss diese aus mindestens zwei Zeichen oder einem Großbuchstaben bestehen.") },
                {"DBAG160", new FehlerSpezifikation(fehlerId:"DBAG160", feldKuerzel:"AGSTR", beschreibung:"Auf der ersten Stelle der Straße ist nur ein Buchstabe, eine Ziffer, ein Hochkomma, ein Apostroph oder ein Anführungszeichen zugelassen.") },
                {"DBAG162", new FehlerSpezifikation(fehlerId:"DBAG162", feldKuerzel:"AGSTR", beschreibung:"Eine auf Stelle 1 beginnende Ziffernfolge muss von einem Buchstaben, einem Punkt, ein Leerzeichen oder einem Bindestrich gefolgt sein.") },
                {"DBAG164", new FehlerSpezifikation(fehlerId:"DBAG164", feldKuerzel:"AGSTR", beschreibung:"Vor einer nicht auf Stelle 1 beginnenden Ziffernfolge muss ein Buchstabe, ein Leerzeichen oder ein Punkt stehen. ") },
                {"DBAG166", new FehlerSpezifikation(fehlerId:"DBAG166", feldKuerzel:"AGSTR", beschreibung:"Vor einem Punkt muss ein Buchstabe oder eine Ziffer stehen.") },
                {"DBAG168", new FehlerSpezifikation(fehlerId:"DBAG168", feldKuerzel:"AGSTR", beschreibung:"Auf der letzten Stelle der Straße ist nur ein Buchstabe, eine Ziffer, ein Punkt , eine rechte Klammer oder ein Anführungszeichen zugelassen.") },
                {"DBAG170", new FehlerSpezifikation(fehlerId:"DBAG170", feldKuerzel:"AGHAUSNR", beschreibung:"Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen.") },
                {"DBAG174", new FehlerSpezifikation(fehlerId:"DBAG174", feldKuerzel:"AGHAUSNR", beschreibung:"Zulässig sind Buchstaben, Ziffern, Kommata, Leerzeichen, Binde- oder Schrägstriche und Punkte.") },
                {"DBAG176", new FehlerSpezifikation(fehlerId:"DBAG176", feldKuerzel:"AGHAUSNR", beschreibung:"Das erste und das letzte Zeichen muss ein Buchstabe oder eine Ziffer sein.") },
                {"DBAG180", new FehlerSpezifikation(fehlerId:"DBAG180", feldKuerzel:"AGADRZU", beschreibung:"Gleiche Sonder- und Leerzeichen dürfen nicht mehrfach aufeinander folgen. ") },
                {"DBAG181", new FehlerSpezifikation(fehlerId:"DBAG181", feldKuerzel:"AGADRZU", beschreibung:"Mindestens 3 gleiche aufeinander folgende Buchstaben am Beginn des Anschriftenzusatzes sind unzulässig, es sei denn, der Anschriftenzusatz beginnt mit „III“ und an der 4. Stelle folgt ein Punkt, der nicht letztes Zeichen des Anschriftenzusatzes ist.") },
                {"DBAG184", new FehlerSpezifikation(fehlerId:"DBAG184", feldKuerzel:"AGADRZU", beschreibung:"Zulässig sind Buchstaben, Ziffern, Leerzeichen, Punkte, Kommata, Bindestriche, Schrägstriche, Apostrophe oder Klammern.") },
                {"DBAG185", new FehlerSpezifikation(fehlerId:"DBAG185", feldKuerzel:"AGADRZU", beschreibung:"Auf der ersten Stelle des Anschriftenzusatzes ist nur ein Buchstabe oder eine Ziffer zugelassen.") },
                {"DBAG188", new FehlerSpezifikation(fehlerId:"DBAG188", feldKuerzel:"AGADRZU", beschreibung:"Vor einem Punkt muss ein Buchstabe oder eine Ziffer stehen. ") },
                {"DBAG190", new FehlerSpezifikation(fehlerId:"DBAG190", feldKuerzel:"AGAP", beschreibung:"Feldinhalt ist leer.") },
                {"DBAG195", new FehlerSpezifikation(fehlerId:"DBAG195", feldKuerzel:"AGTEL", beschreibung:"Feldinhalt ist leer.") },
                {"DBAG205", new FehlerSpezifikation(fehlerId:"DBAG205", feldKuerzel:"AGEMAIL", beschreibung:"Wenn ungleich Grundstellung, sind zulässig: Ausrufungszeichen, Anführungszeichen, Nummernzeichen, Dollar, Prozent, kommerzielles Und, Apostroph, runde Klammer auf, runde Klammer zu, Stern, plus, Komma, Bindestrich, Punkt, Schrägstrich, Ziffern 0 – 9, Doppelpunkt, Semikolon, kleiner als, gleich, größer als, Fragezeichen, Paragraph (§), AT-Zeichen (@), Großbuchstaben (A – Z, Ä, Ö, Ü), Zirkumflex, Unterstreichung, Gravis, Kleinbuchstaben (a – z, ä, ö, ü). ") },
                {"DBAG210", new FehlerSpezifikation(fehlerId:"DBAG210", feldKuerzel:"AGEMAIL", beschreibung:"Wenn ungleich Grundstellung, muss das Zeichen „@“ oder „§“ einmal vorhanden sein. Das Zeichen „@“ oder „§“ darf nur einmal vorhanden sein. Das Zeichen „@“ oder „§“ darf nicht am Anfang oder am Ende des Feldes vorhanden sein.") },
            };
        }

        /// <summary>
        /// Returns null both for an id that is not in the table and for any exception raised while
        /// resolving it, such as a record too short to hold the field. Example: "DBAG020" gives the
        /// field AGPLZ, whose long name is "PLZ", and the content is record positions 98..107 plus
        /// Offset, trimmed.
        /// </summary>
        public FehlerInfo GetFehlerInfo(string fehlerId)
        {
            try
            {
                FehlerSpezifikation spez;
                // On a miss, TryGetValue leaves spez null, so an unknown id goes straight to the
                // null return. A null fehlerId throws inside the try and ends in the same null
                // result.
                fehlerSpez.TryGetValue(fehlerId, out spez);
                if (spez != null)
                {
                    // The indexer throws KeyNotFoundException if the error's short name has no
                    // field entry; the catch below turns that into a null result.
                    var feldBezeichnung = fieldSpec[spez.FeldKuerzel].Langbezeichnung;
                    // The content is read at the time of the call, so it reflects the owner's
                    // current record text.
                    var feldInhalt = GetFieldByKurzBezeichnung(spez.FeldKuerzel);
                    // The block id "DBAG" is fixed; the long name, description, id and current
                    // content come from the two tables and the record.
                    return new FehlerInfo("DBAG", feldBezeichnung, spez.Beschreibung, fehlerId, feldInhalt);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Converts a 1-based, inclusive position range relative to the block into a substring of
        /// the whole record. It throws EveException when the shifted range is invalid or runs past
        /// the end of the record.
        /// </summary>
        private string getField(int startPos, int endPos)
        {
            // Both ends are shifted by the same Offset, so the field length is unchanged. Example:
            // NAME1AG 5..34 with Offset 0 stays 5..34, which is 30 characters.
            int a = startPos + Offset;
            int b = endPos + Offset;

            if (a < 0)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition kleiner Null");
            }
            // A start after the end would give a negative Substring length, so it is rejected here
            // with a clearer message.
            if (a > b)
            {
                throw new EveException("Fehler beim Feldzugriff: Anfangsposition größer als Endposition");
            }
            // Because the end is inclusive and 1-based, b may equal Satz.Length; only a range
            // reaching past the last character is rejected.
            if (b > Satz.Length)
            {
                throw new EveException("Fehler beim Feldzugriff: Endposition hinter Feldende");
            }
            // Subtracting 1 turns the 1-based start into a 0-based index, and b - a + 1 is the
            // inclusive length. Example: AGLDKZ 95..97 becomes Substring(94, 3). Trim strips the
            // blank padding, so a field that is all blanks returns an empty string.
            return Satz.Substring(a - 1, b - a + 1).Trim();
        }

        /// <summary>liefert den Inhalt des spezifizierten Felds unter Berücksichtigung des Offsets</summary>
        /// <param name="kurzBezeichnung">
        ///     <para>Feld-Kürzel - case-sensitiv - aus der "Bezeichnung" der Anlage 3.1 des gemeinsamen Rundschreibens der SV-Spitzenorganisationen</para>
        /// </param>
        /// <returns>Inhalt des spezifizierten Felds</returns>
        private string GetFieldByKurzBezeichnung(string kurzBezeichnung)
        {
            // An unknown short name throws KeyNotFoundException here. That is not wrapped, so it
            // reaches the caller, which is a property getter or GetFehlerInfo.
            var spec = fieldSpec[kurzBezeichnung];
            return getField(spec.StartPos, spec.EndPos);
        }

        /// <summary>Kennung</summary>
        public string Kennung
        {
            get
            {
                // Every property below follows this pattern. Any exception, whether from an
                // invalid range or from reading the record, is logged with a tag naming the
                // property and rethrown as EveException with the original as inner exception, so
                // callers only need to handle one exception type.
                try
                {
                    return GetFieldByKurzBezeichnung("KE");
                }
                catch(System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Kennung'";
                    log.Error("[DatenbausteinDbag.Kennung] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Name des Arbeitgebers/Dienstherr (Name 1)</summary>
        public string NameArbeitgeberDienstherr
        {
            get
            {
                try
                {
                    // Positions 5..34, 30 characters. GetFehlerInfo reports the error DBAG010
                    // against this field.
                    return GetFieldByKurzBezeichnung("NAME1AG");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'NameArbeitgeberDienstherr'";
                    log.Error("[DatenbausteinDbag.NameArbeitgeberDienstherr] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Name des Arbeitgebers/Dienstherr (Name 2)</summary>
        public string NameArbeitgeberDienstherr2
        {
            get
            {
                try
                {
                    // Positions 35..64. No error id refers to this field, so it never appears in
                    // GetFehlerInfo results.
                    return GetFieldByKurzBezeichnung("NAME2AG");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'NameArbeitgeberDienstherr2'";
                    log.Error("[DatenbausteinDbag.NameArbeitgeberDienstherr2] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Name des Arbeitgebers/Dienstherr (Name 3)</summary>
        public string NameArbeitgeberDienstherr3
        {
            get
            {
                try
                {
                    // Positions 65..94, the last of the three 30-character name lines.
                    return GetFieldByKurzBezeichnung("NAME3AG");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'NameArbeitgeberDienstherr3'";
                    log.Error("[DatenbausteinDbag.NameArbeitgeberDienstherr3] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Länderkennzeichen</summary>
        public string Laenderkennzeichen
        {
            get
            {
                try
                {
                    // Positions 95..97, three characters; trimmed, so a blank code comes back as
                    // an empty string.
                    return GetFieldByKurzBezeichnung("AGLDKZ");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Laenderkennzeichen'";
                    log.Error("[DatenbausteinDbag.Laenderkennzeichen] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Postleitzahl</summary>
        public string Postleitzahl
        {
            get
            {
                try
                {
                    // Positions 98..107, ten characters. Errors DBAG020, DBAG024 and DBAG026 all
                    // point here.
                    return GetFieldByKurzBezeichnung("AGPLZ");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Postleitzahl'";
                    log.Error("[DatenbausteinDbag.Postleitzahl] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Ort</summary>
        public string Ort
        {
            get
            {
                try
                {
                    // Positions 108..141, 34 characters; most of the error ids in the table,
                    // DBAG118 to DBAG144, refer to this field.
                    return GetFieldByKurzBezeichnung("AGORT");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Ort'";
                    log.Error("[DatenbausteinDbag.Ort] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Straße</summary>
        public string Strasse
        {
            get
            {
                try
                {
                    // Positions 142..174, 33 characters.
                    return GetFieldByKurzBezeichnung("AGSTR");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Strasse'";
                    log.Error("[DatenbausteinDbag.Strasse] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Hausnummer</summary>
        public string Hausnummer
        {
            get
            {
                try
                {
                    // Positions 175..183, nine characters.
                    return GetFieldByKurzBezeichnung("AGHAUSNR");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Hausnummer'";
                    log.Error("[DatenbausteinDbag.Hausnummer] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Anschriftenzusatz</summary>
        public string Anschriftenzusatz
        {
            get
            {
                try
                {
                    // Positions 184..223, 40 characters.
                    return GetFieldByKurzBezeichnung("AGADRZU");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'Anschriftenzusatz'";
                    log.Error("[DatenbausteinDbag.Anschriftenzusatz] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Name des Ansprechpartners beim Arbeitgeber</summary>
        public string NameAnsprechpartnerArbeitgeber
        {
            get
            {
                try
                {
                    // Positions 224..283, 60 characters, the widest field of the block.
                    return GetFieldByKurzBezeichnung("AGAP");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'NameAnsprechpartnerArbeitgeber'";
                    log.Error("[DatenbausteinDbag.NameAnsprechpartnerArbeitgeber] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>Telefon des Ansprechpartners</summary>
        public string TelefonAnsprechpartnerArbeitgeber
        {
            get
            {
                try
                {
                    // Positions 284..308, 25 characters.
                    return GetFieldByKurzBezeichnung("AGTEL");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'TelefonAnsprechpartnerArbeitgeber'";
                    log.Error("[DatenbausteinDbag.TelefonAnsprechpartnerArbeitgeber] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>e-Mail des Ansprechpartners</summary>
        public string EMailAdresseAnsprechpartnerArbeitgeber
        {
            get
            {
                try
                {
                    // Positions 309..378. This is the last field, so reading it needs the record
                    // to reach at least position 378 plus Offset; a shorter record makes this
                    // getter throw.
                    return GetFieldByKurzBezeichnung("AGEMAIL");
                }
                catch (System.Exception e)
                {
                    var msg = "Fehler beim Zugriff auf 'EMailAdresseAnsprechpartnerArbeitgeber'";
                    log.Error("[DatenbausteinDbag.EMailAdresseAnsprechpartnerArbeitgeber] " + msg, e);
                    throw new EveException(msg, e);
                }
            }
        }

        /// <summary>
        /// Set once in the constructor and read by Satz on every field access; the block keeps no
        /// copy of the record text.
        /// </summary>
        public IDatensatz Owner { get; private set; }
    }
}
