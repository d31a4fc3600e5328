/*
 * Extracts insurance numbers, with name, birth and address data, from the DSME records of a
 * reporting file and collects them as EveSvnr entries. Either constructor stores the file context
 * and then runs FillSvnr. The byte-array path first decrypts the data and parses it into a
 * MessageInfo. FillSvnr pairs each parsed record with its source line and passes DSME02, DSME0301
 * and DSME04 records to an InitFromDsme overload. Each overload builds the entry in the shared
 * _svnr field, which FillNamen, FillGeburtsdaten and FillAdressdaten then complete, so those
 * helpers need _svnr to exist first.
 */
using log4net;
using SocialInsurance.Germany.Messages.Pocos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Quanedex.Entities;
using Eve.Crypt;

namespace Eve.MeldeDaten
{
    using Exception = System.Exception;
    internal class SvnrImport
    {
        /// <summary>
        /// Client written into every created entry; set once by the constructors.
        /// </summary>
        private readonly Mandant _mandant;
        private string _dateiname;
        private DatenHerkunft _herkunft;
        private EveMeldeDatenVerfahrensKuerzel _verfahrensKuerzel;
        /// <summary>
        /// Record type label that appears in every log line; each InitFromDsme overload sets it to
        /// DSME before it logs anything.
        /// </summary>
        private string _kennung;

        // ReSharper disable FieldCanBeMadePrivate.Global
        // ReSharper disable InconsistentNaming
        public int AnzahlDatensaetze;
        /// <summary>
        /// AnzahlEingelesen counts only records that yielded an entry, while AnzahlDatensaetze
        /// counts every DSME02, DSME0301 or DSME04 record. With three such records, one of them
        /// lacking an insurance number, the counts end as 3 and 2.
        /// </summary>
        public int AnzahlEingelesen;
        // ReSharper restore InconsistentNaming
        // ReSharper restore FieldCanBeMadePrivate.Global
        private EveSvnr _svnr;
        /// <summary>
        /// Class-wide logger in the repository named by EveMain.LogRepositoryName, keyed by this
        /// class's type.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Filled once in each constructor and used only when raw bytes have to be decrypted.
        /// </summary>
        private List<X509Certificate2> _decryptionCertificates;

        /// <summary>
        /// Prefixes each message with file name, origin, record label and AnzahlDatensaetze.
        /// Callers pass AnzahlDatensaetze++ as the index, so the counter is already incremented
        /// while they log: the first record (index 0) is reported as Datensatznummer 1.
        /// </summary>
        private void WriteLogInfo(string message)
        {
            // Enum.GetName gives null for a value with no defined member, and the concatenation
            // then shows an empty string.
            var herkunft = Enum.GetName(typeof (DatenHerkunft), _herkunft);
            Log.Info(
                "Datei " + _dateiname +
                ", Herkunft " + herkunft +
                ", Kennung + " + _kennung +
                ", Datensatznummer " + AnzahlDatensaetze +
                ": " + message);
        }

        /// <summary>
        /// Liste der SVNRs mit den dazu passenden Adressdaten aus der angerufenen Message
        /// </summary>
        public IEnumerable<EveSvnr> Svnr => _datensaetzeSvnr;

        /// <summary>
        /// Backing list for Svnr. Entries are appended in record order, and only for records that
        /// carry an insurance number.
        /// </summary>
        private List<EveSvnr> _datensaetzeSvnr = new List<EveSvnr>();

        /// <summary>
        /// Initialize SVNR import for DEUV / DSME
        /// </summary>
        public SvnrImport(Mandant mandant, MessageInfo mdd, DatenHerkunft herkunft, string dateiname, EveMeldeDatenVerfahrensKuerzel verfahrensKuerzel, IEnumerable<X509Certificate2> decryptionCertificates)
        {
            _mandant = mandant;
            _herkunft = herkunft;
            _dateiname = dateiname;
            _verfahrensKuerzel = verfahrensKuerzel;
            // ToList evaluates the certificate sequence once, so later changes to the caller's
            // sequence do not affect decryption.
            _decryptionCertificates = decryptionCertificates.ToList();

            // The whole import runs inside the constructor; Svnr and both counters are already
            // filled when it returns.
            FillSvnr(mdd);
        }

        /// <summary>
        /// Initialize SVNR import for DSME during registration
        /// </summary>
        public SvnrImport(Mandant mandant, byte[] data, DatenHerkunft herkunft, string dateiname, EveMeldeDatenVerfahrensKuerzel verfahrensKuerzel, IEnumerable<X509Certificate2> decryptionCertificates)
        {
            _mandant = mandant;
            _herkunft = herkunft;
            _dateiname = dateiname;
            _verfahrensKuerzel = verfahrensKuerzel;
            _decryptionCertificates = decryptionCertificates.ToList();
            // This path expects encrypted bytes, which are decrypted and parsed before the shared
            // MessageInfo overload runs.
            FillSvnr(data);
        }

