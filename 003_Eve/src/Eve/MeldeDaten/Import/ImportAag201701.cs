/*
 * Imports AAG reply messages: each DSRAV02 data record is matched to an employee of the target
 * firms and turned into FirmaMeldungGKV rows, one for each contact, refund, name and error block
 * it carries, saved through NHibernate. The parameterless Import walks the mandant's stored AAG
 * replies in its own session and transaction and returns a text summary of the refund blocks. The
 * public Import(MessageInfo, …) uses the injected session and creates one FirmaRueckmeldung per
 * matched firm. Both routes share the private Import, which counts the records that were processed
 * and sets Failure, PartialFailure or Success on each FirmaRueckmeldung involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autofac;
using BeanIO;
using Quanedex.Common.DbUtil;
using Quanedex.Entities;
using NHibernate;
using NHibernate.Linq;
using NLog;
using SocialInsurance.Germany.Messages.Pocos.AAG;
using DBAP01 = SocialInsurance.Germany.Messages.Pocos.DBAP01;
using DBRA02 = SocialInsurance.Germany.Messages.Pocos.AAG.DBRA02;
using ISession = NHibernate.ISession;

namespace Eve.MeldeDaten.Import
{
    using Exception = System.Exception;
    /// <summary>
    /// Holds the mandant and session given at construction, and collects the texts for unmatched
    /// records in ErrorMessages across calls, so one instance accumulates messages from every
    /// import it runs.
    /// </summary>
    public class ImportAag201701
    {
        private readonly Mandant _mandant;
        private readonly ISession _session;

        private static readonly Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The stored reply text is turned back into bytes with ISO-8859-1 before Message.Read
        /// parses it in Import.
        /// </summary>
        private readonly Encoding _mddEncoding = Encoding.GetEncoding("iso-8859-1");

        public ImportAag201701(ISession session, Mandant mandant)
        {
            _mandant = mandant;
            _session = session;
        }

        /// <summary>
        /// Filled only for records whose person cannot be found. It is never cleared, so messages
        /// from earlier imports on the same instance remain.
        /// </summary>
        public List<string> ErrorMessages { get; } = new List<string>();

        /// <summary>
        /// Parses the stored Data directly, without the ISO-8859-1 byte conversion that Import
        /// applies, and returns the message's data records.
        /// </summary>
        public static IReadOnlyCollection<DSRA02> GetDataRecords(FirmaRueckmeldung rueckmeldung)
        {
            var message = Message.Read(rueckmeldung.Data);
            return message.DSRAV02;
        }

        public IReadOnlyList<FirmaRueckmeldung> LoadOpenRecords()
        {
            // Uses the same filter as Import (AAG type, status Success, firm belonging to this
            // mandant), but runs it on the injected session.
            return _session.Query<FirmaRueckmeldung>()
                .Where(x => x.Firma.Mandant.Id == _mandant.Id
                            && x.Type == FirmaRueckmeldungTyp.AAG
                            && x.Status == (int)ImportStatus.Success)
                .ToList();
        }

        /// <summary>
        /// Verarbeitet alle noch nicht verarbeiteten Rückmeldungen in der Datenbank.
        /// </summary>
        public string Import()
        {
            // Opens its own session instead of using _session, so everything done here is
            // committed or discarded by the transaction below, independent of the injected
            // session.
            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            using (var trans = session.BeginTransaction())
            {
                var aagData = new StringBuilder();


                string ixvalioData = string.Empty;


                var rueckmeldungen = session.Query<FirmaRueckmeldung>()
                    .Where(x => x.Type == FirmaRueckmeldungTyp.AAG
                                && x.Status == (int)ImportStatus.Success)
                    .Where(x => x.Firma.Mandant.Id == _mandant.Id)
                    .ToList();

                foreach (var rm in rueckmeldungen)
                {
                    // Wraps the reply's single firm in a list so the person search in the private
                    // Import is limited to that firm.
                    var firmen = session.Query<Firma>().Where(x =>x.Id == rm.Firma.Id).ToList();
                    // The reply's stored text is re-encoded to ISO-8859-1 bytes and parsed again
                    // before import.
                    var messageInfo = MessageInfo.Create(Message.Read(_mddEncoding.GetBytes(rm.Data)), rm.FileName, EveMeldeDatenVerfahrensKuerzel.GKV);
                    var imp = Import(session, rm, messageInfo, firmen);

                    // Only refund (DBRA) elements go into the summary. Each adds the health
                    // insurer name, the person's name and personnel number, and a blank line.
                    var rls = imp.MessageElements.Where(x => x.IstDBRA);
                    foreach (var rl in rls)
                    {
                        aagData.AppendLine(rl.Person.Krankenkasse.Name1);
                        aagData.AppendLine($"für {rl.Person.Nachname}, {rl.Person.Vorname} (Pers. Nr. {rl.Person.Personalnummer})");
                        aagData.AppendLine();
                    }

                    // Flushes after each reply so its rows and status changes reach the database
                    // before the next reply is processed. They still depend on the single commit
                    // below.
                    session.Flush();
                }

                trans.Commit();

                // The header is added only when at least one refund line was appended, i.e. the
                // builder is not empty.
                if (aagData.Length > 1)
                {
                    aagData.Insert(0, "Es liegen AAG - Rückmeldungen vor.\n\n");
                }

                return $"{ixvalioData}\n\n{aagData}";
            }
        }
        /// <summary>
        /// Entry point for a message that has no stored reply yet: passing null as the reply makes
        /// the private Import create and save one FirmaRueckmeldung per firm that a record matches.
        /// It does not begin or commit a transaction itself.
        /// </summary>
        public IxvalioImportResult Import(MessageInfo messageInfo, IReadOnlyCollection<Firma> targetCompanies)
        {
            return Import(_session, null, messageInfo, targetCompanies);
        }

        /// <summary>
        /// Importiert eine AAG - Nachricht
        /// </summary>
        private IxvalioImportResult Import(ISession session, FirmaRueckmeldung rueckmeldung, MessageInfo messageInfo, IReadOnlyCollection<Firma> targetCompanies)
        {
            // One new reply per firm, reused for all later records of the same firm in this
            // message. It is filled only when no existing reply was passed in.
            var firmenRueckmeldungen = new Dictionary<Firma, FirmaRueckmeldung>();

            var ixvalioResult = new List<FirmaMeldungGKV>();

            // Counts records that got through without exception and with a matched person. It
            // decides the final status.
            var anzahlImportiert = 0;

            foreach (var datensatz in messageInfo.Message.DSRAV02)
            {
                try
                {
                    // With no target companies no search is run and the record ends up unmatched.
                    // Otherwise the first person of those firms matching the insurance number,
                    // AZAG and name block is taken.
                    var person = targetCompanies.Count == 0 ? null : EveMain.FindPersons(session, q => q.Where(x => targetCompanies.Contains(x.Firma)), datensatz.VSNR, datensatz.AZAG, datensatz.DBNA).FirstOrDefault();
                    var firma = person?.Firma;
                    FirmaRueckmeldung rm;
                    // When a reply was passed in it is used for every record. Without one, a
                    // firm-specific reply is created on first use and saved immediately. If no
                    // firm was found, rm stays null, but the person check below then skips the
                    // record.
                    if (rueckmeldung == null && firma != null)
                    {
                        if (!firmenRueckmeldungen.TryGetValue(firma, out rm))
                        {
                            var now = DateTime.Now;
                            rm = new FirmaRueckmeldung
                            {
                                Firma = firma,
                                Data = messageInfo.Message.SourceData,
                                FileName = messageInfo.Dateiname.Name,
                                Status = (int?)ImportStatus.Success,
                                Type = FirmaRueckmeldungTyp.AAG,
                                RueckmeldungFirmaMeldungenGKV = new List<FirmaMeldungGKV>(),
                                Create = now,
                                Change = now
                            };

                            firmenRueckmeldungen.Add(firma, rm);

                            session.Save(rm);
                        }
                    }
                    else
                    {
                        rm = rueckmeldung;
                    }

                    if (person == null)
                    {
                        // The reply ID part is empty when called through the public Import,
                        // because no reply was passed in.
                        var message = $"Eine Rückmeldung für Person {datensatz?.DBNA?.FMNA}, {datensatz?.DBNA?.VONA} (Personalnummer {datensatz?.AZAG}) kann nicht " +
                                      $"zugeordnet werden. (Rückmeldung-ID {rueckmeldung?.Id}," +
                                      $" Ziel-Betriebnummern: {string.Join(",", targetCompanies.Select(x => $"{x.Betriebsnummer} (ID:{x.Id})"))})";
                        _log.Error(message);
                        ErrorMessages.Add(message);
                        // Unmatched records are not counted, so even one of them turns a full
                        // success into PartialFailure.
                        continue;
                    }

                    // Captures one timestamp for the record, so every element created from it gets
                    // the same MeldungDat.
                    var meldungAagInfo = new CreateMeldungAagInfo02(rm, firma, person, datensatz);

                    // Each flag that is set yields its own element. A record with contact, refund
                    // and name blocks plus two error blocks produces five FirmaMeldungGKV rows.
                    if (datensatz.MMAP)
                    {
                        var meldungAAG01 = CreateMeldungAAG(meldungAagInfo, datensatz.DBAP, session,
                            (meldung, block) =>
                            {
                                meldung.IstDBAP = true;

                                meldung.IstAnsprechpartnerMann = block.ANRAP == "M";
                                meldung.AnsprechpartnerName = block.NAMEAP;
                                meldung.AnsprechpartnerTelefon = block.TELAP;
                                meldung.AnsprechpartnerFax = block.FAXAP;
                                meldung.AnsprechpartnerEmail = block.EMAILAP;

                                meldung.KrankenkasseName1 = block.NAME1;
                                meldung.KrankenkasseName2 = block.NAME2;
                                meldung.KrankenkasseName3 = block.NAME3;
                                meldung.KrankenkassePlz = block.PLZ;
                                meldung.KrankenkasseOrt = block.ORT;
                                meldung.KrankenkasseHausnummer = block.NR;
                            });

                        ixvalioResult.Add(meldungAAG01);
                        session.Save(meldungAAG01);
                    }

                    if (datensatz.MMRM)
                    {
                        var meldungAAG01 = CreateMeldungAAG(meldungAagInfo, datensatz.DBRA, session, (meldung, block) =>
                        {
                            meldung.IstDBRA = true;

                            meldung.Von = block.EZEITVOM.ToDateTimeUnspecified();
                            meldung.Bis = block.EZEITBIS.ToDateTimeUnspecified();
                            // Amounts are divided by 100, e.g. 12345 becomes 123.45.
                            meldung.ErstattungsbetragBeantragter = block.BEBU / 100d;
                            meldung.ErstattungsbetragFestgestellt = block.FEBU / 100d;
                            // The deviation reason is zero-padded to two digits, e.g. 5 becomes
                            // "05", which the check after saving compares against "00".
                            meldung.GrundAbweichung = $"{block.GAB:00}";
                            meldung.KennzeichenFeststellung = block.KENNF;
                            meldung.AbweichenderAnfangErstattungszeitraum = block.AEZEITVOM?.ToDateTimeUnspecified();
                            meldung.AbweichendesEndeErstattingszeitraum = block.AEZEITBIS?.ToDateTimeUnspecified();
                        });

                        ixvalioResult.Add(meldungAAG01);
                        session.Save(meldungAAG01);

                        // Any reason other than "00" marks the refund whose Id string equals the
                        // element's DatensatzId as Abgelehnt. When no DatensatzId could be
                        // resolved, nothing matches and no refund changes.
                        if (meldungAAG01.GrundAbweichung != "00")
                        {
                            var erstattung = session.Query<EntgeltErstattung>()
                                .Where(x => x.Firma == meldungAAG01.Firma && x.Person == meldungAAG01.Person &&
                                            x.Id.ToString() == meldungAAG01.DatensatzId).FirstOrDefault();
                            if (erstattung != null)
                            {
                                erstattung.Status = (int)OnlineErstattungHelper.EErstattungsStatus.Abgelehnt;
                                session.Save(erstattung);
                            }
                        }
                    }

                    if (datensatz.MMNA)
                    {
                        var meldungAAG01 = CreateMeldungAAG(meldungAagInfo, datensatz.DBNA, session, (meldung, block) =>
                        {
                            meldung.IstDBNA = true;

                            meldung.Name = block.FMNA;
                            meldung.Vorname = block.VONA;
                            meldung.NamenVorsatz = block.VOSA;
                            meldung.NamenZusatz = block.NAZU;
                            meldung.Titel = block.TITEL;
                        });

                        ixvalioResult.Add(meldungAAG01);
                        session.Save(meldungAAG01);
                    }

                    foreach (var dbfe in datensatz.DBFE)
                    {
                        var meldungAAG01 = CreateMeldungAAG(meldungAagInfo, dbfe, session, (meldung, block) =>
                        {
                            meldung.IstDBFE = true;
                            meldung.Fehler = block.FE;
                        });

                        ixvalioResult.Add(meldungAAG01);
                        session.Save(meldungAAG01);
                    }

                    // Flushing per record writes its rows before it is counted, so a failure in a
                    // later record cannot roll these back through the Clear below.
                    session.Flush();

                    anzahlImportiert++;
                }
                catch (Exception ex)
                {
                    _log.Error(ex.Message, ex);
                    // Clear detaches every tracked entity and drops unflushed changes, so the
                    // failed record's pending saves are not written by a later flush.
                    session.Clear();
                }
            }

            ImportStatus importStatus;
            // Example: three data records with two processed gives PartialFailure. No records at
            // all, or none processed, gives Failure.
            if (anzahlImportiert == 0)
            {
                importStatus = ImportStatus.Failure;
            }
            else if (anzahlImportiert != messageInfo.Message.DSRAV02.Count)
            {
                importStatus = ImportStatus.PartialFailure;
            }
            else
            {
                importStatus = ImportStatus.Success;
            }

            // The status goes to the replies created here and, if given, to the reply passed in.
            // With a passed-in reply and no match, only that reply is updated.
            var rueckmeldungen = firmenRueckmeldungen.Values.ToList();
            if (rueckmeldung != null)
            {
                rueckmeldungen.Add(rueckmeldung);
            }

            foreach (var r in rueckmeldungen)
            {
                switch (importStatus)
                {
                    case ImportStatus.Failure:
                        r.Status = (int)ImportStatus.Failure;
                        break;
                    case ImportStatus.PartialFailure:
                        r.Status = (int)ImportStatus.PartialFailure;
                        break;
                    case ImportStatus.Success:
                        r.Status = (int)ImportStatus.Success;
                        break;
                }

                r.Change = DateTime.Now;

                // Update reattaches replies that a Clear in the catch above may have detached, so
                // the status change is still written.
                session.Update(r);
            }

            return new IxvalioImportResult(importStatus, ixvalioResult);
        }

        /// <summary>
        /// Builds one element from the whole data record, then lets updateResult set the
        /// block-specific flag and fields. Fields from every present block are copied first, so
        /// each element of a record carries the contact, refund and name data, not only its own
        /// block.
        /// </summary>
        private static FirmaMeldungGKV CreateMeldungAAG<T>(CreateMeldungAagInfo02 info, T block, ISession session,
            Action<FirmaMeldungGKV, T> updateResult)
        {
            var firma = info.Firma;
            var person = info.Person;
            var datensatz = info.Datensatz;

            var datensatzId = datensatz.DSID;

            // Without a DSID the element is linked to a refund of the same person with the same
            // refund period. Storno records pick the one with IstStornoVon set, others the one
            // without.
            if (string.IsNullOrEmpty(datensatz.DSID))
            {
                try
                {
                    var erstattungen = session.Query<EntgeltErstattung>()
                        .Where(x => x.Person == person && x.ErstVon == datensatz.DBRA.EZEITVOM.ToDateTimeUnspecified() && x.ErstBis == datensatz.DBRA.EZEITBIS.ToDateTimeUnspecified());
                    // Single throws when zero or several refunds match, and a missing refund block
                    // throws as well. The catch then only logs, and datensatzId keeps the empty
                    // DSID.
                    datensatzId = datensatz.KENNZST
                        ? erstattungen.Single(x => x.IstStornoVon != null)?.Id.ToString()
                        : erstattungen.Single(x => x.IstStornoVon == null)?.Id.ToString();
                }
                catch
                {
                    _log.Info("Die Rückmeldung konnte nicht eindeutig zugeordnet werden.");
                }
            }

            var meldungAAG01 = new FirmaMeldungGKV
            {
                Type = FirmaRueckmeldungTyp.AAG,
                Firma = firma,
                Person = person,
                Versicherungsnr = datensatz.VSNR,

                Rueckmeldung = info.Rueckmeldung,
                GrundAbgabe = $"{datensatz.GD:00}",
                MeldungDat = info.Now,
                PersGruppe = person?.Personengruppe,
                PersNrStr = person?.Personalnummer,

                Name = datensatz.MMNA ? datensatz.DBNA.FMNA : person?.Nachname,
                Vorname = datensatz.MMNA ? datensatz.DBNA.VONA : person?.Vorname,
                Titel = datensatz.MMNA ? datensatz.DBNA.TITEL : person?.Titel,

                BNR_Absender = datensatz.ABSN,
                BNR_Empfaenger = datensatz.EPNR,
                ErstellungsDatum = datensatz.ED,

                IstStorniert = datensatz.KENNZST,
                DatensatzId = datensatzId,
            };

            if (datensatz.MMRM)
            {
                meldungAAG01.Von = datensatz.DBRA.EZEITVOM.ToDateTimeUnspecified();
                meldungAAG01.Bis = datensatz.DBRA.EZEITBIS.ToDateTimeUnspecified();
                meldungAAG01.ErstattungsbetragBeantragter = datensatz.DBRA.BEBU / 100d;
                meldungAAG01.ErstattungsbetragFestgestellt = datensatz.DBRA.FEBU / 100d;
                meldungAAG01.GrundAbweichung = $"{datensatz.DBRA.GAB:00}";
            }

            if (datensatz.MMAP)
            {
                meldungAAG01.IstAnsprechpartnerMann = datensatz.DBAP.ANRAP == "M";
                meldungAAG01.AnsprechpartnerName = datensatz.DBAP.NAMEAP;
                meldungAAG01.AnsprechpartnerTelefon = datensatz.DBAP.TELAP;
                meldungAAG01.AnsprechpartnerFax = datensatz.DBAP.FAXAP;
                meldungAAG01.AnsprechpartnerEmail = datensatz.DBAP.EMAILAP;

                meldungAAG01.KrankenkasseName1 = datensatz.DBAP.NAME1;
                meldungAAG01.KrankenkasseName2 = datensatz.DBAP.NAME2;
                meldungAAG01.KrankenkasseName3 = datensatz.DBAP.NAME3;
                meldungAAG01.KrankenkassePlz = datensatz.DBAP.PLZ;
                meldungAAG01.KrankenkasseOrt = datensatz.DBAP.ORT;
                meldungAAG01.KrankenkasseHausnummer = datensatz.DBAP.NR;
            }

            if (datensatz.MMNA)
            {
                meldungAAG01.Name = datensatz.DBNA.FMNA;
                meldungAAG01.Vorname = datensatz.DBNA.VONA;
                meldungAAG01.NamenZusatz = datensatz.DBNA.NAZU;
                meldungAAG01.NamenVorsatz = datensatz.DBNA.VOSA;
                meldungAAG01.Titel = datensatz.DBNA.TITEL;
            }

            // All error texts of the record are joined, each followed by a newline. The callback
            // for an error element then replaces this with its own single text.
            foreach (var fehler in datensatz.DBFE)
            {
                meldungAAG01.Fehler += fehler.FE + "\n";
            }

            // Runs last so the block-specific values overwrite the generic ones set above.
            updateResult?.Invoke(meldungAAG01, block);

            return meldungAAG01;
        }

        /// <summary>
        /// Bundles the per-record inputs shared by all elements created from one data record.
        /// </summary>
        private class CreateMeldungAagInfo02
        {
            public CreateMeldungAagInfo02(FirmaRueckmeldung rueckmeldung, Firma firma, Person person, DSRA02 datensatz)
            {
                // Taken once at construction, so it is the time the record started processing, not
                // the time each element was created.
                Now = DateTime.Now;
                Rueckmeldung = rueckmeldung;
                Firma = firma;
                Person = person;
                Datensatz = datensatz;
            }

            public DateTime Now { get; }
            public FirmaRueckmeldung Rueckmeldung { get; }
            public Firma Firma { get; }
            public Person Person { get; }
            public DSRA02 Datensatz { get; }
        }
    }
}
