/*
 * Sends a payroll tax submission (Sendung) to ELSTER through the ERIC library and later collects
 * the processing protocol for it. The constructor reads the send status once and picks one of two
 * paths that Send then follows. A Bereitgestellt submission is wrapped in a transfer header, sent,
 * validated and recorded with its transfer ticket. A Gesendet submission waits out a configurable
 * time, then runs the data-collection exchange: list the available documents, download one,
 * acknowledge it, and turn the protocol into error records and a final status. Every server call
 * goes through SendAndValidate, which throws ElsterException on reported errors, and persistence
 * uses the current NHibernate session from EveMain.SessionFactory.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Quanedex.Common;
using Quanedex.Elster.Eric;
using Quanedex.Elster.Eric.Bearbeitung;
using Quanedex.Elster.Eric.Models.Basis;
using Quanedex.Elster.Eric.Models.Datenabholung.V8;
using Quanedex.Elster.Eric.Models.Lohn.Protokoll6;
using Quanedex.Entities;
using Quanedex.Entities.Settings;
using NHibernate.Linq;
using Eve.Exception;
using Eve.Elster;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Each instance serves one submission. Its mode flags are fixed in the constructor, so a
    /// status changed after construction does not change what Send does.
    /// </summary>
    class UebertragungElster : IUebertragung
    {
        /// <summary>
        /// Passed as the producer id to every CreateTransferHeader call in this class.
        /// </summary>
        private const string ElsterHerstellerId = "00000";

        /// <summary>
        /// Starts true, so the wait check blocks by default. Only the constructor's Gesendet branch
        /// can clear it, once enough hours have passed since the last transfer.
        /// </summary>
        private readonly bool _haveToWaitForQuittung = true;

        /// <summary>
        /// Static, so each XmlSerializer is built once per type. This one serializes the
        /// available-data, download and acknowledgement requests and also parses their answers.
        /// </summary>
        private static readonly XmlSerializer _datenabholungSerializer = new XmlSerializer(typeof(Quanedex.Elster.Eric.Models.Datenabholung.V8.Elster));
        /// <summary>
        /// Reads the downloaded result document as a protocol in RecieveAck.
        /// </summary>
        private static readonly XmlSerializer _protokollSerializer = new XmlSerializer(typeof(ProtokollCType));

        /// <summary>
        /// _versenden and _quittung are set in separate branches and never both. When neither is
        /// set (any other status), Send returns HttpNichtVersendet without network access.
        /// </summary>
        private readonly bool _versenden;
        private readonly bool _quittung;
        private EveDatenSendung Sendung { get; set; }
        private EveMain EveApp { get; set; }

        /// <summary>
        /// Hours that must pass after the newest ELSTER transfer before the acknowledgement may be
        /// fetched. The setting is read from app settings on each access. A blank or missing value
        /// gives 2, and a non-numeric value makes Convert.ToInt32 throw FormatException.
        /// </summary>
        private static int ElsterAcknowledgeWaitTime
        {
            get
            {
                var acknowledgeWaitTimeSetting = ConfigurationManager.AppSettings["eve-elster-acknowledge-wait-time"];
                return string.IsNullOrWhiteSpace(acknowledgeWaitTimeSetting)
                    ? 2
                    : Convert.ToInt32(acknowledgeWaitTimeSetting.Trim());
            }
        }

        /// <summary>
        /// Chooses the mode from VersandStatus and, for an already sent submission, decides whether
        /// the waiting time is over.
        /// </summary>
        public UebertragungElster(EveMain eveMain, EveDatenSendung sendung)
        {
            Sendung = sendung;
            EveApp = eveMain;
            if (sendung.VersandStatus == EveVersandStatus.Bereitgestellt)
            {
                // Setting the wait flag here has no effect on sending, because CheckWaitingTime
                // runs only on the acknowledgement path.
                _versenden = true;
                _haveToWaitForQuittung = true;
            }
            else if (sendung.VersandStatus == EveVersandStatus.Gesendet)
            {
                _quittung = true;
                // Picks the newest transfer by Timestamp. First throws InvalidOperationException
                // if a Gesendet submission has no ELSTER transfer records.
                var lastUebertragung = sendung.UebertragungenElster.OrderByDescending(x => x.Timestamp).First();
                // Example with the default of 2 hours: last transfer at 10:00 and now 11:30 gives
                // 1.5 hours, so the flag stays true and CheckWaitingTime throws. From 12:00 on,
                // the flag is cleared.
                if ((DateTime.Now - lastUebertragung.Timestamp).TotalHours >= ElsterAcknowledgeWaitTime)
                {
                    _haveToWaitForQuittung = false;
                }
            }
        }

        /// <summary>
        /// Throws ElsterRecieveDateException while the waiting time is still running; the message
        /// repeats the configured hour count.
        /// </summary>
        public void CheckWaitingTime()
        {
            if (_haveToWaitForQuittung)
            {
                throw new ElsterRecieveDateException($"{ElsterAcknowledgeWaitTime} Stunde(n) Wartezeit vor Abholung der Quittung noch nicht abgelaufen");
            }
        }

        /// <summary>
        /// Runs the path chosen in the constructor. It returns the acknowledgement result,
        /// HttpNichtVersendet when there is nothing to do, or Aborted/None after a send.
        /// </summary>
        public UebertragungReturnInfo Send()
        {
            // The procedure code selects the identifier. In test mode that identifier is passed on
            // as the test marker; otherwise nine zeros are sent.
            var herstellerId = Sendung.MeldeDaten.VerfahrensKuerzel == EveMeldeDatenVerfahrensKuerzel.LSA
                ? "700000001"
                : "220002000";
            var testMerker = Sendung.MeldeDaten.TestMerker
                ? herstellerId
                : "000000000";
            // The stored payload is parsed before either path runs, so bytes that are not
            // well-formed XML make Load throw even on the acknowledgement path.
            XDocument doc = XDocument.Load(new MemoryStream(Sendung.MeldeDaten.Daten));

            // Acknowledgement path: the wait check runs first. The result is returned as is, and
            // it can be null when no result document exists yet.
            if (_quittung)
            {
                CheckWaitingTime();
                return RecieveAck(doc, testMerker);
            }
            if (_versenden)
            {
                // Only two procedures can be sent: LSA goes out as ElsterAnmeldung/LStA and LSB as
                // ElsterLohn/LStB. Any other code throws NotImplementedException.
                switch (Sendung.MeldeDaten.VerfahrensKuerzel)
                {
                    case EveMeldeDatenVerfahrensKuerzel.LSA:
                        if (Sendung == null)
                            throw new ElsterException("Fehler: Übertragungsfunktion wurde beendet.");
                        // Both procedures need a sender with a non-blank Betriebsnummer. This is
                        // checked before any certificate or network work starts.
                        if (Sendung.MeldeDaten.Mandant.Absender == null || string.IsNullOrWhiteSpace(Sendung.MeldeDaten.Mandant.Absender.Betriebsnummer))
                            throw new ElsterException("Fehler: Es wurde keine Betriebsnummer des Absenders hinterlegt.");

                        TransferAnmeldung(doc, Sendung.MeldeDaten.Mandant.Absender.Betriebsnummer, testMerker, Sendung);
                        break;

                    case EveMeldeDatenVerfahrensKuerzel.LSB:
                        if (Sendung == null)
                            throw new ElsterException("Fehler: Übertragungsfunktion wurde beendet.");
                        if (Sendung.MeldeDaten.Mandant.Absender == null || string.IsNullOrWhiteSpace(Sendung.MeldeDaten.Mandant.Absender.Betriebsnummer))
                            throw new ElsterException("Fehler: Es wurde keine Betriebsnummer des Absenders hinterlegt.");

                        TransferElsterLohn(doc, Sendung.MeldeDaten.Mandant.Absender.Betriebsnummer,
                            testMerker, Sendung);
                        break;

                    default:
                        throw new NotImplementedException($"Die Übertragung für das Verfahren {Sendung.MeldeDaten.VerfahrensKuerzel} muss noch implementiert werden.");
                }
            }
            else
            {
                return new UebertragungReturnInfo(UebertragungReturnCode.HttpNichtVersendet);
            }

            // Checked only after a completed send. An abort requested meanwhile changes the
            // reported code, but the transfer is already recorded.
            if (EveApp.IsAborted)
            {
                return new UebertragungReturnInfo(UebertragungReturnCode.Aborted);
            }
            return new UebertragungReturnInfo(UebertragungReturnCode.None);
        }

        /// <summary>
        /// Throws ElsterException on the first problem found. The ERIC processing result is
        /// evaluated first, then the transfer header status, then (optionally) the package-level
        /// errors.
        /// </summary>
        private static void ValidateResponse(ElsterResponse response, bool checkPackageErrors = true)
        {
            ElsterDocumentValidation.EvaluateResult(response.Ergebnis);

            var errorMessages = response.ErrorMessages;
            var validationResult = new ElsterReturnCodeInfo(errorMessages.TransferHeaderStatus);
            if (validationResult.IsError)
                throw new ElsterException($"ELSTER-Fehler {validationResult.Code}: {validationResult.Text}");

            // Package (Nutzdaten header) errors are checked only when asked for. The first entry
            // that counts as an error is reported with its code and text.
            if (checkPackageErrors)
            {
                var packageError = ElsterReturnCodeInfo.FromErrors(errorMessages?.NutzdatenHeaderFehler?.Fehler, false).FirstOrDefault(x => x.IsError);
                if (packageError != null)
                    throw new ElsterException($"LStA-Daten-Fehler {packageError.Code}: {packageError.Text}");
            }
        }

        /// <summary>
        /// Opens an ERIC processing for the given data type version and sends the XML with the
        /// certificate's crypto parameters. The processing is disposed before validation, so
        /// callers receive a response only when validation passed.
        /// </summary>
        private static ElsterResponse SendAndValidate (string datenartVersion, XDocument elsterXml, EveCertificateInfo elsterCert, bool checkPackageErrors = true)
        {
            ErgebnisVersand ergebnis;
            using (var bearbeitung = Eric.StarteBearbeitung(datenartVersion))
                ergebnis = bearbeitung.Versand(elsterXml, elsterCert.GetCryptoParameter()).Ausfuehren();

            var rückgabe = new ElsterResponse(ergebnis);
            ValidateResponse(rückgabe, checkPackageErrors);

            return rückgabe;
        }

        /// <summary>
        /// Builds a data-collection query restricted to transfer tickets, asking which result
        /// documents exist for one transfer ticket. The user data ticket is the submission's
        /// DateiNummer.
        /// </summary>
        private static XDocument CreateAvailableDataRequest(string nutzdatenTicket, string transferTicket)
        {
            var anfrage = new Quanedex.Elster.Eric.Models.Datenabholung.V8.Elster
            {
                DatenTeil = new DatenTeilCType
                {
                    Nutzdatenblock = new List<NutzdatenblockCType>
                    {
                        new NutzdatenblockCType
                        {
                            NutzdatenHeader = new NutzdatenHeaderCType
                            {
                                DatenLieferant = EveMain.ElsterDatenlieferant,
                                NutzdatenTicket = nutzdatenTicket,
                                Empfaenger = new NDH_EmpfaengerCType { id = EmpfaengerIDSType.F, Value = "CS" },
                                Hersteller = new NDH_HerstellerCType { ProduktName = "NORDWERK Oluemp", ProduktVersion = "2.0" },
                            },
                            Nutzdaten = new NutzdatenCType
                            {
                                Datenabholung = new DatenabholungCType
                                {
                                    Item1 = new AnfrageCType
                                    {
                                        einschraenkung = AnfrageCTypeEinschraenkung.
                                                transfertickets,
                                        lieferticket = transferTicket
                                    }
                                }
                            }
                        }
                    }
                }
            };

            XDocument elsterXml;
            using (var ms = new MemoryStream())
            {
                _datenabholungSerializer.Serialize(ms, anfrage);
                // Rewinds the stream so XDocument.Load reads the serialized XML from the start.
                // Without it, Load would start at the end and find no content.
                ms.Position = 0;
                elsterXml = XDocument.Load(ms);
            }

            return elsterXml;
        }

        /// <summary>
        /// Requests the single document identified by documentId. The answer holds either download
        /// credentials or an encoded payload (see DownloadResponse).
        /// </summary>
        private static XDocument CreateDataDownloadRequest(string nutzdatenTicket, string documentId)
        {
            var anfrage = new Quanedex.Elster.Eric.Models.Datenabholung.V8.Elster
            {
                DatenTeil = new DatenTeilCType
                {
                    Nutzdatenblock = new List<NutzdatenblockCType>
                    {
                        new NutzdatenblockCType
                        {
                            NutzdatenHeader = new NutzdatenHeaderCType
                            {
                                DatenLieferant = EveMain.ElsterDatenlieferant,
                                NutzdatenTicket = nutzdatenTicket,
                                Empfaenger = new NDH_EmpfaengerCType { id = EmpfaengerIDSType.F, Value = "CS" },
                                Hersteller = new NDH_HerstellerCType { ProduktName = "NORDWERK Oluemp", ProduktVersion = "2.0" },
                            },
                            Nutzdaten = new NutzdatenCType
                            {
                                Datenabholung = new DatenabholungCType
                                {
                                    Item1 = new AbholungCType { id = documentId }
                                }
                            }
                        }
                    }
                }
            };

            XDocument elsterXml;
            using (var ms = new MemoryStream())
            {
                _datenabholungSerializer.Serialize(ms, anfrage);
                ms.Position = 0;
                elsterXml = XDocument.Load(ms);
            }

            return elsterXml;
        }

        /// <summary>
        /// Confirms receipt of documentId. RecieveAck builds this only after the protocol has been
        /// parsed and found processed.
        /// </summary>
        private static XDocument CreateDataAcknowledgeRequest(string nutzdatenTicket, string documentId)
        {
            var anfrage = new Quanedex.Elster.Eric.Models.Datenabholung.V8.Elster
            {
                DatenTeil = new DatenTeilCType
                {
                    Nutzdatenblock = new List<NutzdatenblockCType>
                    {
                        new NutzdatenblockCType
                        {
                            NutzdatenHeader = new NutzdatenHeaderCType
                            {
                                DatenLieferant = EveMain.ElsterDatenlieferant,
                                NutzdatenTicket = nutzdatenTicket,
                                Empfaenger = new NDH_EmpfaengerCType { id = EmpfaengerIDSType.F, Value = "CS" },
                                Hersteller = new NDH_HerstellerCType { ProduktName = "NORDWERK Oluemp", ProduktVersion = "2.0" },
                            },
                            Nutzdaten = new NutzdatenCType
                            {
                                Datenabholung = new DatenabholungCType
                                {
                                    Item1 = new EmpfangsbestaetigungCType
                                    {
                                        id = documentId
                                    }
                                }
                            }
                        }
                    }
                }
            };

            XDocument elsterXml;
            using (var ms = new MemoryStream())
            {
                _datenabholungSerializer.Serialize(ms, anfrage);
                ms.Position = 0;
                elsterXml = XDocument.Load(ms);
            }

            return elsterXml;
        }

        /// <summary>
        /// Sends an LStB payload. The submission is recorded and marked Gesendet, so its result
        /// must be collected later through the acknowledgement path.
        /// </summary>
        private void TransferElsterLohn(XDocument elsterDatenXml, string betriebsnummer, string testMerker, EveDatenSendung sendung)
        {
            var session = EveMain.SessionFactory.GetCurrentSession();

            // Uses the settings row with the lowest EveSettingsId. A missing row or authentication
            // mode None stops the transfer before the certificate is created.
            var eveSettings = session.Query<EveSettings>().OrderBy(x => x.EveSettingsId).FirstOrDefault();

            var onlineVersandAbsender = sendung.MeldeDaten.Mandant.Absender;
            if (eveSettings == null || eveSettings.Elster.Mode == ElsterAuthenticationMode.None)
                throw new ElsterException("Für die Übertragung von Lohnsteuerbescheinigungen muss ein ELSTER-Zertifikat hinterlegt sein.");
            // The certificate object is disposed when the using block ends, after the send and the
            // bookkeeping.
            using (var certInfo = EveApp.CreateElsterTransferCertificate(eveSettings, onlineVersandAbsender))
            {
                // A temporary certificate sends unsigned (send-NoSig) with no public key.
                // Otherwise the header requests authentication and carries the public key.
                var isTemporary = certInfo.IsTemporary;
                string signTypeName = isTemporary ? "send-NoSig" : "send-Auth";
                byte[] pubkey = isTemporary ? null : certInfo.GetPublicKey();
                var elsterXml = Eric.CreateTransferHeader(elsterDatenXml, "ElsterLohn", "LStB", signTypeName, testMerker, ElsterHerstellerId, EveMain.ElsterDatenlieferant, null, pubkey);

                // Package errors are not checked here (false), unlike the LStA path.
                var ergebnis = SendAndValidate("ElsterLohn", elsterXml, certInfo, false);

                if (Sendung.Uebertragungen == null)
                    Sendung.Uebertragungen = new SortedSet<EveUebertragung>();

                // The server's receipt date, when present, overwrites ErstellDatum.
                if (ergebnis.Eingangsdatum != null)
                {
                    Sendung.MeldeDaten.ErstellDatum = ergebnis.Eingangsdatum.Value;
                }

                // Appends a transfer record with the ticket and the raw answer. A later
                // constructor reads the newest Timestamp among these to time the acknowledgement.
                Sendung.UebertragungenElster.Add(new EveUebertragungElster
                {
                    DatenSendung = Sendung,
                    Timestamp = DateTime.Now,
                    TransferTicket = ergebnis.TransferTicket,
                    Response = ergebnis.AntwortText,
                    Art = EveUebertragungsArt.Versenden,
                    RecordIndex = 0
                });

                // The ticket is also stored on the submission; RecieveAck uses it to ask for the
                // matching result documents.
                Sendung.TransferTicket = ergebnis.TransferTicket;
                // Gesendet makes the next instance for this submission take the acknowledgement
                // path.
                Sendung.VersandStatus = EveVersandStatus.Gesendet;
            }
        }

        /// <summary>
        /// Sends an LStA payload. The data type version is taken from the document, and the
        /// submission is marked Erfolgreich right away.
        /// </summary>
        private void TransferAnmeldung(XDocument elsterDatenXml, string betriebsnummer, string testMerker, EveDatenSendung sendung)
        {
            XNamespace nsRoot = "http://www.elster.de/elsterxml/schema/v11";
            var session = EveMain.SessionFactory.GetCurrentSession();

            // Uses First, not FirstOrDefault, so an empty settings table throws
            // InvalidOperationException here rather than the ElsterException used on the other
            // paths.
            var eveSettings = session.Query<EveSettings>().OrderBy(x => x.EveSettingsId).First();
            var onlineVersandAbsender = sendung.MeldeDaten.Mandant.Absender;

            if (eveSettings.Elster.Mode == ElsterAuthenticationMode.None)
                throw new ElsterException("Für die Übertragung von Lohnsteueranmeldungen muss ein ELSTER-Zertifikat hinterlegt sein.");
            using (var certInfo = EveApp.CreateElsterTransferCertificate(eveSettings, onlineVersandAbsender))
            {
                var isTemporary = certInfo.IsTemporary;
                string signTypeName = isTemporary ? "send-NoSig" : "send-Auth";
                byte[] pubkey = isTemporary ? null : certInfo.GetPublicKey();
                var elsterXml = Eric.CreateTransferHeader(elsterDatenXml, "ElsterAnmeldung", "LStA", signTypeName, testMerker, ElsterHerstellerId, EveMain.ElsterDatenlieferant, null, pubkey);

                // Reads the version attribute of Anmeldungssteuern in the headed document and
                // parses its first four characters. For example, "1234xy" gives 1234 and the data
                // type "LStA_1234". A missing element makes First throw, and a value shorter than
                // four characters makes Substring throw.
                int datenartVersion = XmlConvert.ToInt32(elsterXml.Elements(nsRoot + "Elster")
                                                            .Elements(nsRoot + "DatenTeil")
                                                            .Elements(nsRoot + "Nutzdatenblock")
                                                            .Elements(nsRoot + "Nutzdaten")
                                                            .Elements(nsRoot + "Anmeldungssteuern")
                                                            .Attributes("version")
                                                            .Select(x => x.Value)
                                                            .First()
                                                            .Substring(0, 4));

                // Package errors are checked here, so a rejected return fails with ElsterException
                // before anything is recorded.
                var ergebnis = SendAndValidate(string.Format("LStA_{0}", datenartVersion), elsterXml, certInfo, true);

                if (Sendung.Uebertragungen == null)
                    Sendung.Uebertragungen = new SortedSet<EveUebertragung>();

                if (ergebnis.Eingangsdatum != null)
                {
                    Sendung.MeldeDaten.ErstellDatum = ergebnis.Eingangsdatum.Value;
                }

                Sendung.UebertragungenElster.Add(new EveUebertragungElster
                {
                    DatenSendung = Sendung,
                    Timestamp = DateTime.Now,
                    TransferTicket = ergebnis.TransferTicket,
                    Response = ergebnis.AntwortText,
                    Art = EveUebertragungsArt.Versenden,
                    RecordIndex = 0
                });

                Sendung.TransferTicket = ergebnis.TransferTicket;
                // Set straight to Erfolgreich, so LStA submissions never enter the acknowledgement
                // path.
                Sendung.VersandStatus = EveVersandStatus.Erfolgreich;
            }
        }

        /// <summary>
        /// Collects and acknowledges the result protocol for the stored transfer ticket. It then
        /// stores its errors, sets the final status and updates the protocol entry.
        /// </summary>
        private UebertragungReturnInfo RecieveAck(XDocument elsterDatenXml, string testMerker)
        {
            // Taken before the network calls and stored as the acknowledgement time of the
            // protocol entry.
            var timestamp = DateTime.Now;
            var session = EveMain.SessionFactory.GetCurrentSession();
            var eveSettings = session.Query<EveSettings>().OrderBy(x => x.EveSettingsId).FirstOrDefault();
            var onlineVersandAbsender = Sendung.MeldeDaten.Mandant.Absender;

            if (eveSettings == null || eveSettings.Elster.Mode == ElsterAuthenticationMode.None)
                throw new ElsterException("Für die Übertragung von Lohnsteuerbescheinigungen muss ein ELSTER-Zertifikat hinterlegt sein.");

            // Totals of processed and unprocessed records over all protocol blocks; nok alone
            // decides success.
            int ok = 0, nok = 0;
            using (var certInfo = EveApp.CreateElsterTransferCertificate(eveSettings, onlineVersandAbsender))
            {
                // Null means no result document exists for the transfer ticket. Null is passed up
                // through Send, and the submission is left unchanged.
                var downloadResponse = DownloadResponse(Sendung.MeldeDaten.DateiNummer, testMerker, Sendung.TransferTicket, certInfo);
                if (downloadResponse == null)
                    return null;
                var (documentId, resultDocument) = downloadResponse.Value;

                // The protocol's DatenTeil code Item3 is treated as not yet processed. It throws
                // before any acknowledgement is sent, so the same document can be fetched again
                // later.
                var protokoll = (ProtokollCType)_protokollSerializer.Deserialize(resultDocument.CreateReader());
                if (protokoll.DatenTeil.code == ProtokollStatusCodeSType.Item3)
                    throw new ElsterException("Daten wurden noch nicht von der Annahmestelle verarbeitet.");

                // The acknowledgement always uses send-Auth with the public key, whether or not
                // the certificate is temporary.
                var document = CreateDataAcknowledgeRequest(Sendung.MeldeDaten.DateiNummer, documentId);
                document = Eric.CreateTransferHeader(document, "ElsterDatenabholung",
                    "ElsterLohnDaten", "send-Auth", testMerker, ElsterHerstellerId, EveMain.ElsterDatenlieferant, null, certInfo.GetPublicKey());

                // This call checks package errors too. If it throws, no error records or status
                // change are made.
                SendAndValidate("ElsterLohnDaten", document, certInfo);

                if (Sendung.DatenFehler == null)
                    Sendung.DatenFehler = new List<EveDatenFehler>();

                // Counts are summed over all blocks, and a missing count is taken as "0". For
                // example, blocks with 3/0 and 5/2 processed/unprocessed give ok 8 and nok 2, so
                // the status becomes Fehlgeschlagen.
                foreach (var nutzdatenBlock in protokoll.DatenTeil.Nutzdatenblock)
                {
                    ok += XmlConvert.ToInt32(nutzdatenBlock.verarbeiteteNdS ?? "0");
                    nok += XmlConvert.ToInt32(nutzdatenBlock.nichtverarbeiteteNdS ?? "0");

                    // SortIndex restarts at 0 for each block and RecordIndex is always 0, so
                    // errors from different blocks share sort positions.
                    int index = 0;
                    foreach (var fehler in nutzdatenBlock.NdSFehler)
                    {
                        var packageFehler = new EveDatenFehler
                        {
                            DatenSendung = Sendung,
                            FehlerCode = fehler.fehlerNummer,
                            FehlerText = fehler.fehlerText,
                            RecordIndex = 0,
                            SortIndex = index++
                        };
                        Sendung.DatenFehler.Add(packageFehler);
                        // Each error is saved to the session explicitly, as well as added to the
                        // submission's collection.
                        session.Save(packageFehler);
                    }
                }
            }

            UebertragungReturnInfo returnInfo;
            // With no unprocessed records the submission counts as successful, even when ok is 0.
            if (nok == 0)
            {
                Sendung.VersandStatus = EveVersandStatus.Erfolgreich;
                returnInfo = new UebertragungReturnInfo(UebertragungReturnCode.Ok, $"{ok} Daten wurden erfolgreich versendet", "Versandt und Annahme der Daten erfolgten fehlerfrei.");
            }
            else
            {
                Sendung.VersandStatus = EveVersandStatus.Fehlgeschlagen;
                returnInfo = new UebertragungReturnInfo(UebertragungReturnCode.UebertragungsFehler, $"{nok} Daten konnten nicht erfolgreich abgeholt werden.", "Für weitere Informationen lassen Sie sich bitte die Details anzeigen.");
            }

            // Protocol
            if (Sendung.ProtocolEntry == null)
            {
                // Created only when missing; an entry that already exists is updated in place.
                Sendung.ProtocolEntry = Sendung.CreateProtocolEntry("Send", Sendung.GetSendMessageType(), null, Sendung.MeldeDaten.Mandant);
            }
            Sendung.ProtocolEntry.IsAcknowledged = true;
            Sendung.ProtocolEntry.AcknowledgeTimestamp = timestamp;
            // The error flag mirrors the final status set just above.
            Sendung.ProtocolEntry.IsError = Sendung.VersandStatus == EveVersandStatus.Fehlgeschlagen;
            Sendung.ProtocolEntry.Response = UebertragungReturnInfo.GetFormatted(returnInfo, false);
            session.SaveOrUpdate(Sendung.ProtocolEntry);

            // The submission, with its new status, is updated in the session last.
            session.Update(Sendung);
            return returnInfo;
        }

        /// <summary>
        /// Runs two server exchanges: list the documents for the transfer ticket, then download the
        /// one found. It returns its id with the parsed content, or null when none is listed.
        /// </summary>
        private (string DocumentId, XDocument ResultDocument)? DownloadResponse(string dateiNummer, string testMerker, string transferTicket, EveCertificateInfo elsterCert)
        {
            var availableDataRequest = CreateAvailableDataRequest(dateiNummer, transferTicket);
            availableDataRequest = Eric.CreateTransferHeader(availableDataRequest, "ElsterDatenabholung",
                "ElsterLohnDaten", "send-Auth", testMerker, ElsterHerstellerId, EveMain.ElsterDatenlieferant, null, elsterCert.GetPublicKey());
            var response = SendAndValidate("ElsterLohnDaten", availableDataRequest, elsterCert);

            // The answer text is parsed back with the data-collection serializer. Item1 of the
            // single block is cast to AnfrageCType, so an answer of another shape throws
            // InvalidCastException.
            var anfrage = (Quanedex.Elster.Eric.Models.Datenabholung.V8.Elster)_datenabholungSerializer.Deserialize(new StringReader(response.AntwortText));
            // More than one document id for one transfer ticket is rejected with
            // NotSupportedException, whose message asks for the files to be sent again in the
            // current format.
            if (((AnfrageCType)anfrage.DatenTeil.Nutzdatenblock.Single().Nutzdaten.Datenabholung.Item1).Id.Count > 1)
            {
                throw new NotSupportedException("Die Finanzverwaltung nimmt ab 2018 nur noch Versanddateien im ERIC-Format entgegen.\n" +
                    "Bitte übergeben Sie die betreffenden Dateien nochmals mit der aktuell gültigen Version von Lohnabzug an Olümp, um diese erneut zu versenden.");
            }

            // No id gives null, which RecieveAck returns as nothing to collect yet.
            var singleAnfrage = ((AnfrageCType)anfrage.DatenTeil.Nutzdatenblock.Single().Nutzdaten.Datenabholung.Item1).Id
                .SingleOrDefault();
            if (singleAnfrage == null)
                return null;
            var downloadRequest = CreateDataDownloadRequest(dateiNummer, singleAnfrage.Value);
            downloadRequest = Eric.CreateTransferHeader(downloadRequest, "ElsterDatenabholung",
                "ElsterLohnDaten", "send-Auth", testMerker, ElsterHerstellerId, EveMain.ElsterDatenlieferant, null, elsterCert.GetPublicKey());

            var response2 = SendAndValidate("ElsterLohnDaten", downloadRequest, elsterCert);

            var result2 = (Quanedex.Elster.Eric.Models.Datenabholung.V8.Elster)_datenabholungSerializer.Deserialize(new StringReader(response2.AntwortText));
            var abholung = (AbholungCType)result2.DatenTeil.Nutzdatenblock.Single().Nutzdaten.Datenabholung.Item1;
            XDocument document;
            // The answer carries either a download descriptor (URL, user, password) or the
            // document as encoded text that the certificate's crypto parameters decode. Any other
            // item type throws NotSupportedException naming that type.
            switch (abholung.Item)
            {
                case AbholungCTypeDownload download:
                    document = Download(download);
                    break;
                case string payload:
                    document = Decode(elsterCert, payload);
                    break;
                default:
                    throw new NotSupportedException($"Unbekannte Antwort beim Download der Rückmeldung ({abholung.Item?.GetType().FullName})");
            }

            // The id is returned with the document so the caller acknowledges exactly that
            // document.
            return (singleAnfrage.Value, document);
        }

        /// <summary>
        /// Decodes the text with the certificate's crypto parameters and parses the result as XML.
        /// </summary>
        private XDocument Decode(EveCertificateInfo certInfo, string payload)
            => XDocument.Parse(certInfo.GetCryptoParameter().Decode(payload));

        /// <summary>
        /// Downloads the whole body into memory using the given user and password, then parses it.
        /// The web client from DInetConnection is disposed afterwards.
        /// </summary>
        private XDocument Download(AbholungCTypeDownload download)
        {
            using (var wc = DInetConnection.CreateWebClient())
            {
                wc.Credentials = new NetworkCredential(download.Benutzer, download.Passwort);
                using (var ms = new MemoryStream(wc.DownloadData(download.Url)))
                    return XDocument.Load(ms);
            }
        }

        /// <summary>
        /// Same lookup the transfer methods use: the settings row with the lowest EveSettingsId, or
        /// null when there is none.
        /// </summary>
        public static EveSettings GetSettings()
        {
            var session = EveMain.SessionFactory.GetCurrentSession();

            return session.Query<EveSettings>().OrderBy(x => x.EveSettingsId).FirstOrDefault();
        }

        /// <summary>
        /// Wraps one ERIC send result. Error messages and the receipt date are computed on first
        /// use and then reused, so TransferTicket and ErrorMessages share one GetErrorMessages
        /// call.
        /// </summary>
        private class ElsterResponse
        {
            private readonly ErgebnisVersand _ergebnis;
            private readonly Lazy<EricAnswerErrorMessages> _lazyErrorMessages;
            private readonly Lazy<DateTime?> _lazyEingangsdatum;
            public ElsterResponse(ErgebnisVersand ergebnis)
            {
                _ergebnis = ergebnis;
                _lazyErrorMessages = new Lazy<EricAnswerErrorMessages>(ergebnis.GetErrorMessages);
                _lazyEingangsdatum = new Lazy<DateTime?>(GetEingangsdatum);
            }

            public EricAnswerErrorMessages ErrorMessages => _lazyErrorMessages.Value;
            public XDocument Antwort => _ergebnis.Antwort;
            public string AntwortText => _ergebnis.AntwortText;
            public EricBearbeiteVorgang Ergebnis => _ergebnis.Ergebnis;
            public string TransferTicket => ErrorMessages.Transferticket;
            public DateTime? Eingangsdatum => _lazyEingangsdatum.Value;

            /// <summary>
            /// Takes the first EingangsDatum element anywhere in the answer. Empty or missing gives
            /// null, and a value not in the 14-digit yyyyMMddHHmmss form makes ParseExact throw
            /// FormatException.
            /// </summary>
            private DateTime? GetEingangsdatum()
            {
                XNamespace nsRoot = "http://www.elster.de/elsterxml/schema/v11";
                var eingangsDatum = Antwort.Descendants(nsRoot + "EingangsDatum")
                    .Select(x => x.Value)
                    .FirstOrDefault();
                if (!string.IsNullOrEmpty(eingangsDatum))
                {
                    return DateTime.ParseExact(eingangsDatum, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                }
                return null;
            }
        }
    }
}
