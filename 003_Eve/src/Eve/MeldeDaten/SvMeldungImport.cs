/*
 * Imports one received social-insurance data file. The constructor reads or decrypts the bytes
 * into a MessageInfo and gathers its DBFE error records. ExecuteImport then writes protocol
 * entries and runs the import stages in a fixed order: DSRA, DSKK, the numbers gathered by
 * SearchForSocialSecurityNumbers, then DBBM. It returns false at the first stage that fails, and
 * if no stage applies it hands the message to MessageResponseHandler. The static ImportDsra,
 * ImportDskk and ImportDbbm also accept several files and store FirmaRueckmeldung rows per
 * company. Each skips a row that matches an existing one in type, company, file name and sender,
 * and commits only when everything succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BeanIO;
using Eve.Crypt;
using Eve.DB;
using Eve.MeldeDaten.Abtractions;
using Eve.Uebertragung;
using Eve.Uebertragung.Extra14;
using Quanedex.Common.OSTC;
using Quanedex.Entities;
using Quanedex.SocialInsurance.Germany.Messages.Pocos;
using Quanedex.SocialInsurance.Germany.Messages.Pocos.ELENA;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;

namespace Eve.MeldeDaten
{
    using Exception = System.Exception;
    /// <summary>
    /// Instances are fully prepared by the constructor; ExecuteImport is the only public step that
    /// writes, and it needs an open session from the caller.
    /// </summary>
    internal class SvMeldungImport
    {
        /// <summary>
        /// File name passed to MessageInfo.Create, written into every protocol entry and used in
        /// the decryption error message.
        /// </summary>
        private readonly string _dateiname;
        private readonly EveMeldeDatenVerfahrensKuerzel _verfahrensKuerzel;
        private readonly MessageInfo _mdd;
        /// <summary>
        /// Filled once by CollectDbfeRecords; a non-empty list makes ExecuteImport record the
        /// errors and skip every import stage.
        /// </summary>
        private readonly List<DBFE> _datensaetzeDbfe = new List<DBFE>();
        /// <summary>
        /// Materialized in the constructor so that decryption and the later SvnrImport both
        /// enumerate the same certificate list.
        /// </summary>
        private readonly IEnumerable<System.Security.Cryptography.X509Certificates.X509Certificate2> _decryptionCertificates;
        private readonly Mandant _mandant;

        /// <summary>
        /// The assignment order matters: DecryptDataFile reads _decryptionCertificates, _dateiname
        /// and _verfahrensKuerzel, and CollectDbfeRecords reads _mdd, so both calls must come after
        /// the fields they use are set.
        /// </summary>
        public SvMeldungImport(Mandant mandant, byte[] data, string dateiname, EveMeldeDatenVerfahrensKuerzel verfahrensKuerzel, IEnumerable<System.Security.Cryptography.X509Certificates.X509Certificate2> decryptionCertificates)
        {
            _mandant = mandant;
            _decryptionCertificates = decryptionCertificates.ToList();
            _dateiname = dateiname;
            _verfahrensKuerzel = verfahrensKuerzel;
            // Any read or decryption failure surfaces here as an EveException, so a constructed
            // instance always holds a parsed message.
            _mdd = DecryptDataFile(data);
            CollectDbfeRecords();
        }

        public MessageInfo Source => _mdd;

        /// <summary>
        /// Data whose text form starts with the literal "VOSZ" is read as is. Anything else is
        /// first passed through CryptSv.DecryptMessage with the stored certificates and then read.
        /// Either way the parsed message is wrapped in a MessageInfo carrying the file name and
        /// procedure code.
        /// </summary>
        private MessageInfo DecryptDataFile(byte[] data)
        {
            try
            {
                var asciiData = EveConvert.GetStringFromByteArray(data);
                // The length check requires more than the four prefix characters, so a file
                // containing only "VOSZ" goes down the decryption path.
                if (asciiData.Length > 4 && asciiData.StartsWith("VOSZ"))
                    return MessageInfo.Create(Message.Read(data), _dateiname, _verfahrensKuerzel);

                var decrypted = CryptSv.DecryptMessage(data, _decryptionCertificates);
                return MessageInfo.Create(Message.Read(decrypted), _dateiname, _verfahrensKuerzel);
            }
            catch (Exception e)
            {
                // The inner exception is kept so the cause of a read or decryption failure is not
                // lost.
                throw new EveException("Fehler beim Entschlüsseln der Datei " + _dateiname, e);
            }
        }

        /// <summary>
        /// Exposes the same list that ExecuteImport checks, so callers see exactly the records that
        /// blocked the import.
        /// </summary>
        public IEnumerable<DBFE> ErrorRecords => _datensaetzeDbfe;

        private void CollectDbfeRecords()
        {
            // Flattens the DBFE entries of every record in the message and keeps only those whose
            // IsError() is true.
            _datensaetzeDbfe.AddRange(_mdd.Message.Datensaetze.SelectMany(record => record.DBFE.Where(x => x.IsError())));
        }

        /// <summary>
        /// A lazy iterator, so it re-reads the message on every enumeration. Blank or whitespace
        /// values are skipped, and duplicates are left to the SocialSecurityNumbers property.
        /// </summary>
        private IEnumerable<string> SearchForSocialSecurityNumbers()
        {
            foreach (var rec in _mdd.Message.DSMEV02)
            {
                if (!string.IsNullOrWhiteSpace(rec.VSNR))
                    yield return rec.VSNR;
                // The VSNRZH field of DBVR is only read when MMVR is set on the record; the same
                // rule repeats for DSMEV03 to DSMEV05.
                if (rec.MMVR && !string.IsNullOrWhiteSpace(rec.DBVR.VSNRZH))
                    yield return rec.DBVR.VSNRZH;
            }
            foreach (var rec in _mdd.Message.DSMEV03)
            {
                if (!string.IsNullOrWhiteSpace(rec.VSNR))
                    yield return rec.VSNR;
                if (rec.MMVR && !string.IsNullOrWhiteSpace(rec.DBVR.VSNRZH))
                    yield return rec.DBVR.VSNRZH;
            }
            foreach (var rec in _mdd.Message.DSMEV04)
            {
                if (!string.IsNullOrWhiteSpace(rec.VSNR))
                    yield return rec.VSNR;
                if (rec.MMVR && !string.IsNullOrWhiteSpace(rec.DBVR.VSNRZH))
                    yield return rec.DBVR.VSNRZH;
            }
            foreach (var rec in _mdd.Message.DSMEV05)
            {
                if (!string.IsNullOrWhiteSpace(rec.VSNR))
                    yield return rec.VSNR;
                if (rec.MMVR && !string.IsNullOrWhiteSpace(rec.DBVR.VSNRZH))
                    yield return rec.DBVR.VSNRZH;
            }
            // DSVVV01 records contribute VSNRVFNR, while DEUEV_DSVVV01 records contribute VSNR.
            foreach (DSVV q in _mdd.Message.DSVVV01)
            {
                if (!string.IsNullOrWhiteSpace(q.VSNRVFNR))
                    yield return q.VSNRVFNR;
            }
            foreach (var q in _mdd.Message.DEUEV_DSVVV01)
            {
                if (!string.IsNullOrWhiteSpace(q.VSNR))
                    yield return q.VSNR;
            }
        }

        /// <summary>
        /// Each access re-runs the search and removes duplicates. For example, two DSMEV04 records
        /// with the same VSNR yield that number once.
        /// </summary>
        private IEnumerable<string> SocialSecurityNumbers => SearchForSocialSecurityNumbers().Distinct();

        /// <summary>
        /// Builds an unsaved protocol entry for one number. The caller fills Response and saves it.
        /// </summary>
        private EveMessageProtocol CreateProtocolEntryTemplate(DateTime now, string socialSecurityNumber)
        {
            var protocol = _mdd.CreateProtocolEntry("SvNumberImport");
            protocol.EmployeeSocialSecurityNumber = socialSecurityNumber;
            protocol.FileName = _dateiname;
            protocol.Timestamp = now;
            protocol.Mandant = _mandant;
            return protocol;
        }

        /// <summary>
        /// Returns one entry per distinct number, so the outcome is recorded against each employee
        /// number in the file.
        /// </summary>
        private IEnumerable<EveMessageProtocol> CreateProtocolEntryTemplates(DateTime now)
        {
            var result = SocialSecurityNumbers.Select(socialSecurityNumber => CreateProtocolEntryTemplate(now, socialSecurityNumber)).ToList();
            // With no numbers found, a single entry with an empty number is still produced, so
            // every outcome leaves at least one protocol row.
            if (result.Count == 0)
                result.Add(CreateProtocolEntryTemplate(now, string.Empty));
            return result;
        }

        /// <summary>
        /// Returns false on DBFE errors or on the first failing stage. Otherwise it returns true
        /// when at least one stage ran or the response handler produced query results.
        /// </summary>
        public bool ExecuteImport(ISession session)
        {
            var start = DateTime.Now;
            // Error case: each error record is crossed with each template. Two error records and
            // three distinct numbers give six saved entries, each carrying the record's FE text as
            // its Response.
            if (_datensaetzeDbfe.Count > 0)
            {
                foreach (var record in _datensaetzeDbfe)
                {
                    // Templates are rebuilt per error record because each entry object is saved
                    // separately and must not be reused.
                    foreach (var protocol in CreateProtocolEntryTemplates(start))
                    {
                        protocol.Response = record.FE;
                        session.Save(protocol);
                    }
                }
                // The import stages are never reached once any DBFE error exists.
                return false;
            }

            // The "OK" entries are saved before any stage runs, so they remain in the session even
            // if a later stage returns false.
            foreach (var protocol in CreateProtocolEntryTemplates(start))
            {
                protocol.Response = "OK";
                session.Save(protocol);
            }

            // Set to true by every stage that runs successfully; it decides whether the fallback
            // handler below is used.
            var somethingConvertedOrMatched = false;

            // DSRA data is imported through a separately opened session, not the one passed in.
            if (Source.Message.DSRAV01.Count > 0 || Source.Message.DSRAV02.Count > 0)
            {
                if (!ImportDsra(_mandant, new[] { Source }))
                    return false;
                somethingConvertedOrMatched = true;
            }

            if (Source.Message.DSKKV01.Count > 0 || Source.Message.DSKKV02.Count > 0)
            {
                if (!ImportDskk(session))
                    return false;
                somethingConvertedOrMatched = true;
            }

            // Counts the distinct numbers again; the number import runs only when at least one was
            // found.
            if (SocialSecurityNumbers.Count() > 0)
            {
                if (!ImportSvNr())
                    return false;
                somethingConvertedOrMatched = true;
            }

            if (Source.Message.DBBM.Count > 0)
            {
                // The callback always returns true, so every file passed in is processed.
                if (!ImportDbbm(session, _mandant, new[] { Source }, (s, mdd) => true))
                    return false;
                somethingConvertedOrMatched = true;
            }

            // Fallback for a message that no stage handled: the sender's OSTC certificates are
            // loaded for its Betriebsnummer and the message is passed to MessageResponseHandler.
            if (!somethingConvertedOrMatched)
            {
                var absender = _mandant.Absender;
                var ostcCerts = new OstcCertStore(session, absender).GetCertificates(SenderId.FromBnr(absender.Betriebsnummer));
                var handler = new MessageResponseHandler(session, ostcCerts);
                // Success here means the handler returned at least one query processing result.
                somethingConvertedOrMatched = handler.Process(_mandant, new[] { _mdd }).QueryProcessingResults.Any();
            }

            return somethingConvertedOrMatched;
        }

        /// <summary>
        /// For every DSRAV01 and DSRAV02 record, finds the matching persons, then saves one
        /// FirmaRueckmeldung of type EingabepruefungSv per distinct company of those persons. The
        /// row holds the file's full source data.
        /// </summary>
        internal static bool ImportDsra(Mandant mandant, IEnumerable<MessageInfo> mddFiles)
        {
            var now = DateTime.Now;
            // Works in its own Lohn session with its own transaction; the caller's session is not
            // used.
            using (var session = EveMain.GetLohnSessionFactory().OpenSession())
            {
                // Only companies of the given mandant are loaded. A person whose company id is
                // missing here makes the dictionary lookup below throw KeyNotFoundException.
                var foundCompanies = session.Query<Firma>().Where(x => x.Mandant.Id == mandant.Id).ToDictionary(x => x.Id, x => x);
                var allGood = true;

                using (var tx = session.BeginTransaction())
                {
                    foreach (var mddFile in mddFiles)
                    {
                        // Only the first Vorlaufsatz is read; its recipient number is the fallback
                        // search key and its sender number goes into Text1.
                        var bnRecipient = mddFile.Vorlaufsaetze.First().BetriebsnummerEmpfaenger;
                        var bnSender = mddFile.Vorlaufsaetze.First().BetriebsnummerAbsender;

                        foreach (var rec in mddFile.Message.DSRAV01)
                        {
                            var bbnrAgString = rec.BBNRAG;
                            // Persons are searched under the record's BBNRAG first, and only if
                            // none are found under the file's recipient number.
                            var persons = EveMain.FindPersons(session, mandant, bbnrAgString, rec);
                            if (persons.Count == 0)
                                persons = EveMain.FindPersons(session, mandant, bnRecipient, rec);
                            if (persons.Count == 0)
                            {
                                // An unmatched record marks the whole run as failed. The break
                                // only leaves the DSRAV01 loop, so DSRAV02 records of the same
                                // file and later files are still processed, but nothing is
                                // committed.
                                allGood = false;
                                break;
                            }
                            // Distinct, so several matched persons in one company give a single
                            // row for that company.
                            var companyIds = persons.Select(x => x.Firma.Id).Distinct().ToList();
                            foreach (var companyId in companyIds)
                            {
                                var c = foundCompanies[companyId];

                                var dbItem = new FirmaRueckmeldung
                                {
                                    Type = FirmaRueckmeldungTyp.EingabepruefungSv,
                                    Status = 0,
                                    Change = now,
                                    Create = now,
                                    Firma = c,
                                    FileName = mddFile.Dateiname.Name,
                                    Data = mddFile.Message.SourceData,
                                    Text1 = bnSender
                                };
                                // Loads existing rows of the same type, company and file name. A
                                // new row is saved only if none of them has the same sender in
                                // Text1, so re-importing a file adds nothing.
                                var rueckmeldungenVorhanden = session.Query<FirmaRueckmeldung>().Where(x => x.Type == FirmaRueckmeldungTyp.EingabepruefungSv &&
                                                                                                            x.Firma.Id == companyId &&
                                                                                                            x.FileName == mddFile.Dateiname.Name).ToList();
                                if (!rueckmeldungenVorhanden.Any(x => x.Text1 == bnSender))
                                {
                                    session.Save(dbItem);
                                }
                            }
                        }
                        // Same flow as DSRAV01, except that a person loaded directly by LoadPerson
                        // fixes the company without any search.
                        foreach (var rec in mddFile.Message.DSRAV02)
                        {
                            var companyIds = new List<int>();
                            var bbnrAgString = rec.BBNRAG;

                            var person = EveMain.LoadPerson(session, rec);
                            if (person != null)
                            {
                                companyIds.Add(person.Firma.Id);
                            }
                            else
                            {
                                var persons = EveMain.FindPersons(session, mandant, bbnrAgString, rec);
                                if (persons.Count == 0)
                                    persons = EveMain.FindPersons(session, mandant, bnRecipient, rec);
                                // As above, failing here stops only the DSRAV02 loop of the
                                // current file and prevents the commit.
                                if (persons.Count == 0)
                                {
                                    allGood = false;
                                    break;
                                }
                                companyIds.AddRange(persons.Select(x => x.Firma.Id).Distinct().ToList());
                            }

                            foreach (var companyId in companyIds)
                            {
                                var c = foundCompanies[companyId];

                                var dbItem = new FirmaRueckmeldung
                                {
                                    Type = FirmaRueckmeldungTyp.EingabepruefungSv,
                                    Status = 0,
                                    Change = now,
                                    Create = now,
                                    Firma = c,
                                    FileName = mddFile.Dateiname.Name,
                                    Data = mddFile.Message.SourceData,
                                    Text1 = bnSender
                                };
                                var rueckmeldungenVorhanden = session.Query<FirmaRueckmeldung>().Where(x => x.Type == FirmaRueckmeldungTyp.EingabepruefungSv &&
                                                                                                            x.Firma.Id == companyId &&
                                                                                                            x.FileName == mddFile.Dateiname.Name).ToList();
                                if (!rueckmeldungenVorhanden.Any(x => x.Text1 == bnSender))
                                {
                                    session.Save(dbItem);
                                }
                            }
                        }
                    }
                    // Without a commit, disposing the transaction discards every row saved in this
                    // run.
                    if (allGood)
                        tx.Commit();
                }
                return allGood;
            }
        }

        /// <summary>
        /// Assigns each DSKKV01 and DSKKV02 record to a company and writes a rebuilt message per
        /// company. handleMddFile receives the caller's session, while all reads and writes here go
        /// through a separately opened session2.
        /// </summary>
        internal static bool ImportDskk(ISession session, Mandant mandant, IEnumerable<MessageInfo> mddFiles, Func<ISession, MessageInfo, bool> handleMddFile)
        {
            var now = DateTime.Now;
            using (var session2 = EveMain.GetLohnSessionFactory().OpenSession())
            {
                // Companies of the mandant are grouped by Betriebsnummer, ignoring case, and those
                // with a null or empty number are left out. One number can map to several company
                // ids.
                var foundCompaniesByBBNr = session2.Query<Firma>().Where(x => x.Mandant == mandant && x.Betriebsnummer != null && x.Betriebsnummer != string.Empty).ToLookup(x => x.Betriebsnummer, x => x.Id, StringComparer.OrdinalIgnoreCase);

                var allGood = true;

                using (var tx = session2.BeginTransaction())
                {
                    foreach (var mddFile in mddFiles)
                    {
                        // A rejected file stops the loop over files, and nothing is committed.
                        if (!handleMddFile(session, mddFile)) { allGood = false; break; }

                        var bnRecipient = mddFile.Vorlaufsaetze.First().BetriebsnummerEmpfaenger;
                        var bnSender = mddFile.Vorlaufsaetze.First().BetriebsnummerAbsender;
                        // The first company registered under the file's recipient number, or null
                        // if there is none. It is the fallback when a record cannot be placed.
                        var recipientId = foundCompaniesByBBNr[bnRecipient].Select(x => (int?)x).FirstOrDefault();

                        // Pairs each DSKK record with its chosen company id, which may be null.
                        var correctedRecords = new List<Tuple<int?, IDatensatz>>();


                        foreach (var rec in mddFile.Message.DSKKV01)
                        {
                            int? companyId;

                            var bbnrAgString = rec.BBNRAG;

                            var foundCompanies = foundCompaniesByBBNr[bbnrAgString].ToList();
                            // Zero matches on BBNRAG leave the id null, and the recipient fallback
                            // is applied later during grouping. One match is used directly.
                            // Several matches are narrowed by the persons found.
                            switch (foundCompanies.Count)
                            {
                                case 0:
                                    companyId = null;
                                    break;
                                case 1:
                                    companyId = foundCompanies.Single();
                                    break;
                                default:
                                    // Copied into a local so the query lambdas capture this
                                    // record.
                                    var tempDskk = rec;
                                    //Anhand des Namens schauen, welche Ids es gibt
                                    var founds = session2.Query<Person>().Where(x => foundCompanies.Contains(x.Firma.Id) && x.Personalnummer == tempDskk.AZAG);
                                    // Among the candidate companies, a person must match the
                                    // record's AZAG as Personalnummer. When MMNA is set, FMNA and
                                    // VONA further filter the surname and first name, but only
                                    // when they are not blank.
                                    if (tempDskk.MMNA)
                                    {
                                        if (!string.IsNullOrWhiteSpace(tempDskk.DBNA.FMNA))
                                            founds = founds.Where(x => x.Nachname == tempDskk.DBNA.FMNA);
                                        if (!string.IsNullOrWhiteSpace(tempDskk.DBNA.VONA))
                                            founds = founds.Where(x => x.Vorname == tempDskk.DBNA.VONA);
                                    }
                                    //Filtern, ob irgendetwas existiert -> Id des Unternehmens für die Korrektur
                                    companyId = founds.Select(x => x.Firma.Id).ToList().Select(x => (int?)x).FirstOrDefault() ?? recipientId;
                                    break;
                            }

                            // Records are only collected here; the FirmaRueckmeldung rows are
                            // written after all records of the file are assigned.
                            correctedRecords.Add(new Tuple<int?, IDatensatz>(companyId, rec));
                        }

                        // Identical assignment rules for DSKKV02 records.
                        foreach (var rec in mddFile.Message.DSKKV02)
                        {
                            int? companyId;

                            var bbnrAgString = rec.BBNRAG;

                            var foundCompanies = foundCompaniesByBBNr[bbnrAgString].ToList();
                            switch (foundCompanies.Count)
                            {
                                case 0:
                                    companyId = null;
                                    break;
                                case 1:
                                    companyId = foundCompanies.Single();
                                    break;
                                default:
                                    var tempDskk = rec;
                                    //Anhand des Namens schauen, welche Ids es gibt
                                    var founds = session2.Query<Person>().Where(x => foundCompanies.Contains(x.Firma.Id) && x.Personalnummer == tempDskk.AZAG);
                                    if (tempDskk.MMNA)
                                    {
                                        if (!string.IsNullOrWhiteSpace(tempDskk.DBNA.FMNA))
                                            founds = founds.Where(x => x.Nachname == tempDskk.DBNA.FMNA);
                                        if (!string.IsNullOrWhiteSpace(tempDskk.DBNA.VONA))
                                            founds = founds.Where(x => x.Vorname == tempDskk.DBNA.VONA);
                                    }
                                    //Filtern, ob irgendetwas existiert -> Id des Unternehmens für die Korrektur
                                    companyId = founds.Select(x => x.Firma.Id).ToList().Select(x => (int?)x).FirstOrDefault() ?? recipientId;
                                    break;
                            }

                            correctedRecords.Add(new Tuple<int?, IDatensatz>(companyId, rec));
                        }


                        // One output per distinct company id, with null as its own group. For
                        // example, DSKK records assigned to ids 5, 7 and 5 give two groups.
                        foreach (var companyIdDataGroup in correctedRecords.ToLookup(x => x.Item1, x => x.Item2))
                        {
                            var newData = new List<IDatensatz>();
                            // The leading records up to the first DSKK record and the trailing
                            // records after the last one are copied around each group. For records
                            // A, B, DSKK1, DSKK2, C with DSKK2 in its own group, the group's
                            // message is A, B, DSKK2, C.
                            newData.AddRange(mddFile.Message.Datensaetze.TakeWhile(x => x.KE != "DSKK"));
                            newData.AddRange(companyIdDataGroup);
                            newData.AddRange(mddFile.Message.Datensaetze.Reverse().TakeWhile(x => x.KE != "DSKK").Reverse());
                            var sw = new StringWriter();
                            // Each record is written through the "super-message" stream mapping.
                            // Disposing the writer before reading sw ensures the output is
                            // complete.
                            using (var writer = EveMain.StreamFactory.CreateWriter("super-message", sw))
                            {
                                foreach (var rec in newData)
                                {
                                    writer.Write(rec);
                                }
                            }
                            var data = sw.ToString();

                            // The null group falls back to the recipient's company.
                            var companyId = companyIdDataGroup.Key ?? recipientId;
                            if (companyId == null)
                            {
                                // If no company can be found even through the recipient, the run
                                // is marked failed. The break ends the group loop for this file
                                // only, and the commit is skipped.
                                allGood = false;
                                break;
                            }
                            // The row uses type EingabepruefungUV and holds the rebuilt message
                            // text rather than the original source data.
                            var c = session2.Query<Firma>().SingleOrDefault(x => x.Id == companyId);

                            var dbItem = new FirmaRueckmeldung
                            {
                                Type = FirmaRueckmeldungTyp.EingabepruefungUV,
                                Status = 0,
                                Change = now,
                                Create = now,
                                Firma = c,
                                FileName = mddFile.Dateiname.Name,
                                Data = data,
                                Text1 = bnSender
                            };
                            // The same duplicate check as in ImportDsra, against rows of type
                            // EingabepruefungUV.
                            var rueckmeldungenVorhanden = session2.Query<FirmaRueckmeldung>().Where(x => x.Type == FirmaRueckmeldungTyp.EingabepruefungUV &&
                                                                                                        x.Firma.Id == companyId &&
                                                                                                        x.FileName == mddFile.Dateiname.Name).ToList();
                            if (!rueckmeldungenVorhanden.Any(x => x.Text1 == bnSender))
                            {
                                session2.Save(dbItem);
                            }
                        }


                    }
                    if (allGood)
                        tx.Commit();
                }
                return allGood;
            }
        }

        /// <summary>
        /// Runs inside the caller's session and opens a transaction on it. Rows of type
        /// EingabepruefungUVAbgleich are attached to the company of an existing FirmaMeldungGKV.
        /// </summary>
        internal static bool ImportDbbm(ISession session, Mandant mandant, IEnumerable<MessageInfo> mddFiles, Func<ISession, MessageInfo, bool> handleMddFile)
        {
            var now = DateTime.Now;
            var allGood = true;
            // Committed only if every file passed handleMddFile.
            using (var tx = session.BeginTransaction())
            {
                foreach (var mddFile in mddFiles)
                {
                    // A rejected file stops the loop over files and prevents the commit.
                    if (!handleMddFile(session, mddFile)) { allGood = false; break; }

                    // Only the first Vorlaufsatz supplies the sender number stored in Text1.
                    var bnSender = mddFile.Vorlaufsaetze.First()?.BetriebsnummerAbsender;
                    //Meldungen
                    foreach (var groupPartInfoId in mddFile.Message.DSMEV04.Where(x => x.DBBM != null).Select(x => x.DSID).Concat(mddFile.Message.DSMEV05.Where(x => x.DBBM != null).Select(x => x.DSID)))
                    {
                        // The DSID of every DSMEV04 and DSMEV05 record with a DBBM block is used
                        // as a FirmaMeldungGKV id. A DSID without a stored report is skipped
                        // without marking the run as failed.
                        var meldung = session.Get<FirmaMeldungGKV>(groupPartInfoId);
                        if (meldung == null)
                            continue;
                        // The whole message is serialized unchanged, so every report matched in
                        // one file gets the same data text.
                        var correctedData = new List<IDatensatz>();
                        correctedData.AddRange(mddFile.Message.Datensaetze);
                        var sw = new StringWriter();
                        using (var writer = EveMain.StreamFactory.CreateWriter("super-message", sw))
                        {
                            foreach (var rec in correctedData)
                            {
                                writer.Write(rec);
                            }
                        }
                        var data = sw.ToString();
                        var dbItem = new FirmaRueckmeldung
                        {
                            Type = FirmaRueckmeldungTyp.EingabepruefungUVAbgleich,
                            Status = 0,
                            Change = now,
                            Create = now,
                            Firma = meldung.Firma,
                            FileName = mddFile.Dateiname.Name,
                            Data = data,
                            Text1 = bnSender
                        };
                        var rueckmeldungenVorhanden = session.Query<FirmaRueckmeldung>().Where(x => x.Type == FirmaRueckmeldungTyp.EingabepruefungUVAbgleich &&
                                                                                                    x.Firma == meldung.Firma &&
                                                                                                    x.FileName == mddFile.Dateiname.Name).ToList();
                        // Saves only when no row of this type, company and file name already
                        // carries the same sender.
                        if (rueckmeldungenVorhanden.Count(x => x.Text1 == bnSender) == 0)
                        {
                            session.Save(dbItem);
                        }
                    }
                }
                // Without a commit, disposing the transaction discards the rows saved in this run.
                if (allGood)
                    tx.Commit();
            }
            return allGood;
        }

        /// <summary>
        /// Instance shortcut that imports only this message and always accepts it in the callback.
        /// </summary>
        private bool ImportDskk(ISession session)
        {
            return ImportDskk(session, _mandant, new[] { Source }, (s, mdd) => true);
        }

        /// <summary>
        /// Builds an SvnrImport from the already decrypted message with DatenHerkunft.Manuell.
        /// Nothing is written unless every record counted by AnzahlDatensaetze was read in.
        /// </summary>
        private bool ImportSvNr()
        {
            var converter = new SvnrImport(_mandant, _mdd, DatenHerkunft.Manuell, _dateiname, _verfahrensKuerzel, _decryptionCertificates);
            // A count mismatch returns false before any write, so the number import is all or
            // nothing at this point.
            if (converter.AnzahlDatensaetze != converter.AnzahlEingelesen)
                return false;

            // Each entry is written separately through DbOperation, outside the session passed to
            // ExecuteImport.
            foreach (var svnr in converter.Svnr)
                DbOperation.WriteSvnrDatensatz(svnr);
            return true;
        }
    }
}
