/*
 * Tracks the lifecycle of the status records (EveExtraInformation) attached to one EveDatenSendung
 * while it is sent over eXTra, and persists every change through the shared NHibernate session
 * without flushing or committing. Each stage has a request half and a response half: data supply,
 * then requesting the processing result, then acknowledging it. The Fill methods select the
 * records for a stage via GetInformationsForStep, copy request or response IDs and timestamps onto
 * them, and on a response move them to the next step. SetStatus marks the selected records as
 * Error when header flags report errors. For the DUA method, the four-argument overload also
 * writes per-record errors back onto the matching DeuevMeldung entities.
 */
#region Using-Direktiven

using System;
using System.Collections.Generic;
using System.Linq;
using Quanedex.Entities;
using Quanedex.Entities.Enums;
using SocialInsurance.Germany.Messages.Pocos;
using SocialInsurance.Germany.Messages.Pocos.BNA;
using SocialInsurance.Germany.Messages.Pocos.ELENA;
using ExtraStandard.Extra14;
using NHibernate;
using NHibernate.Linq;
using AAGRV = SocialInsurance.Germany.Messages.Pocos.AAG.DSRA02;
using AAGUV = SocialInsurance.Germany.Messages.Pocos.AAG.DSER02;
using AAGU3 = SocialInsurance.Germany.Messages.Pocos.AAG.DSER03;
using AAGU8 = SocialInsurance.Germany.Messages.Pocos.AAG.DSER04;
using AAGU20 = SocialInsurance.Germany.Messages.Pocos.AAG.DSER05;
using DBFE = SocialInsurance.Germany.Messages.Pocos.DBFE;
using DSBE0201 = SocialInsurance.Germany.Messages.Pocos.DSBE0201;
using DSBE03 = SocialInsurance.Germany.Messages.Pocos.DSBE03;
using DSBE04 = SocialInsurance.Germany.Messages.Pocos.DSBE04;
using DSME0301 = SocialInsurance.Germany.Messages.Pocos.DSME0301;
using DSME04 = SocialInsurance.Germany.Messages.Pocos.DSME04;
using DSME05 = SocialInsurance.Germany.Messages.Pocos.DSME05;
using DSVVV01 = SocialInsurance.Germany.Messages.Pocos.DSVV01;
using DSVVV = SocialInsurance.Germany.Messages.Pocos.ELENA.DSVV;
using MVDSV01 = SocialInsurance.Germany.Messages.Pocos.ELENA.MVDS;
using BNADSLNV01 = SocialInsurance.Germany.Messages.Pocos.UV.DSLN0101;
using BNADSASV01 = SocialInsurance.Germany.Messages.Pocos.UV.DSAS0101;

#endregion


namespace Eve.Uebertragung
{
    /// <summary>
    /// Works on the one transmission and session passed to the constructor, so every method reads
    /// and changes Transmission.ExtraInformation in memory and queues the changes in Session.
    /// </summary>
    public class ExtraInformationHelper
    {
        /// <summary>
        /// Legt den Status in der neuen Status-Datenstruktur fest.
        /// </summary>
        /// <param name="step">Der zu ändernde Status.</param>
        /// <param name="response">Ein Antwortsdatensatz einer Übermittlung.</param>
        /// <returns>true, wenn der Status erfolgreich festgelegt wurde, ansonsten false.</returns>
        public bool SetStatus(EveExtraInformationStep step, TransportResponseType response)
        {
            // Only transport-header flags are checked here, and one flag accepted by
            // ExtraUtilities.IsError is enough to fail the whole step.
            if (response.TransportHeader.GetFlags().Any(ExtraUtilities.IsError))
            {
                // For DataSupplyingInProgress, GetInformationsForStep creates a record when none
                // exists, so even a failed first response leaves a persisted record with status
                // Error.
                foreach (var item in GetInformationsForStep(step))
                {
                    item.Status = EveExtraInformationStatus.Error;
                    Session.SaveOrUpdate(item);
                }
                // The records keep their step; only their status changes to Error, which removes
                // them from later GetInformationsForStep results because that method only returns
                // records with status Init.
                return false;
            }
            else return true;
        }