        // ReSharper disable once InconsistentNaming
        private void FillSvnr(byte[] bytes)
        {
            byte[] data = null;

            try
            {
                data = CryptSv.DecryptMessage(bytes, _decryptionCertificates);
            }
            catch (Exception ex)
            {
                // Any decryption failure is rethrown as EveException naming the file, with the
                // original error kept as the inner exception. Parsing errors from Message.Read
                // below are not wrapped.
                throw new EveException("Fehler beim Entschlüsseln der Datei " + _dateiname, ex);
            }
            // The parsed message is wrapped with the file name and procedure code, so both
            // constructors go through the same FillSvnr(MessageInfo) logic.
            var mdd = MessageInfo.Create(Message.Read(data), _dateiname, _verfahrensKuerzel);
            FillSvnr(mdd);
        }

        private void FillSvnr(MessageInfo mdd)
        {
            // Counters restart at zero on each call, but entries already in _datensaetzeSvnr stay
            // in the list.
            AnzahlDatensaetze = 0;
            AnzahlEingelesen = 0;
            // Splitting on both CR and LF and dropping empty strings yields one entry per nonblank
            // source line. For "A\r\nB" the split gives A, an empty string and B, and the filter
            // keeps A and B.
            var lines = mdd.Message.SourceData.Split('\r', '\n').Where(x => !string.IsNullOrEmpty(x)).ToList();
            var i = 0;
            foreach (var datensatz in mdd.Message.Datensaetze)
            {
                // Records and nonblank lines are expected to match one to one in order. i advances
                // for every record, including skipped types, so they stay aligned. A message with
                // fewer lines than records throws ArgumentOutOfRangeException here.
                var line = lines[i++];
                if (datensatz is DSME02)
                {
                    // The post-increment passes the zero-based position among the three handled
                    // record types as RecordIndex, so other record types leave no gaps.
                    InitFromDsme((DSME02) datensatz, AnzahlDatensaetze++, line);
                }
                else if (datensatz is DSME0301)
                {
                    InitFromDsme((DSME0301) datensatz, AnzahlDatensaetze++, line);
                }
                else if (datensatz is DSME04)
                {
                    InitFromDsme((DSME04)datensatz, AnzahlDatensaetze++, line);
                }
            }
        }

        /// <summary>
        /// Builds an entry for a DSME02 record. The insurance number comes from VSNR, or else from
        /// DBVR.VSNRZH when MMVR is set. With neither, the record is logged and skipped, and
        /// AnzahlEingelesen is not increased. Name, birth and address blocks are filled next, and a
        /// missing birth date is derived from the insurance number.
        /// </summary>
        public void InitFromDsme(DSME02 dsme, int index, string line)
        {
            _kennung = "DSME";
            _svnr = new EveSvnr
            {
                RecordIndex = index,
                DatenHerkunft = _herkunft,
                Dateiname = _dateiname,
                Mandant = _mandant,
                Daten = line,
            };
            if (!string.IsNullOrWhiteSpace(dsme.VSNR))
            {
                WriteLogInfo("Versicherungsnummer im DSME gefunden");
                _svnr.Versicherungsnummer = dsme.VSNR;
            }
            else if (dsme.MMVR && !string.IsNullOrWhiteSpace(dsme.DBVR.VSNRZH))
            {
                WriteLogInfo("Versicherungsnummer im DBVR gefunden");
                _svnr.Versicherungsnummer = dsme.DBVR.VSNRZH;
            }
            else
            {
                WriteLogInfo("Datensatz enthält keine Versicherungsnummer");
                return;
            }
            FillNamen(dsme.DBNA);
            FillGeburtsdaten(dsme.DBGB);
            FillAdressdaten(dsme.DBAN);
            _svnr.DatenGespeichert = DateTime.Now;
            _svnr.Betriebsnummer = dsme.BBNREP;
            // Reached only when DBGB was null, because FillGeburtsdaten otherwise always sets the
            // date; the fallback derives it from Versicherungsnummer.
            if (!_svnr.Geburtsdatum.HasValue)
            {
                _svnr.Geburtsdatum = EveConvert.DateTimeFromInsurancePolicyNumber(_svnr.Versicherungsnummer);
            }
            _datensaetzeSvnr.Add(_svnr);
            AnzahlEingelesen ++;
            // The finished entry now lives in the list, and clearing the field ends the build step
            // for this record.
            _svnr = null;
        }

