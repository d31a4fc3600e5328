/*
 * Base for handlers of RvBea responses that link each response back to the transmissions it
 * answers and record outcomes through one shared NHibernate session. FindeVersandmeldungen turns
 * the response's records into DatensatzInfo keys and queries recent transmissions with sender and
 * receiver swapped, narrowing by file sequence number and record ID. ProcessFileError instead
 * marks one matching sent transmission as failed and stores a protocol entry for it.
 * ParseVerarbeitungsergebnis turns a processing result into error texts or a success text, and
 * SaveResponseBlob archives the raw response. Outcomes travel back in the Result struct.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quanedex.Common.Storage.Blob;
using Quanedex.Entities;
using Quanedex.RvBea;
using Quanedex.RvBea.Abstractions;
using Quanedex.RvBea.A1.Abstractions;
using Eve.MeldeDaten;
using log4net;
using NHibernate;
using NHibernate.Linq;
using static System.String;
using ISession = NHibernate.ISession;

namespace Eve.Uebertragung
{
    public abstract class RvBeaResponseHandler
    {
        /// <summary>
        /// The session is used by every query and save in this class; its lifetime and transaction
        /// belong to the caller.
        /// </summary>
        protected RvBeaResponseHandler(ISession session)
        {
            Session = session;
        }

        /// <summary>
        /// Hook called once for each core-check rejection in ParseVerarbeitungsergebnis, before
        /// that rejection's error text is added. The base version does nothing.
        /// </summary>
        protected virtual void WriteAbweisung(IVerarbeitungsergebnisDatensatzabweisungKernpruefung abweisung)
        {
        }

        /// <summary>
        /// Here sender and receiver are matched as passed, without swapping, and only transmissions
        /// still in status Gesendet qualify. If several qualify, FirstOrDefault picks one.
        /// </summary>
        protected Result ProcessFileError(string protocolName, EveMeldeDatenVerfahrensKuerzel verfahren, string fileName, string absenderBn, string empfaengerBn, string error, Mandant mandant)
        {
            var dateiname = MessageFileName.Parse(fileName);
            var dbVersand = Session.Query<EveDatenSendung>().FirstOrDefault(x =>
                x.MeldeDaten.Mandant == mandant
                && x.VersandStatus == EveVersandStatus.Gesendet
                && x.MeldeDaten.VerfahrensKuerzel == verfahren
                && x.MeldeDaten.AbsenderBN == absenderBn
                && x.MeldeDaten.EmpfaengerBN == empfaengerBn
                && SqlMethods.Like(x.MeldeDaten.DateiNummer, $"%0{Convert.ToString(dateiname.IntNumber)}"));

            if (dbVersand == null)
            {
                // If no transmission matches, the result carries no transmissions, so the error
                // text is the only trace of the response.
                return new Result(Enumerable.Empty<EveDatenSendung>(), false, new[]
                {
                    $"Der zurückgemeldete Fehler konnte keiner Versandmeldung zugeordnet werden: Dateiname {fileName}, Absender {absenderBn}, Empfänger {empfaengerBn}, Fehler {error}"
                });
            }

            // Marks the transmission failed and records the server's error text as the protocol
            // entry's response.
            dbVersand.VersandStatus = EveVersandStatus.Fehlgeschlagen;
            dbVersand.ProtocolEntry = dbVersand.CreateProtocolEntry(protocolName, "Rückmeldung", dbVersand.Annahmestelle, mandant);
            dbVersand.ProtocolEntry.Response = error;

            // The new protocol entry is saved first, and the transmission that references it is
            // updated afterwards.
            Session.Save(dbVersand.ProtocolEntry);
            Session.Update(dbVersand);

            // Erfolg is false even though a transmission was found, because the reported outcome
            // is an error.
            return new Result(new[] { dbVersand }, false, new[] { error });
        }

        protected IReadOnlyCollection<EveDatenSendung> FindeVersandmeldungen(EveMeldeDatenVerfahrensKuerzel verfahren, IRvBea payload, Mandant mandant, out DatensatzInfo[] dsInfos)
        {
            // When sending test data is enabled, transmissions in status TestNeu are candidates
            // too, besides those in status Gesendet.
            var allowTest = Quanedex.Common.DConfiguration.SysSendTestData;
            var result = new List<EveDatenSendung>();
            // Only messages created within CheckPeriod (90 days) before the response's creation
            // date are searched. For a response created on day 100, that means messages from day
            // 10 onward.
            var checkVon = payload.Vorlaufsatz.Datum_Erstellung - CheckPeriod;
            var query = Session.Query<EveDatenSendung>().Fetch(x => x.MeldeDaten)
               .Where(x => x.MeldeDaten.Mandant == mandant
                      && (x.VersandStatus == EveVersandStatus.Gesendet
                          || (allowTest && x.VersandStatus == EveVersandStatus.TestNeu))
                      && x.MeldeDaten.VerfahrensKuerzel == verfahren
                      && x.MeldeDaten.ErstellDatum >= checkVon);

            // Flattens every record in the response into matching keys. The out array is filled
            // even when no transmission is found.
            dsInfos = payload.Fachdaten.SelectMany(DatensatzInfo.FromFachdaten).ToArray();
            if (dsInfos.Length > 0)
            {
                foreach (var dsInfo in dsInfos)
                {
                    // A record without its own Betriebsnummer falls back to the response header's
                    // numbers.
                    var absenderBn = dsInfo.AbsenderBetriebsnummer ?? payload.Vorlaufsatz.Absendernummer;
                    var empfaengerBn = dsInfo.EmpfaengerBetriebsnummer ?? payload.Vorlaufsatz.Empfaengernummer;
                    // Sender and receiver are crossed because the response travels in the opposite
                    // direction to the transmission it answers.
                    var query2 = query.Where(x => x.MeldeDaten.AbsenderBN == empfaengerBn
                                                  && x.MeldeDaten.EmpfaengerBN == absenderBn);
                    if (dsInfo.Dateifolgenummer != null)
                    {
                        // Suffix match on the stored DateiNummer, so a short sequence number also
                        // matches longer numbers with leading digits.
                        query2 = query2.Where(x => SqlMethods.Like(x.MeldeDaten.DateiNummer, $"%{dsInfo.Dateifolgenummer}"));
                    }

                    var found = query2.ToList();
                    // Narrowing by record ID happens in memory: each candidate's stored payload is
                    // parsed and its record IDs are compared with the trimmed ID. A transmission
                    // matched by several records is added once per match.
                    if (dsInfo.DatensatzId != null)
                    {
                        result.AddRange(found.Where(mld =>
                            GetDatensatzIds(mld.MeldeDaten.Daten)
                                .Contains(dsInfo.DatensatzId.Trim())));
                    }
                    else
                    {
                        // Without a record ID, every transmission that matched on sender, receiver
                        // and file sequence number is taken.
                        result.AddRange(found);
                    }
                }
            }
            else
            {
                // With no usable record keys, a transmission is only taken when it is the sole
                // candidate. Fetching two rows is enough to tell one from many, and zero or
                // several candidates return an empty list.
                var query2 = query.Take(2).ToList();
                if (query2.Count == 1)
                {
                    result.Add(query2[0]);
                }
            }

            return result;
        }

        protected void SaveResponseBlob(EveFileInfo response, string containerName, string directory, string fileName)
        {
            // Creates the container if it is missing. The blob path is directory, then the
            // response's file name, then fileName, separated by slashes.
            using (var client = new BlobClient(Session.SessionFactory))
            {
                var container = client.GetContainerReference(containerName);
                container.CreateIfNotExists();
                var blob = container.GetBlobReference($"{directory}/{response.Dateiname.Name}/{fileName}");
                blob.UploadFromStream(new MemoryStream(response.Data));
            }
        }

        /// <summary>
        /// Returns true only for a forwarding confirmation, and only then is outSuccessText set.
        /// Every other outcome appends to outErrors and leaves outSuccessText unchanged.
        /// </summary>
        protected bool ParseVerarbeitungsergebnis(
            IVerarbeitungsergebnis verarbeitungsergebnis,
            IList<string> outErrors,
            ref string outSuccessText)
        {
            switch (verarbeitungsergebnis.Inhalt)
            {
                case IVerarbeitungsergebnisDateifehler dateifehler:
                    outErrors.Add($"Dateifehler {dateifehler.Fehlernummer}: {dateifehler.Fehlertext}");
                    return false;
                case IVerarbeitungsergebnisParserFehler parserFehler:
                    outErrors.Add($"Parser-Fehler: {parserFehler.Fehlertext_Parser}");
                    return false;
                case IVerarbeitungsergebnisDatensatzabweisung datensatzabweisung:
                    outErrors.Add("Die Meldung wurde vom Server abgewiesen.");
                    // A rejection without core-check entries adds only the general rejection
                    // message.
                    if (datensatzabweisung.Kernpruefung != null)
                    foreach (var kernpruefung in datensatzabweisung.Kernpruefung)
                    {
                        WriteAbweisung(kernpruefung);
                        // Produces one block per rejected record: a heading naming its
                        // Datensatz_ID, followed by one indented "number: text" line for each
                        // error code.
                        outErrors.Add($"Kernprüfungs-Fehler (in Meldung {kernpruefung.Datensatz_ID}):\n" +
                                      $"{Join("\n", kernpruefung.Fehlercode.Select(f => $"    {f.Fehlernummer}: {f.Fehlertext}"))}");
                    }
                    return false;
                case IVerarbeitungsergebnisWeiterleitungsbestaetigung _:
                    outSuccessText = "Die Meldung wurde an die zugehörige Stelle weitergeleitet.";
                    return true;
                default:
                    // Any other result type is reported with its runtime type name rather than
                    // being ignored.
                    outErrors.Add($"Der Datensatz enthält ein von dieser Programmversion nicht verarbeitbares Ergebnis (Typ {verarbeitungsergebnis.Inhalt.GetType().Name}).");
                    return false;
            }
        }

        /// <summary>
        /// Parses a stored payload to collect its non-null record IDs, which FromFachdaten has
        /// already trimmed. The payload's info selects the factory that reads the XML.
        /// </summary>
        private static IEnumerable<string> GetDatensatzIds(byte[] payload)
        {
            try
            {
                var info = Quanedex.RvBea.Payload.GetInfo(payload);
                var factory = Quanedex.RvBea.Payload.GetFactory(info);
                var fachdaten = factory.FromXml(payload).Fachdaten;

                return fachdaten.SelectMany(f => DatensatzInfo
                    .FromFachdaten(f).Where(x => x.DatensatzId != null)
                    .Select(x => x.DatensatzId));
            }
            catch
            {
                // A payload that fails to parse yields no IDs, so that transmission simply does
                // not match a record ID.
                return Enumerable.Empty<string>();
            }
        }

        #region Types
        /// <summary>
        /// Outcome of processing a response: the transmissions it concerns, whether it counts as
        /// success, and the messages to report.
        /// </summary>
        public struct Result
        {
            public readonly IEnumerable<EveDatenSendung> Versandmeldungen;
            public readonly bool Erfolg;
            public readonly string[] Fehlermeldungen;

            public Result(IEnumerable<EveDatenSendung> versandmeldungen, bool erfolg, string[] fehlermeldungen)
            {
                Versandmeldungen = versandmeldungen;
                Erfolg = erfolg;
                Fehlermeldungen = fehlermeldungen;
            }

            /// <summary>
            /// Shorthand for a failure that concerns no transmission and carries one message.
            /// </summary>
            public static Result Error(string fehlermeldung)
            {
                return new Result(Enumerable.Empty<EveDatenSendung>(), false, new[] { fehlermeldung });
            }
        }

        /// <summary>
        /// Keys taken from one response record for finding the transmission it answers. A null
        /// field is not used in the match.
        /// </summary>
        protected struct DatensatzInfo
        {
            public readonly string DatensatzId;
            public readonly string Dateifolgenummer;
            public readonly string AbsenderBetriebsnummer;
            public readonly string EmpfaengerBetriebsnummer;

            public DatensatzInfo(
                string datensatzId,
                string dateifolgenummer,
                string absenderBetriebsnummer,
                string empfaengerBetriebsnummer)
            {
                DatensatzId = datensatzId;
                Dateifolgenummer = dateifolgenummer;
                AbsenderBetriebsnummer = absenderBetriebsnummer;
                EmpfaengerBetriebsnummer = empfaengerBetriebsnummer;
            }

            /// <summary>
            /// A1 applications and exception agreements carry their own record ID. Approvals and
            /// rejections carry the record ID of the original message from the employer details
            /// instead. Processing results are delegated, and any other record type yields no keys.
            /// </summary>
            public static IEnumerable<DatensatzInfo> FromFachdaten(IRvBeaFachdaten fachdaten)
            {
                switch (fachdaten)
                {
                    case IA1AntragEntsendung a1Antrag:
                        return new[]
                        {
                            new DatensatzInfo(
                                a1Antrag.Steuerungsdaten.Datensatz_ID?.Trim(),
                                null,
                                a1Antrag.Steuerungsdaten.Absendernummer,
                                a1Antrag.Steuerungsdaten.Empfaengernummer)
                        };
                    case IA1Ausnahmevereinbarung a1Ausnahmevereinbarung:
                        return new[]
                        {
                            new DatensatzInfo(
                                a1Ausnahmevereinbarung.Steuerungsdaten.Datensatz_ID?.Trim(),
                                null,
                                a1Ausnahmevereinbarung.Steuerungsdaten.Absendernummer,
                                a1Ausnahmevereinbarung.Steuerungsdaten.Empfaengernummer)
                        };
                    case IA1Bewilligung a1Bewilligung:
                        return new[]
                        {
                            new DatensatzInfo(
                                a1Bewilligung.Angaben_Arbeitgeber.Datensatz_ID_Ursprungsmeldung?.Trim(),
                                null,
                                a1Bewilligung.Steuerungsdaten.Absendernummer,
                                a1Bewilligung.Steuerungsdaten.Empfaengernummer)
                        };
                    case IA1Ablehnung a1Ablehnung:
                        return new[]
                        {
                            new DatensatzInfo(
                                a1Ablehnung.Angaben_Arbeitgeber.Datensatz_ID_Ursprungsmeldung?.Trim(),
                                null,
                                a1Ablehnung.Steuerungsdaten.Absendernummer,
                                a1Ablehnung.Steuerungsdaten.Empfaengernummer)
                        };
                    case IVerarbeitungsergebnis verarbeitungsergebnis:
                        return FromVerarbeitungsergebnis(verarbeitungsergebnis);
                    default:
                        return new DatensatzInfo[0];
                }
            }

            private static IEnumerable<DatensatzInfo> FromVerarbeitungsergebnis(IVerarbeitungsergebnis verarbeitungsergebnis)
            {
                switch (verarbeitungsergebnis.Inhalt)
                {
                    // Forwarding confirmations and file errors identify the original only by its
                    // file sequence number.
                    case IVerarbeitungsergebnisWeiterleitungsbestaetigung weiterleitungsbestaetigung:
                        return new[]
                        {
                            new DatensatzInfo(
                                null,
                                weiterleitungsbestaetigung.Dateifolgenummer_Original,
                                null,
                                null)
                        };
                    // Parser errors yield no keys. If every record yields none,
                    // FindeVersandmeldungen falls back to accepting a single candidate.
                    case IVerarbeitungsergebnisParserFehler _:
                        return new DatensatzInfo[0];
                    case IVerarbeitungsergebnisDateifehler dateifehler:
                        return new[]
                        {
                            new DatensatzInfo(
                                null,
                                dateifehler.Dateifolgenummer_Original,
                                null,
                                null)
                        };
                    case IVerarbeitungsergebnisDatensatzabweisung datensatzabweisung:
                        // A rejection without core-check entries gives one key with only the file
                        // sequence number. Otherwise there is one key for each entry, pairing its
                        // trimmed record ID with that file sequence number.
                        if (datensatzabweisung.Kernpruefung == null || datensatzabweisung.Kernpruefung.Count == 0)
                        {
                            return new[]
                            {
                                new DatensatzInfo(
                                    null,
                                    datensatzabweisung.Dateifolgenummer_Original,
                                    null,
                                    null)
                            };
                        }

                        return datensatzabweisung.Kernpruefung
                            .Select(x => new DatensatzInfo(x.Datensatz_ID?.Trim(), datensatzabweisung.Dateifolgenummer_Original, null, null));
                    default:
                        return new DatensatzInfo[0];
                }
            }

            /// <summary>
            /// Joins only the non-empty fields with commas, for example
            /// "Datensatz-ID=X1,Dateifolgenummer=00042" when the Betriebsnummern are empty.
            /// </summary>
            public override string ToString()
            {
                var list = new List<string>();
                if (!IsNullOrEmpty(DatensatzId))
                {
                    list.Add($"Datensatz-ID={DatensatzId}");
                }
                if (!IsNullOrEmpty(Dateifolgenummer))
                {
                    list.Add($"Dateifolgenummer={Dateifolgenummer}");
                }
                if (!IsNullOrEmpty(AbsenderBetriebsnummer))
                {
                    list.Add($"AbsenderBetriebsnummer={AbsenderBetriebsnummer}");
                }
                if (!IsNullOrEmpty(EmpfaengerBetriebsnummer))
                {
                    list.Add($"EmpfaengerBetriebsnummer={EmpfaengerBetriebsnummer}");
                }
                return Join(",", list);
            }
        }
        #endregion

        protected readonly ISession Session;

        /// <summary>
        /// Look-back window for FindeVersandmeldungen, measured back from the response's creation
        /// date.
        /// </summary>
        private static readonly TimeSpan CheckPeriod = TimeSpan.FromDays(90);
    }
}