        /// <summary>
        /// Legt den Status in der neuen Status-Datenstruktur fest.
        /// </summary>
        /// <param name="step">Der zu ändernde Status.</param>
        /// <param name="response">Ein Antwortsdatensatz einer Übermittlung.</param>
        /// <param name="package">Ein Antwortdatensatz eines Pakets.</param>
        /// <returns>true, wenn der Status erfolgreich festgelegt wurde, ansonsten false.</returns>
        public bool SetStatus(EveExtraInformationStep step, TransportResponseType response, PackageResponseType package)
        {
            // Unlike the two-argument overload, this one checks the package header's flags, not
            // the transport header's.
            if (package.PackageHeader.GetFlags().Any(ExtraUtilities.IsError))
            {
                foreach (var item in GetInformationsForStep(step))
                {
                    item.Status = EveExtraInformationStatus.Error;
                    Session.SaveOrUpdate(item);
                }
                return false;
            }
            else return true;
        }


        /// <summary>
        /// Legt den Status in der neuen Status-Datenstruktur fest.
        /// </summary>
        /// <param name="step">Der zu ändernde Status.</param>
        /// <param name="response">Ein Antwortsdatensatz einer Übermittlung.</param>
        /// <param name="package">Ein Antwortdatensatz eines Pakets.</param>
        /// <param name="messageId">Die ID der Nachricht</param>
        /// <returns>true, wenn der Status erfolgreich festgelegt wurde, ansonsten false.</returns>
        public bool SetStatus(EveExtraInformationStep step, TransportResponseType response, PackageResponseType package, ExtraMessageId messageId)
        {
            // The decision again rests on package-header flags only; the messageId is used only to
            // map errors back onto the originally sent records.
            if (package.PackageHeader.GetFlags().Any(ExtraUtilities.IsError))
            {
                foreach (var item in GetInformationsForStep(step))
                {
                    item.Status = EveExtraInformationStatus.Error;
                    Session.SaveOrUpdate(item);

                    // Passing isAlreadyFailed = true makes every record of the sent DUA message be
                    // marked Fehler, even when the response names no specific error for it.
                    UpdateStatusOfOriginMessages(item, messageId, true);
                }
                return false;
            }
            else
            {
                // A response that is fine at package level can still carry per-record errors, so
                // the origin messages are examined on success too.
                foreach (var item in GetInformationsForStep(step))
                {
                    UpdateStatusOfOriginMessages(item, messageId);
                }
                return true;
            }
        }

        /// <summary>
        /// Overload for transfers without a package layer; no package request ID is written.
        /// </summary>
        public void FillValuesForDataSupply(TransportRequestType request)
        {
            FillValuesForDataSupply(request, null);
        }

        public void FillValuesForDataSupply(TransportRequestType request, PackageRequestType package)
        {
            // If no Init record is at this step yet, GetInformationsForStep creates one, so the
            // request IDs always land on at least one record.
            foreach (var item in GetInformationsForStep(EveExtraInformationStep.DataSupplyingInProgress))
            {
                // RequestID must be set on the request, because .Value is read without a null
                // check.
                item.SendMessageTransferRequestId = request.TransportHeader.RequestDetails.RequestID.Value;
                // Package request IDs are only stored when a package-level request exists;
                // otherwise the field keeps its previous value.
                if (package != null)
                {
                    item.SendMessagePackageRequestId = package.PackageHeader.RequestDetails.RequestID.Value;
                }
                Session.SaveOrUpdate(item);
            }
        }

        /// <summary>
        /// Overload for transfers without a package layer; it forwards null as the package.
        /// </summary>
        public void FillValuesForDataSupply(TransportResponseType response)
        {
            FillValuesForDataSupply(response, null);
        }

        public void FillValuesForDataSupply(TransportResponseType response, PackageResponseType package)
        {
            // The timestamp from the response's request details is used when it is marked as
            // specified; otherwise the local time at the moment of the call is used.
            DateTime timeStamp = response.TransportHeader.RequestDetails.TimeStampSpecified
                ? response.TransportHeader.RequestDetails.TimeStamp
                : DateTime.Now;
            foreach (var item in GetInformationsForStep(EveExtraInformationStep.DataSupplyingInProgress))
            {
                item.SendTimestamp = timeStamp;
                item.SendMessageTransferResponseId = response.TransportHeader.ResponseDetails.ResponseID.Value;
                if (package != null)
                {
                    item.SendMessagePackageResponseId = package.PackageHeader.ResponseDetails.ResponseID.Value;
                }
                // After this step change, a later call for DataSupplyingInProgress finds no Init
                // record and creates a fresh one, which also sets this record to Unknown. The
                // request overload must therefore run before this response overload.
                item.Step = EveExtraInformationStep.DataSupliyingSucceeded;
                Session.SaveOrUpdate(item);
            }
        }

