/*
 * Turns AAG feedback messages into database rows: each DSRA01 record of a parsed message becomes
 * one FirmaMeldungGKV per block it carries (DBAP, DBRA, DBNA and each DBFE), linked to the
 * employee it matches and to a FirmaRueckmeldung. The parameterless Import works through the
 * mandant's stored feedback rows with Status 0 in its own session and transaction, and returns a
 * text summary of the refund results. The public Import overload runs on the injected session for
 * a newly received message and creates one feedback row per matched company. Both paths end in the
 * private Import, which flushes after each record and then sets every involved feedback row to
 * status 1, 2 or 3.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Quanedex.Common.DbUtil;
using Quanedex.Entities;
using NHibernate;
using NHibernate.Linq;
using SocialInsurance.Germany.Messages;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.AAG;

namespace Eve.MeldeDaten.Import
{
    using Exception = System.Exception;
    /// <summary>
    /// Import von AAG-Rückmeldungen
    /// analog zum DRV-Import V1.2
    /// 
    /// === Version 1.0 (2016.01)  === 
    /// === Aenderungen ===
    ///   Implementierung der AAG-Meldung für den EVE-Connect-Standardarbeitsplatz
    /// 
    /// </summary>
    public class ImportAag201601
    {
        private static readonly NLog.Logger _log = NLog.LogManager.GetCurrentClassLogger();

        private readonly Mandant _mandant;
        private readonly ISession _session;
        /// <summary>
        /// Stored feedback Data is a string, so Import turns it back into bytes with this encoding
        /// before Message.Read parses it.
        /// </summary>
        private readonly Encoding _mddEncoding = Encoding.GetEncoding("iso-8859-1");

        public ImportAag201601(ISession session, Mandant mandant)
        {
            _mandant = mandant;
            _session = session;
        }

        /// <summary>
        /// Parses the stored message text and returns only its DSRAV01 records; nothing is written
        /// to the database.
        /// </summary>
        public static IReadOnlyCollection<DSRA01> GetDataRecords(FirmaRueckmeldung rueckmeldung)
        {
            Message message = Message.Read(rueckmeldung.Data);
            IReadOnlyCollection<DSRA01> records = message.DSRAV01;
            return records;
        }

        public IReadOnlyList<Person> FindPersons(int companyId, DSRA01 record)
        {
            return EveMain.FindPersons(_session, companyId, record.VSNR, record.AZAG, record.DBNA);
        }

        /// <summary>
        /// Status 0 marks feedback rows that have not been imported yet; the private Import moves
        /// them to 1, 2 or 3 once it has processed them.
        /// </summary>
        public IReadOnlyList<FirmaRueckmeldung> LoadOpenRecords()
        {
            return _session.Query<FirmaRueckmeldung>()
                .Where(x => x.Firma.Mandant.Id == _mandant.Id &&
                            x.Type == FirmaRueckmeldungTyp.AAG &&
                            x.Status == 0)
                .ToList();
        }

        public string Import()
        {
            // Runs on a fresh session instead of _session, so all open feedback rows are imported
            // inside one transaction that commits only after the loop ends.
            using (ISession session = DatabaseHelper.SessionFactory.OpenSession())
            using (ITransaction trans = session.BeginTransaction())
            {
                var all = new StringBuilder();
                string rueckmeldungTextInhalt = string.Empty;
                // Same filter as LoadOpenRecords, but the query runs on this method's own session,
                // so the loaded rows are tracked there and the status changes made later are saved
                // by the commit.
                var nuetzlicheRueckmeldungsalt = session
                    .Query<FirmaRueckmeldung>()
                    .Where(x => x.Type == FirmaRueckmeldungTyp.AAG && x.Status == 0)
                    .Where(x => x.Firma.Mandant == _mandant)
                    .ToList();
                foreach (FirmaRueckmeldung rueckmeldung in nuetzlicheRueckmeldungsalt)
                {
                    // Restricts the person search to the single company the feedback row belongs
                    // to.
                    List<Firma> targetCompanies = session.Query<Firma>().Where(x => x.Id == rueckmeldung.Firma.Id).ToList();
                    MessageInfo messageInfo = MessageInfo.Create(
                        Message.Read(_mddEncoding.GetBytes(rueckmeldung.Data)),
                        rueckmeldung.FileName,
                        EveMeldeDatenVerfahrensKuerzel.AAG
                    );

                    var zuImport = Import(session, rueckmeldung, messageInfo,targetCompanies);
                    // Only refund-result entries (DBRA) go into the summary, and entries whose
                    // record matched no employee are skipped.
                    IEnumerable<FirmaMeldungGKV> nuetzlicheMeldung = zuImport.MessageElements.Where(x => x.IstDBRA);
                    foreach (var imp in nuetzlicheMeldung)
                    {
                        if (imp.Person == null)
                        {
                            continue;
                        }
                        all.AppendLine(imp.Person.Krankenkasse.Name1);
                        all.AppendLine("für " + imp.Person.Nachname + ", " + imp.Person.Vorname + " (Pers. Nr. " + imp.Person.Personalnummer + ")");
                        all.AppendLine();
                    }

                    // Flushes each feedback row's changes before the next row is loaded; they
                    // still roll back if the commit is never reached.
                    session.Flush();
                }
                trans.Commit();
                // The heading is added only when at least one entry was appended, so with no
                // matched refund results the summary part stays empty.
                if (all.Length > 1)
                {
                    all.Insert(0, "Es liegen AAG - Rückmeldungen vor.");
                }
                return (rueckmeldungTextInhalt + "\n\n" + all);
            }
        }

        /// <summary>
        /// Geht die AAG durch und übernimmt diese in die Datenbank
        /// </summary>
        /// <param name="messageInfo"></param>
        public IxvalioImportResult Import(MessageInfo messageInfo, IReadOnlyCollection<Firma> targetCompanies)
        {
            // Passing no existing feedback row makes the private Import create one per matched
            // company; nothing in this method commits, so the transaction is left to whoever owns
            // _session.
            return Import(_session, null, messageInfo, targetCompanies);
        }

        /// <summary>
        /// rueckmeldung is either an existing row being reimported (from the parameterless Import)
        /// or null (from the public overload), and this decides whether new feedback rows are
        /// created.
        /// </summary>
        private IxvalioImportResult Import(ISession session, FirmaRueckmeldung rueckmeldung, MessageInfo messageInfo, IReadOnlyCollection<Firma> targetCompanies)
        {
            var companyRueckmeldungen = new Dictionary<Firma, FirmaRueckmeldung>();
            var firmaMeldungen = new List<FirmaMeldungGKV>();

            var count = 0;
            foreach (DSRA01 record in messageInfo.Message.DSRAV01)
            {
                try
                {
                    // Only the first matching person is used; an empty company list skips the
                    // lookup, so person and firma stay null for that record.
                    Person person = targetCompanies.Count == 0 ? null : (EveMain.FindPersons(session, q => q.Where(x => targetCompanies.Contains(x.Firma)), record.VSNR, record.AZAG, record.DBNA).FirstOrDefault ());
                    Firma firma = person?.Firma;

                    FirmaRueckmeldung rm;
                    // With no given row, records of the same company share one new
                    // FirmaRueckmeldung through the dictionary, so a message with three records
                    // for two companies yields two rows. When no person was found and no row was
                    // given, rm stays null and the entries are saved without a feedback row.
                    if (rueckmeldung == null && firma != null)
                    {
                        if (!companyRueckmeldungen.TryGetValue(firma, out rm))
                        {
                            DateTime now = DateTime.Now;
                            rm = new FirmaRueckmeldung
                            {
                                Firma = firma,
                                Data = messageInfo.Message.SourceData,
                                FileName = messageInfo.Dateiname.Name,
                                Status = 0,
                                Type = FirmaRueckmeldungTyp.AAG,
                                RueckmeldungFirmaMeldungenGKV = new List<FirmaMeldungGKV>(),
                                Create = now,
                                Change = now
                            };

                            companyRueckmeldungen.Add(firma, rm);
                            session.Save(rm);
                        }
                    }
                    else
                    {
                        rm = rueckmeldung;
                    }

                    // Bundles the record's shared context and captures one timestamp, so every
                    // entry built from this record gets the same MeldungDat.
                    var info = new CreateMeldungAagInfo01(rm, firma, person, record);

                    if (record.MMAP)
                    {
                        // CreateMeldungAAG already copies every present block into each entry; the
                        // callback sets the flag that tells which block this particular entry
                        // represents.
                        FirmaMeldungGKV meldungAp = CreateMeldungAAG(info, record.DBAP, (meldung, block) =>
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
                        firmaMeldungen.Add(meldungAp);
                        session.Save(meldungAp);
                    }

                    if (record.MMRM)
                    {
                        FirmaMeldungGKV meldungRm = CreateMeldungAAG(info, record.DBRA, (meldung, block) =>
                        {
                            meldung.IstDBRA = true;
                            meldung.Von = block.EZEITVOM.ToDateTimeUnspecified();
                            meldung.Bis = block.EZEITBIS.ToDateTimeUnspecified();
                            // Amounts arrive in cents: 12345 becomes 123.45.
                            meldung.ErstattungsbetragBeantragter = block.BEBU / 100.0;
                            meldung.ErstattungsbetragFestgestellt = block.FEBU / 100.0;
                            // Pads a number to two digits, for example 7 becomes 07, matching
                            // GrundAbgabe in CreateMeldungAAG.
                            meldung.GrundAbweichung = String.Format("{0:00}", block.GAB);
                        });
                        firmaMeldungen.Add(meldungRm);
                        session.Save(meldungRm);
                    }

                    if (record.MMNA)
                    {
                        FirmaMeldungGKV meldungNa = CreateMeldungAAG(info, record.DBNA, (meldung, block) =>
                        {
                            meldung.IstDBNA = true;
                            meldung.Name = block.FMNA;
                            meldung.Vorname = block.VONA;
                            meldung.NamenVorsatz = block.VOSA;
                            meldung.NamenZusatz = block.NAZU;
                            meldung.Titel = block.TITEL;
                        });
                        firmaMeldungen.Add(meldungNa);
                        session.Save(meldungNa);
                    }

                    // 0 - n feedbacks block 
                    foreach (DBFE dbfe in record.DBFE)
                    {
                        // One entry per error block; the callback replaces the joined error text
                        // that CreateMeldungAAG wrote with this block's single FE.
                        FirmaMeldungGKV meldungFe = CreateMeldungAAG(info, dbfe, (meldung, block) =>
                        {
                            meldung.IstDBFE = true;
                            meldung.Fehler = block.FE;
                        });
                        firmaMeldungen.Add(meldungFe);
                        session.Save(meldungFe);
                    }

                    // The record's entries are written here, so a failure in a later record cannot
                    // undo them.
                    session.Flush();
                    // count grows only when the whole record was saved and flushed, and it drives
                    // the import status below.
                    count++;
                }
                catch (Exception e)
                {
                    _log.Error(e.Message, e);
                    // Clear detaches every entity the session tracks, so unflushed changes from
                    // the failed record are dropped and the loop continues with the next record.
                    session.Clear();
                }
            }

            ImportStatus importStatus;
            // Checked first, so a message with no records also counts as a failure. With 5 records
            // of which 3 succeed, the result is PartialFailure and status 3.
            if (count == 0)
            {
                importStatus = ImportStatus.Failure;
            }
            else if (count == messageInfo.Message.DSRAV01.Count)
            {
                importStatus = ImportStatus.Success;
            }
            else
            {
                importStatus = ImportStatus.PartialFailure;
            }

            // The given row and every row created above all receive the same status, regardless of
            // which company's records failed.
            List<FirmaRueckmeldung> messageInfoRueckmeldungen = companyRueckmeldungen.Values.ToList();
            if (rueckmeldung != null)
            {
                messageInfoRueckmeldungen.Add(rueckmeldung);
            }
            foreach (FirmaRueckmeldung messageInfoRueckmeldung in messageInfoRueckmeldungen)
            {
                switch (importStatus)
                {
                    case ImportStatus.Failure:
                        messageInfoRueckmeldung.Status = 1;
                        break;
                    case ImportStatus.PartialFailure:
                        messageInfoRueckmeldung.Status = 3;
                        break;
                    case ImportStatus.Success:
                        messageInfoRueckmeldung.Status = 2;
                        break;
                }
                messageInfoRueckmeldung.Change = DateTime.Now;
                session.Update(messageInfoRueckmeldung);
            }
            return new IxvalioImportResult(importStatus, firmaMeldungen);
        }

        /// <summary>
        /// Carries the values that stay the same for all entries built from one DSRA01 record.
        /// </summary>
        private class CreateMeldungAagInfo01
        {
            public CreateMeldungAagInfo01(FirmaRueckmeldung rueckmeldung, Firma firma, Person person, DSRA01 datensatz)
            {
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

            public DSRA01 Datensatz { get; }
        }

        /// <summary>
        /// Builds one entry from the record header and the matched person. It then copies every
        /// block the record carries, so each entry holds the record's full data, and finally lets
        /// updateResult apply the fields of the one block it stands for.
        /// </summary>
        private FirmaMeldungGKV CreateMeldungAAG<T>(CreateMeldungAagInfo01 info, T block, Action<FirmaMeldungGKV, T> updateResult)
        {
            var firma = info.Firma;
            var person = info.Person;
            var datensatz = info.Datensatz;

            // Name, first name and title come from the name block when MMNA is set and otherwise
            // fall back to the matched person, or stay null when no person was found.
            FirmaMeldungGKV meldung = new FirmaMeldungGKV
            {
                Type = FirmaRueckmeldungTyp.AAG,
                Firma = firma,
                Person = person,
                PersGruppe = person?.Personengruppe,
                PersNrStr = person?.Personalnummer,
                Versicherungsnr = datensatz.VSNR,
                Rueckmeldung = info.Rueckmeldung,
                Name = datensatz.MMNA ? datensatz.DBNA.FMNA : person?.Nachname,
                Vorname = datensatz.MMNA ? datensatz.DBNA.VONA : person?.Vorname,
                Titel = datensatz.MMNA ? datensatz.DBNA.TITEL : person?.Titel,
                BNR_Absender = datensatz.BBNRAB,
                BNR_Empfaenger = datensatz.BBNREP,
                GrundAbgabe = String.Format("{0:00}", datensatz.GD),
                IstStorniert = datensatz.KENNZST,
                MeldungDat = info.Now,
                ErstellungsDatum = datensatz.ED,
            };

            // Each block is read only when its MM flag is set.
            if (datensatz.MMRM)
            {
                DBRA01 dbra = datensatz.DBRA;
                meldung.Von = dbra.EZEITVOM.ToDateTimeUnspecified();
                meldung.Bis = dbra.EZEITBIS.ToDateTimeUnspecified();
                meldung.ErstattungsbetragBeantragter = dbra.BEBU / 100.0;
                meldung.ErstattungsbetragFestgestellt = dbra.FEBU / 100.0;
                meldung.GrundAbweichung = String.Format("{0:00}", dbra.GAB);
            }

            if (datensatz.MMAP)
            {
                DBAP01 dbap = datensatz.DBAP;
                meldung.IstAnsprechpartnerMann = dbap.ANRAP == "M";
                meldung.AnsprechpartnerName = dbap.NAMEAP;
                meldung.AnsprechpartnerTelefon = dbap.TELAP;
                meldung.AnsprechpartnerFax = dbap.FAXAP;
                meldung.AnsprechpartnerEmail = dbap.EMAILAP;

                meldung.KrankenkasseName1 = dbap.NAME1;
                meldung.KrankenkasseName2 = dbap.NAME2;
                meldung.KrankenkasseName3 = dbap.NAME3;
                meldung.KrankenkassePlz = dbap.PLZ;
                meldung.KrankenkasseOrt = dbap.ORT;
                meldung.KrankenkasseHausnummer = dbap.NR;
            }

            if (datensatz.MMNA)
            {
                DBNA dbna = datensatz.DBNA;
                meldung.Name = dbna.FMNA;
                meldung.Vorname = dbna.VONA;
                meldung.NamenZusatz = dbna.NAZU;
                meldung.NamenVorsatz = dbna.VOSA;
                meldung.Titel = dbna.TITEL;
            }

            // All error texts are joined, each followed by a line break. For example, two blocks
            // with texts A and B give "A\nB\n".
            foreach (DBFE dbfe in datensatz.DBFE)
            {
                meldung.Fehler = meldung.Fehler + dbfe.FE + "\n";
            }

            // Runs last so the block-specific values win over the general copies above.
            updateResult?.Invoke(meldung, block);

            return meldung;
        }
    }
}
