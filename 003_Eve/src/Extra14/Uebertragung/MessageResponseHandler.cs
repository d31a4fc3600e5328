/*
 * Matches incoming eXTra response messages to transmissions stored through NHibernate, then writes
 * each matched transmission's status, response ids and response file back to the session, grouping
 * the outcome by response package. The public Process overloads wrap their input in
 * ExtraMessageTransmissions and pass it to the private Process. That method first looks for
 * candidates among the mandant's sent transmissions, then among already finished ones, and merges
 * responses that share a message id. Next it builds one EveTransmissionResult per transmission,
 * raising AddTransfer for each, and saves the finished ones with a new supplement and, where a
 * package exists, a feedback record. The session and the queried transmissions given at
 * construction are shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Quanedex.Common.Storage.Blob;
using Quanedex.Entities;
using Eve.DB;
using Eve.MeldeDaten;
using ExtraStandard;
using NHibernate;
using NHibernate.Linq;

namespace Eve.Uebertragung.Extra14
{
    public class MessageResponseHandler
    {
        /// <summary>
        /// Passes the transmission and its two outcome flags to AddTransfer subscribers.
        /// </summary>
        public class AddTransferEventArgs : EventArgs
        {
            public AddTransferEventArgs(EveDatenSendung transmission, bool isSuccess, bool isTransferStepFinished)
            {
                Transmission = transmission;
                IsSuccess = isSuccess;
                IsTransferStepFinished = isTransferStepFinished;
            }

            public EveDatenSendung Transmission { get; private set; }
            public bool IsSuccess { get; private set; }
            public bool IsTransferStepFinished { get; private set; }
        }
        public delegate void AddTransferDelegate(object sender, AddTransferEventArgs args);

        public event AddTransferDelegate AddTransfer;

        /// <summary>
        /// Raised once per transmission result in Process, including unmatched transmissions, and
        /// always before that transmission's status is changed.
        /// </summary>
        protected virtual void OnAddTransfer(EveDatenSendung transmission, bool isSuccess, bool isTransferStepFinished)
        {
            if (AddTransfer != null)
            {
                AddTransfer(this, new AddTransferEventArgs(transmission, isSuccess, isTransferStepFinished));
            }
        }

        public IEnumerable<X509Certificate2> DecryptionCertificates { get; private set; }
        public ISession Session { get; private set; }
        /// <summary>
        /// Process gives each of these transmissions a result even when no response matched it;
        /// such a transmission is reported as unsuccessful and not finished.
        /// </summary>
        public ReadOnlyCollection<EveDatenSendung> QueriedTransmissions { get; private set; }

        public MessageResponseHandler(ISession session, IEnumerable<X509Certificate2> decryptionCertificates)
            : this(session, decryptionCertificates, null)
        { }

        public MessageResponseHandler(ISession session, IEnumerable<X509Certificate2> decryptionCertificates, IEnumerable<EveDatenSendung> queriedTransmissions)
        {
            Session = session;
            // ToList stores the certificates once, so the source sequence is not enumerated again
            // later.
            DecryptionCertificates = decryptionCertificates.ToList();
            // A null argument gives an empty collection, and the copy keeps later changes to the
            // caller's sequence out of this handler.
            QueriedTransmissions = new ReadOnlyCollection<EveDatenSendung>(new List<EveDatenSendung>(queriedTransmissions ?? new List<EveDatenSendung>()));
        }

        public ExtraMessageResponseResult Process(Mandant mandant, params MessageInfo[] files)
        {
            // The cast selects the IEnumerable overload, so this call does not recurse into
            // itself.
            return Process(mandant, (IEnumerable<MessageInfo>) files);
        }

        public ExtraMessageResponseResult Process(Mandant mandant, IEnumerable<MessageInfo> files)
        {
            // Each MessageInfo supplies the package, the response file and the message id, and the
            // response id is the file's own message id. No flags are passed, so IsError depends
            // only on errors in the response file.
            List<ExtraMessageTransmissions> messages = (from x in files
                select new ExtraMessageTransmissions(new ExtraMessagePackage(x), x.GetMessageId(), new ExtraMessageId(x), x)).ToList();

            return Process(mandant, messages);
        }

        public ExtraMessageResponseResult Process(Mandant mandant, IEnumerable<ExtraMessagePackage> packages, EveUebertragungsVerfahren method)
        {
            // Here the response id comes from the package header's ResponseID, and the flags come
            // from the package.
            List<ExtraMessageTransmissions> messages = (from x in packages
                select new ExtraMessageTransmissions(x, x.Package.PackageHeader.ResponseDetails.ResponseID.Value, x.GetMessageId(), x.File, x.GetFlags())).ToList();
            return Process(mandant, messages);
        }

        /// <summary>
        /// Returns one query result per response package, plus a map from every matched
        /// transmission to its response file.
        /// </summary>
        private ExtraMessageResponseResult Process(Mandant mandant, IReadOnlyCollection<ExtraMessageTransmissions> messagesToTransmissions)
        {
            // ToList runs the database query first, so the ExtraMessageId projection is done in
            // memory. A lookup is used because several sent transmissions can share one key, and a
            // missing key gives an empty sequence rather than an exception.
            var queriedTransmissionLookup = Session.Query<EveDatenSendung>().Fetch(x => x.MeldeDaten).Where(x => x.VersandStatus == EveVersandStatus.Gesendet && x.MeldeDaten.Mandant == mandant).ToList().Select(x => new ExtraMessageId(x)).ToLookup(x => x, x => x.TransmissionSourceDb);
            bool saveToBlob = false;

            var notMatchedPackages = new Dictionary<ExtraMessageId, ExtraMessageTransmissions>();

            foreach (var message in messagesToTransmissions)
            {
                var messageId = message.MessageId;
                // An equal key is not enough on its own: IsRealMatch also checks the stored file
                // against the response's source file.
                var matches = queriedTransmissionLookup[messageId].Where(x => IsRealMatch(x, messageId)).ToList();
                // If no sent transmission matches, this falls back to transmissions that already
                // ended as successful, rejected or partly rejected, comparing the id fields
                // directly. This lets a repeated response find its transmission again, and no
                // IsRealMatch check is made on this path.
                if (matches.Count == 0)
                {
                    var method = messageId.Method;
                    matches = Session.Query<EveDatenSendung>().Fetch(x => x.MeldeDaten).Where(
                        x => (x.MeldeDaten.VerfahrensKuerzel == method && x.MeldeDaten.AbsenderBN == messageId.SenderId && x.MeldeDaten.EmpfaengerBN == messageId.ReceiverId &&
                              x.MeldeDaten.DateiNummer == messageId.FileNumber && x.MeldeDaten.TestMerker == messageId.IsTest && x.MeldeDaten.Mandant == mandant) &&
                             (x.VersandStatus == EveVersandStatus.Erfolgreich || x.VersandStatus == EveVersandStatus.Abgewiesen || x.VersandStatus == EveVersandStatus.VersendetRueckmeldungTeilweiseAbgewiesen)).ToList();
                }

                ExtraMessageTransmissions existingTransmissions;
                // The first message with a given id becomes the primary, and later messages with
                // that id are kept as duplicates. Their matches are merged without repeating an
                // id: if the primary matched 5 and 7 and the duplicate matched 7 and 9, the
                // primary ends up holding 5, 7 and 9.
                if (notMatchedPackages.TryGetValue(messageId, out existingTransmissions))
                {
                    // GroupBy comes before ToDictionary, so an id that appears twice in the
                    // existing list does not make ToDictionary throw.
                    var existingTransmissionsDic = existingTransmissions.Transmissions.GroupBy(x => x.EveDatenSendungId).ToDictionary(x => x.Key, y => true);
                    foreach (var x in matches)
                    {
                        if (!existingTransmissionsDic.ContainsKey(x.EveDatenSendungId))
                        {
                            existingTransmissions.Transmissions.Add(x);
                        }
                    }
                    existingTransmissions.DuplicateResponses.Add(message);
                }
                else
                {
                    message.Transmissions.AddRange(matches);
                    notMatchedPackages.Add(messageId, message);
                }
            }

            // Keyed by EveDatenSendungId; the two loops below add each transmission only once.
            Dictionary<int, EveTransmissionResult> processedTransmissions = new Dictionary<int, EveTransmissionResult>();

            // Flattens the primaries' transmissions and keeps, for each transmission id, the first
            // message pair found. If two different message ids matched one transmission, only one
            // of those messages is attached to it.
            var successfulTransfers = (from x in notMatchedPackages.Values.SelectMany(x => x.Transmissions.Select(y => new { Info = x, Transmission = y })).ToLookup(x => x.Transmission.EveDatenSendungId)
                select new { Transmissions = x.Key, Item = x.ToList().First() }).ToDictionary(x => x.Transmissions, x => x.Item);

            // Results with IsTransferStepFinished false are skipped by the write-back loop, so
            // unmatched transmissions keep their stored state.
            foreach (EveDatenSendung transmission in QueriedTransmissions)
            {
                List<string> responseIds = new List<string>();

                bool isTransferFinished = successfulTransfers.ContainsKey(transmission.EveDatenSendungId);
                ExtraMessageTransmissions transfer;
                bool isSuccessful;
                ExtraMessagePackage package;
                if (isTransferFinished)
                {
                    var transmission2 = successfulTransfers[transmission.EveDatenSendungId];

                    transfer = transmission2.Info;
                    isSuccessful = !transfer.IsError;

                    // The primary's response id comes first, followed by the duplicates' ids in
                    // the order they arrived.
                    responseIds.Add(transfer.ResponseId);
                    responseIds.AddRange(transfer.DuplicateResponses.Select(x=>x.ResponseId));
                    package = transmission2.Info.Package;
                }
                else
                {
                    transfer = null;
                    isSuccessful = false;
                    package = null;
                }

                OnAddTransfer(transmission, isSuccessful, isTransferFinished);
                // The same id must not appear twice in QueriedTransmissions, because Add throws on
                // a duplicate key.
                processedTransmissions.Add(transmission.EveDatenSendungId, new EveTransmissionResult { Transmission = transmission, IsSuccessful = isSuccessful, IsTransferStepFinished = isTransferFinished, Message = transfer, ResponseIds = responseIds, Package = package});
            }

            // Matched transmissions the caller did not list are still processed and always count
            // as finished. They use the entity loaded by the query, not a caller-supplied
            // instance.
            foreach (var transmission in successfulTransfers)
            {
                if (!processedTransmissions.ContainsKey(transmission.Key))
                {
                    var transfer = transmission.Value;
                    var datenSendung = transfer.Transmission;

                    bool isTransferFinished = true;
                    bool isSuccessful = !transfer.Info.IsError;

                    OnAddTransfer(datenSendung, isSuccessful, isTransferFinished);

                    var transmissionResult = new EveTransmissionResult { Transmission = datenSendung, IsSuccessful = isSuccessful, IsTransferStepFinished = isTransferFinished, Message = transfer.Info, ResponseIds = new List<string> { transfer.Info.ResponseId }, Package = transfer.Info.Package};
                    // Duplicate response ids follow the primary's id, in the same order as in the
                    // first loop.
                    transmissionResult.ResponseIds.AddRange(transfer.Info.DuplicateResponses.Select(x => x.ResponseId));
                    
                    processedTransmissions.Add(datenSendung.EveDatenSendungId, transmissionResult);
                }
            }

            // Each package maps to its result plus the two lists that result refers to, so later
            // entries for the same package add to the same lists.
            Dictionary<ExtraMessagePackage, Tuple<ExtraQueryProcessingResult, List<EveDatenSendung>, List<EveServerFeedback>>> results = new Dictionary<ExtraMessagePackage, Tuple<ExtraQueryProcessingResult, List<EveDatenSendung>, List<EveServerFeedback>>>();

            List<EveDatenSendung> noPackageTransfers = new List<EveDatenSendung>();
            List<EveServerFeedback> noPackageTransfersFeedback = new List<EveServerFeedback>();

            // This result refers to the two lists above, so adding to those lists fills it.
            // Results that have no package share it.
            ExtraQueryProcessingResult noPackageResult = new ExtraQueryProcessingResult { AckRequests = noPackageTransfersFeedback, Transfers = noPackageTransfers};

            foreach (var entry in processedTransmissions.Values.Where(x => x.IsTransferStepFinished))
            {
                List<EveDatenSendung> transfers;
                List<EveServerFeedback> ackRequests;
                ExtraQueryProcessingResult result;

                if (entry.Package == null)
                {
                    result = noPackageResult;
                    transfers = noPackageTransfers;
                    ackRequests = noPackageTransfersFeedback;
                }
                else
                {
                    Tuple<ExtraQueryProcessingResult, List<EveDatenSendung>, List<EveServerFeedback>> item;
                    if (!results.TryGetValue(entry.Package, out item))
                    {
                        transfers = new List<EveDatenSendung>();
                        ackRequests = new List<EveServerFeedback>();
                        result = new ExtraQueryProcessingResult { AckRequests = ackRequests, Flags = entry.Package.GetFlags().ToList(), ResponseId = entry.Package.Package.PackageHeader.ResponseDetails.ResponseID.Value, Transfers = transfers };
                        results.Add(entry.Package, Tuple.Create(result, transfers, ackRequests));
                    }
                    else
                    {
                        result = item.Item1;
                        transfers = item.Item2;
                        ackRequests = item.Item3;
                    }
                }

                var transmission = entry.Transmission;

                transfers.Add(transmission);
                // Only the first four response ids are kept: ids A, B, C, D and E give "A;B;C;D".
                transmission.ReceiverMessageId = string.Join(";",entry.ResponseIds.Take(4));
                transmission.VersandStatus = entry.IsSuccessful ? EveVersandStatus.Erfolgreich : EveVersandStatus.Abgewiesen;

                // Only the latest existing supplement is removed and deleted, so reprocessing
                // replaces the last stored response file instead of adding another one.
                var errantificationsupplement = transmission.ErgaenzungSv.LastOrDefault();
                if (errantificationsupplement != null)
                {
                    transmission.ErgaenzungSv.Remove(errantificationsupplement);
                    Session.Delete(errantificationsupplement);
                }

                // The new supplement holds the raw response file and is named by that file's
                // message id.
                var supplement = new EveDatenSendungErgSv
                {
                    Daten = entry.Message.ResponseFile.Data,
                    DateiName = entry.Message.ResponseFile.GetMessageId(),
                    DatenSendung = transmission,
                    Timestamp = DateTime.Now
                };

                transmission.ErgaenzungSv.Add(supplement);

                // The blob names follow the layout Query/{requestID}/... that SaveRequestInfo
                // uploads to, so the feedback record points at those blobs.
                if (entry.Package != null)
                {
                    string requestID = entry.Package.Response.TransportHeader.RequestDetails.RequestID.Value;
                    string responseID = entry.Package.Response.TransportHeader.ResponseDetails.ResponseID.Value;
                    string packageTrackingID = entry.Package.Package.PackageHeader.ResponseDetails.ResponseID.Value;

                    string reqBlobName = $"Query/{requestID}/request.xml";
                    string queryBlobName = $"Query/{requestID}/query.xml";
                    string resBlobName = $"Query/{requestID}/response.xml";

                    // IsAckRequired is derived from the status set just above, so successful and
                    // rejected transmissions can differ.
                    var ackRequest = new EveServerFeedback
                    {
                        RequestId = requestID,
                        ResponseId = responseID,
                        RequestBlobId = reqBlobName,
                        ResponseBlobId = resBlobName,
                        QueryBlobId = queryBlobName,
                        IsAckRequired = ExtraQuittierungsManager.QuittierungNoetig(transmission.VersandStatus),
                        Acknowledgements = new HashSet<EveServerAcknowledgement>(EveServerCommunicationComparer<EveServerAcknowledgement>.Default),
                        Success = entry.IsSuccessful,
                        ErrorMessage = TransferUtilities.GetMessage(entry.Message.Flags),
                        Mandant = mandant,
                        MessageType = entry.Message.ResponseFile.Verfahren,
                        Timestamp = DateTime.Now,
                        TransferMethod = entry.Transmission.Verfahren,
                        TrackingId = packageTrackingID
                    };
                    ackRequests.Add(ackRequest);

                    // The feedback is linked to the supplement and saved before the transmission
                    // and the supplement are saved.
                    supplement.Feedback = ackRequest;

                    supplement.DateiErstellDatum = entry.Package.Package.PackageHeader.ResponseDetails.TimeStamp;
                    supplement.PackageId = packageTrackingID;
                    Session.Save(ackRequest);
                }

                Session.SaveOrUpdate(transmission);
                Session.Save(supplement);
            }

            // Collects every input message whose package ended up with no finished transmission,
            // duplicates included. Each gets a result holding only a feedback record, and
            // SaveToBlob is set.
            List<ExtraMessageTransmissions> noPackageFiles = messagesToTransmissions.Where(x => !results.ContainsKey(x.Package)).ToList();
            if (noPackageFiles.Count != 0)
            {
                saveToBlob = true;
                foreach (var noPackageFile in noPackageFiles)
                {
                    string requestID = noPackageFile.Package.Response.TransportHeader.RequestDetails.RequestID.Value;
                    string responseID = noPackageFile.Package.Response.TransportHeader.ResponseDetails.ResponseID.Value;
                    string packageTrackingID = noPackageFile.Package.Package.PackageHeader.ResponseDetails.ResponseID.Value;
                    

                    string reqBlobName = $"Query/{requestID}/request.xml";
                    string queryBlobName = $"Query/{requestID}/query.xml";
                    string resBlobName = $"Query/{requestID}/response.xml";

                    // Unlike matched packages, this feedback always requires an acknowledgement
                    // and is marked with the ExtraStandard transfer method.
                    var ackRequest = new EveServerFeedback
                    {
                        RequestId = requestID,
                        ResponseId = responseID,
                        RequestBlobId = reqBlobName,
                        ResponseBlobId = resBlobName,
                        QueryBlobId = queryBlobName,
                        IsAckRequired = true,
                        Acknowledgements = new HashSet<EveServerAcknowledgement>(EveServerCommunicationComparer<EveServerAcknowledgement>.Default),
                        Success = !noPackageFile.IsError,
                        ErrorMessage = TransferUtilities.GetMessage(noPackageFile.Flags),
                        Mandant = mandant,
                        MessageType = noPackageFile.ResponseFile.Verfahren,
                        Timestamp = DateTime.Now,
                        TransferMethod = EveUebertragungsVerfahren.ExtraStandard,
                        TrackingId = packageTrackingID
                    };

                    List<EveDatenSendung> transfers = new List<EveDatenSendung>();
                    List<EveServerFeedback> ackRequests = new List<EveServerFeedback> { ackRequest };
                    ExtraQueryProcessingResult result = new ExtraQueryProcessingResult { AckRequests = ackRequests, Flags = noPackageFile.Package.GetFlags().ToList(), ResponseId = noPackageFile.Package.Package.PackageHeader.ResponseDetails.ResponseID.Value, Transfers = transfers };
                    results.Add(noPackageFile.Package, Tuple.Create(result, transfers, ackRequests));
                }
            }

            // Holds every transmission that has a response message, whether successful or not. The
            // comparer compares ids, so two instances of the same row count as one key.
            var failedTransfers = processedTransmissions.Where(x => x.Value.Message != null).ToDictionary(x => x.Value.Transmission,
                    x => x.Value.Message.ResponseFile,
                    new TransmissionEqualityComparer());

            var queryResults = new List<ExtraQueryProcessingResult>(results.Values.Select(x => x.Item1));

            // The shared no-package result is returned only when it holds a transfer or a feedback
            // record.
            if (noPackageResult.Transfers.Any() || noPackageResult.AckRequests.Any())
            {
                queryResults.Add(noPackageResult);
            }

            return new ExtraMessageResponseResult(queryResults, failedTransfers) {SaveToBlob =  saveToBlob};
        }

        /// <summary>
        /// Uploads the request, query and response bytes into the ExtraTransmissions container,
        /// creating the container if it does not exist. The blob names match the ids that the
        /// feedback records store.
        /// </summary>
        private void SaveRequestInfo(DataRequestResult requestResult)
        {
            string requestID = requestResult.RequestInfo.Request.TransportHeader.RequestDetails.RequestID.Value;
            string reqBlobName = $"Query/{requestID}/request.xml";
            string queryBlobName = $"Query/{requestID}/query.xml";
            string resBlobName = $"Query/{requestID}/response.xml";

            using (BlobClient blobClient = new BlobClient(Session.SessionFactory))
            {
                BlobContainer blobContainer = blobClient.GetContainerReference("ExtraTransmissions");
                blobContainer.CreateIfNotExists();
                var reqBlob = blobContainer.GetBlobReference(reqBlobName);
                var queryBlob = blobContainer.GetBlobReference(queryBlobName);
                var resBlob = blobContainer.GetBlobReference(resBlobName);

                reqBlob.UploadFromStream(new MemoryStream(requestResult.RequestInfo.RequestData));
                queryBlob.UploadFromStream(new MemoryStream(requestResult.RequestInfo.QueryData));
                resBlob.UploadFromStream(new MemoryStream(requestResult.ResponseData));
            }
        }

        /// <summary>
        /// Rebuilds the file from the transmission's stored report data and checks whether the
        /// response refers to it.
        /// </summary>
        private static bool IsRealMatch(EveDatenSendung datenSendung, ExtraMessageId messageId)
        {
            return TransferUtilities.GetFile(datenSendung.MeldeDaten).MatchesResponse(messageId.SourceFile);
        }

        /// <summary>
        /// Equality depends only on EveDatenSendungId, so different entity instances for the same
        /// row count as equal.
        /// </summary>
        private class TransmissionEqualityComparer : IEqualityComparer<EveDatenSendung>
        {
            public bool Equals(EveDatenSendung x, EveDatenSendung y)
            {
                return x.EveDatenSendungId == y.EveDatenSendungId;
            }

            public int GetHashCode(EveDatenSendung obj)
            {
                return obj.EveDatenSendungId.GetHashCode();
            }
        }

        /// <summary>
        /// Holds one incoming response together with the transmissions it matched and any later
        /// responses that carry the same message id.
        /// </summary>
        private class ExtraMessageTransmissions
        {
            public ExtraMessageTransmissions(ExtraMessagePackage package, string responseId, ExtraMessageId messageId, EveFileInfo responseFile, IEnumerable<ExtraFlag> flags = null)
            {
                Package = package;
                ResponseId = responseId;
                ResponseFile = responseFile;
                Flags = flags ?? new List<ExtraFlag>();
                MessageId = messageId;
                Transmissions = new List<EveDatenSendung>();
                DuplicateResponses = new List<ExtraMessageTransmissions>();
            }

            /// <summary>
            /// True when the weight of any flag counts as an error, or when the response file
            /// reports errors of its own.
            /// </summary>
            public bool IsError => Flags.Any(x => ExtraUtilities.IsError(x.Weight)) || ResponseFile.ContainsAnyErrors;
            public ExtraMessagePackage Package { get; private set; }

            public List<ExtraMessageTransmissions> DuplicateResponses { get; private set; }
            public string ResponseId { get; private set; }
            public IEnumerable<ExtraFlag> Flags { get; private set; }
            public ExtraMessageId MessageId { get; private set; }
            public List<EveDatenSendung> Transmissions { get; private set; }
            public EveFileInfo ResponseFile { get; private set; }
        }

        /// <summary>
        /// One row per transmission. Message and Package are null, and ResponseIds is empty, when
        /// no response matched the transmission.
        /// </summary>
        private class EveTransmissionResult
        {
            public ExtraMessagePackage Package { get; set; }
            public EveDatenSendung Transmission { get; set; }
            public bool IsSuccessful { get; set; }
            public bool IsTransferStepFinished { get; set; }
            public ExtraMessageTransmissions Message { get; set; }
            public List<string> ResponseIds { get; set; }
        }
    }
}