        /// <summary>
        /// Stores the ID of the request that asks for the processing result on every record whose
        /// supply succeeded. GetInformationsForStep may first move the last
        /// ProcessingResultReceived record back to this step.
        /// </summary>
        public void FillValuesForDataRequest(TransportRequestType request)
        {
            foreach (var item in GetInformationsForStep(EveExtraInformationStep.DataSupliyingSucceeded))
            {
                item.ProcessingResultTransferRequestId = request.TransportHeader.RequestDetails.RequestID.Value;
                Session.SaveOrUpdate(item);
            }
        }

        /// <summary>
        /// Overload for transfers without a package layer; the result is that of the two-argument
        /// version.
        /// </summary>
        public bool FillValuesForDataRequest(TransportResponseType response)
        {
            return FillValuesForDataRequest(response, null);
        }

        public bool FillValuesForDataRequest(TransportResponseType response, PackageResponseType package)
        {
            // Returns true only if at least one record was advanced. With no matching records, or
            // with any relevant flag present, it returns false.
            bool retVal = false;
            // The same timestamp rule applies as for the supply response: the response's request
            // timestamp when specified, otherwise local now.
            DateTime timeStamp = response.TransportHeader.RequestDetails.TimeStampSpecified
                ? response.TransportHeader.RequestDetails.TimeStamp
                : DateTime.Now;
            foreach (var item in GetInformationsForStep(EveExtraInformationStep.DataSupliyingSucceeded))
            {
                item.ProcessingResultTimestamp = timeStamp;
                item.ProcessingResultTransferResponseId = response.TransportHeader.ResponseDetails.ResponseID.Value;
                if (package != null)
                {
                    item.ProcessingResultPackageResponseId = package.PackageHeader.ResponseDetails.ResponseID.Value;
                }
                // Any flag other than I000 blocks the advance, whether or not
                // ExtraUtilities.IsError would count it as an error. The record then stays at
                // DataSupliyingSucceeded, so a later request picks it up again.
                if (!GetFlags(response, package).Any())
                {
                    item.Step = EveExtraInformationStep.ProcessingResultReceived;
                    retVal = true;
                }
                // The record is saved even when it was not advanced, so the timestamp and response
                // IDs of this attempt are kept.
                Session.SaveOrUpdate(item);
            }
            return retVal;
        }

        /// <summary>
        /// Package flags take precedence: when a package is given, transport flags are ignored
        /// entirely. Example: a package carrying only I000 gives an empty result, which counts as
        /// success.
        /// </summary>
        private static IEnumerable<FlagType> GetFlags(TransportResponseType response, PackageResponseType package)
        {
            List<FlagType> flags = new List<FlagType>();
            if (package != null)
            {
                flags.AddRange(package.PackageHeader.GetFlags().Where(x => x.Code.Value != "I000"));
            }
            else
            {
                flags.AddRange(response.TransportHeader.GetFlags().Where(x => x.Code.Value != "I000"));
            }
            return flags;
        }