        /// <summary>
        /// Same steps as the DSME02 overload, applied to a DSME0301 record with the same field
        /// names.
        /// </summary>
        public void InitFromDsme(DSME0301 dsme, int index, string line)
        {
            _kennung = "DSME";
            _svnr = new EveSvnr
            {
                RecordIndex = index,
                DatenHerkunft = _herkunft,
                Dateiname = _dateiname,
                Mandant = _mandant,
                Daten = line,
            };
            if (!string.IsNullOrWhiteSpace(dsme.VSNR))
            {
                WriteLogInfo("Versicherungsnummer im DSME gefunden");
                _svnr.Versicherungsnummer = dsme.VSNR;
            }
            else if (dsme.MMVR && !string.IsNullOrWhiteSpace(dsme.DBVR.VSNRZH))
            {
                WriteLogInfo("Versicherungsnummer im DBVR gefunden");
                _svnr.Versicherungsnummer = dsme.DBVR.VSNRZH;
            }
            else
            {
                WriteLogInfo("Datensatz enthält keine Versicherungsnummer");
                return;
            }
            FillNamen(dsme.DBNA);
            FillGeburtsdaten(dsme.DBGB);
            FillAdressdaten(dsme.DBAN);
            _svnr.DatenGespeichert = DateTime.Now;
            _svnr.Betriebsnummer = dsme.BBNREP;
            if (!_svnr.Geburtsdatum.HasValue)
            {
                _svnr.Geburtsdatum = EveConvert.DateTimeFromInsurancePolicyNumber(_svnr.Versicherungsnummer);
            }
            _datensaetzeSvnr.Add(_svnr);
            AnzahlEingelesen ++;
            _svnr = null;
        }

        /// <summary>
        /// Same steps for a DSME04 record, except that the Betriebsnummer is taken from EPNR rather
        /// than BBNREP.
        /// </summary>
        public void InitFromDsme(DSME04 dsme, int index, string line)
        {
            _kennung = "DSME";
            _svnr = new EveSvnr
            {
                RecordIndex = index,
                DatenHerkunft = _herkunft,
                Dateiname = _dateiname,
                Mandant = _mandant,
                Daten = line,
            };

            if (!string.IsNullOrWhiteSpace(dsme.VSNR))
            {
                WriteLogInfo("Versicherungsnummer im DSME gefunden");
                _svnr.Versicherungsnummer = dsme.VSNR;
            }
            else if (dsme.MMVR && !string.IsNullOrWhiteSpace(dsme.DBVR.VSNRZH))
            {
                WriteLogInfo("Versicherungsnummer im DBVR gefunden");
                _svnr.Versicherungsnummer = dsme.DBVR.VSNRZH;
            }
            else
            {
                WriteLogInfo("Datensatz enthält keine Versicherungsnummer");
                return;
            }
            FillNamen(dsme.DBNA);
            FillGeburtsdaten(dsme.DBGB);
            FillAdressdaten(dsme.DBAN);
            _svnr.DatenGespeichert = DateTime.Now;
            _svnr.Betriebsnummer = dsme.EPNR;
            if (!_svnr.Geburtsdatum.HasValue)
            {
                _svnr.Geburtsdatum = EveConvert.DateTimeFromInsurancePolicyNumber(_svnr.Versicherungsnummer);
            }
            _datensaetzeSvnr.Add(_svnr);
            AnzahlEingelesen ++;
            _svnr = null;
        }

        /// <summary>
        /// Copies surname and first name into the entry under construction and expects _svnr to be
        /// set by an InitFromDsme overload. A null block only logs and leaves both names unset.
        /// </summary>
        public void FillNamen(DBNA dbna)
        {
            if (dbna == null)
            {
                WriteLogInfo("Name fehlt (Datenbaustein dbna)");
                return;
            }
            _svnr.Familienname = dbna.FMNA;
            _svnr.Vorname = dbna.VONA;
        }

        /// <summary>
        /// Sets birth date and birthplace. With a null block both stay unset, which lets the caller
        /// fall back to the date derived from the insurance number.
        /// </summary>
        public void FillGeburtsdaten(DBGB dbgb)
        {
            if (dbgb == null)
            {
                WriteLogInfo("Geburtsdaten fehlen (Datenbaustein dbgb)");
                return;
            }
            // GBDT is taken at midnight, so the stored DateTime carries no time of day.
            _svnr.Geburtsdatum = dbgb.GBDT.AtMidnight().ToDateTimeUnspecified();
            _svnr.Geburtsort = dbgb.GBOT;
        }

        /// <summary>
        /// Copies street, house number, town and postal code. A null block logs once and leaves all
        /// four unset.
        /// </summary>
        public void FillAdressdaten(DBAN dban)
        {
            if (dban == null)
            {
                WriteLogInfo("Anschrift fehlt (Datenbaustein dban)");
                return;
            }
            _svnr.Strasse = dban.STR;
            _svnr.Hausnummer = dban.NR;
            _svnr.Wohnort = dban.ORT;
            _svnr.Plz = dban.PLZ;
        }
    }
}