        /// <summary>
        /// Maps the errors of a returned message onto the stored DeuevMeldung entities. General
        /// errors from the header records are attached to every sent record, and record-specific
        /// errors are attached to their own record.
        /// </summary>
        private void UpdateStatusOfOriginMessages(EveExtraInformation info, ExtraMessageId messageId, bool isAlreadyFailed = false)
        {
            // Only DUA transfers are handled; for any other method this does nothing.
            if (messageId.Method == EveMeldeDatenVerfahrensKuerzel.DUA)
            {
                List<ErrorSet> generalErrorsFull = new List<ErrorSet>();
                // meldung1 is the message as originally sent, parsed from the stored data.
                // meldung2 is the returned message, and the cast throws if SourceFile is not a
                // MeldeDaten.MessageInfo.
                var meldung1 = MeldeDaten.Message.Read(info.DatenSendung.MeldeDaten.Daten);
                var meldung2 = ((MeldeDaten.MessageInfo)messageId.SourceFile).Message;
                // Errors on the VOSZ, DSKO and NCSZ records are not tied to a single data record,
                // so they are collected once and later applied to all sent records.
                var generalErrors = meldung2.Datensaetze.Where(datensatz => datensatz.KE == "VOSZ" || datensatz.KE == "DSKO" || datensatz.KE == "NCSZ")
                    .SelectMany(datensatz => TransferUtilities.GetDbfeRecordsWithErrors(datensatz)).ToArray();
                // When isAlreadyFailed is true and there are no general errors, each sent record
                // still gets an ErrorSet with an empty error list, which is enough to mark it
                // Fehler further down.
                if (generalErrors.Any() || isAlreadyFailed)
                {
                    // DSID is converted to int so it can be matched against DeuevMeldung.Id.
                    // Convert.ToInt32 throws a FormatException for a non-numeric DSID.
                    generalErrorsFull.AddRange(meldung1.BW02V09.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.BW02V10.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.BW02V11.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.BW02V12.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSBEV0201.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSBEV03.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSBEV04.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSMEV03.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSMEV04.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSMEV05.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DEUEV_DSVVV01.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSVVV01.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.MVDSV01.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSERV02.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSERV03.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSERV04.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSERV05.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSRAV02.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSAS0101.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                    generalErrorsFull.AddRange(meldung1.DSLN0101.Select(x => new ErrorSet
                                                    { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = generalErrors }));
                }
                // Record-specific errors come from the returned message, and only from records
                // whose FEKZ is set. Each returned record contributes its own DBFE entries.
                generalErrorsFull.AddRange(meldung2.BW02V09.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.BW02V10.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.BW02V11.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.BW02V12.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSBEV0201.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSBEV03.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSBEV04.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSMEV03.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSMEV04.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSMEV05.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DEUEV_DSVVV01.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSVVV01.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.MVDSV01.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSERV02.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSERV03.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSERV04.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSERV05.Where(x => x.FEKZ).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSRAV02.Where(x => x.FEKZ).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSAS0101.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));
                generalErrorsFull.AddRange(meldung2.DSLN0101.Where(x => x.FEKZ == FehlerKennzeichen.Wechselkennzeichen).Select(x => new ErrorSet
                                                { DatensatzId = Convert.ToInt32(x.DSID), Fehlerliste = TransferUtilities.GetDbfeRecords(x).ToArray() }));

                // Grouping by DatensatzId merges the general and specific errors of one record.
                // Example: record 42 with 1 general and 2 specific errors yields a group holding 3
                // errors.
                var errorSetList = generalErrorsFull.ToLookup(x => x.DatensatzId);

                foreach (var set in errorSetList)
                {
                    // errorSetList[set.Key] is the same group as set, so this flattens all error
                    // lists of that record into one array.
                    var finalErrorList = errorSetList[set.Key].SelectMany(x => x.Fehlerliste).ToArray();

                    // Records without any error are left untouched unless the whole step already
                    // failed.
                    if (finalErrorList.Any() || isAlreadyFailed)
                    {
                        // Records whose id matches no DeuevMeldung are skipped without any
                        // message.
                        var msg =
                            Session.Query<DeuevMeldung>().FirstOrDefault(x => x.Id == set.Key);
                        if (msg != null)
                        {
                            msg.Status = DeuevMessageStatus.Fehler;
                            // The status date is the local time of this run, not the response
                            // timestamp.
                            msg.StatusDatum = DateTime.Now;
                            foreach (var errorentry in finalErrorList)
                            {
                                // FE holds the error number in its first seven characters, padded,
                                // and the message text after them. An FE shorter than seven
                                // characters makes Substring throw.
                                string num = errorentry.FE.Substring(0, 7).Trim();
                                string mld = errorentry.FE.Substring(7);
                                // The catalog entry for that number may be missing. The entry is
                                // then still stored, with the number and text from the response
                                // and MeldungFehlerliste set to null.
                                var guff =
                                    Session.Query<MeldungFehlerliste>()
                                           .FirstOrDefault(x => x.Nummer == num);
                                var fve = new MeldungFehlerlisteVersand
                                              {
                                                  DeuevMeldung = msg,
                                                  Person = msg.Person,
                                                  AlternativeFehlernummer = num,
                                                  AlternativeFehlermeldung = mld,
                                                  MeldungFehlerliste = guff
                                              };
                                // The entry is added to the message's collection and saved on its
                                // own, so both the in-memory graph and the session see it.
                                msg.MeldungFehlerlisteVersaende.Add(fve);
                                Session.SaveOrUpdate(fve);
                            }
                            Session.SaveOrUpdate(msg);
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Stores the ID of the acknowledge request on every record whose processing result was
        /// received.
        /// </summary>
        public void FillValuesForAcknowledge(TransportRequestType request)
        {
            foreach (var item in GetInformationsForStep(EveExtraInformationStep.ProcessingResultReceived))
            {
                item.AcknowledgeTransferRequestId = request.TransportHeader.RequestDetails.RequestID.Value;
                Session.SaveOrUpdate(item);
            }
        }

        /// <summary>
        /// Completes the lifecycle. The acknowledge timestamp follows the same rule as the other
        /// responses: the specified request timestamp, otherwise local now.
        /// </summary>
        public void FillValuesForAcknowledge(TransportResponseType response)
        {
            DateTime timeStamp = response.TransportHeader.RequestDetails.TimeStampSpecified
                ? response.TransportHeader.RequestDetails.TimeStamp
                : DateTime.Now;
            foreach (var item in GetInformationsForStep(EveExtraInformationStep.ProcessingResultReceived))
            {
                item.AcknowledgeTimestamp = timeStamp;
                item.AcknowledgeTransferResponseId = response.TransportHeader.ResponseDetails.ResponseID.Value;
                // AcknowledgeReceived is the last step set in this class. No method here selects
                // that step, so these records are not changed again.
                item.Step = EveExtraInformationStep.AcknowledgeReceived;
                Session.SaveOrUpdate(item);
            }
        }

        /// <summary>
        /// Returns the DBFE records of a single data record that carry errors, by delegating to
        /// TransferUtilities.
        /// </summary>
        private IEnumerable<DBFE> ExtractErrors(IDatensatz datensatz)
        {
            return TransferUtilities.GetDbfeRecordsWithErrors(datensatz);
        }

        /// <summary>
        /// Pairs one sent record's id with an error list. Several ErrorSets can share an id; they
        /// are merged through the lookup.
        /// </summary>
        private class ErrorSet
        {
            public int DatensatzId { get; set; }

            public DBFE[] Fehlerliste { get; set; }
        }
        #region Public Properties
        /// <summary>
        /// Gets or sets API session.
        /// </summary>
        public ISession Session { get; private set; }

        /// <summary>
        /// Gets or sets data transmission.
        /// </summary>
        public EveDatenSendung Transmission { get; private set; }
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// The session and the transmission must be non-null: the transmission is dereferenced at
        /// once, and every method uses both.
        /// </summary>
        public ExtraInformationHelper(ISession session, EveDatenSendung transmission)
        {
            Session = session;
            Transmission = transmission;
            // An empty list is created when missing so that Where, LastOrDefault and Add in
            // GetInformationsForStep never meet a null collection.
            if (Transmission.ExtraInformation == null)
            {
                Transmission.ExtraInformation = new List<EveExtraInformation>();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Only records with status Init count. Records set to Error or Unknown are never returned,
        /// whatever their step.
        /// </summary>
        public IEnumerable<EveExtraInformation> GetInformationsForStep(EveExtraInformationStep step)
        {
            var result = new List<EveExtraInformation>();

            // The result is a new list, so callers can change steps while iterating without
            // affecting the enumeration.
            result.AddRange(Transmission.ExtraInformation.Where(x => x.Step == step && x.Status == EveExtraInformationStatus.Init));

            // Starting a supply with no active record opens a new attempt: every other Init record
            // becomes Unknown, and only the new record stays active.
            if (result.Count == 0 && step == EveExtraInformationStep.DataSupplyingInProgress)
            {
                var addon = new EveExtraInformation
                {
                    DatenSendung = Transmission,
                    Status = EveExtraInformationStatus.Init,
                    Step = EveExtraInformationStep.DataSupplyingInProgress

                };

                // The new record is not yet in the collection here, so it keeps its Init status
                // while the older ones become Unknown.
                foreach (var item in Transmission.ExtraInformation.Where(x => x.Status == EveExtraInformationStatus.Init))
                {
                    item.Status = EveExtraInformationStatus.Unknown;
                    Session.Update(item);
                }

                Transmission.ExtraInformation.Add(addon);
                // Save is used for the new record and Update for existing ones, matching their
                // state in the session.
                Session.Save(addon);
                result.Add(addon);
            }
            else if (result.Count == 0 && step == EveExtraInformationStep.DataSupliyingSucceeded)
            {
                // With no record at DataSupliyingSucceeded, the last record that already reached
                // ProcessingResultReceived is moved back one step so the processing result can be
                // fetched again. This change is not saved here; the calling Fill method saves it.
                var info = Transmission.ExtraInformation.LastOrDefault(x => x.Step == EveExtraInformationStep.ProcessingResultReceived);

                if (info != null)
                {
                    info.Step = EveExtraInformationStep.DataSupliyingSucceeded;
                    result.Add(info);
                }
            }

            // For any other step without matching records, the result is an empty list, so callers
            // simply do nothing.
            return result;
        }
        #endregion
    }
}
