/*
 * Extends GkvTransferMethodHandler. The constructor registers one processor per message kind.
 * Outgoing transmissions become a transport request through GkvMessageDataSupplySv, and incoming
 * query results are processed one package at a time. For SAG and SvSofortmeldungRueckmeldung
 * results, each package yields one acknowledgement request of type BEH, and its success depends on
 * the package header errors. The package files then go to the SvMeldungImport routines.
 * TransmissionInfo bundles one outgoing transmission with its file, an optional receiver name and
 * the Mandant read from the transmission's report data.
 */
using Quanedex.Common;
using Quanedex.Entities;
using ExtraStandard;
using ExtraStandard.Extra14;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Eve.DB;
using Eve.MeldeDaten;
using Eve.Uebertragung.Extra14;
using Eve.Uebertragung.ExtraSvMeldung;
using NHibernate.Linq;
using ExtraStandard.GkvKomServer;
using System.IO;

namespace Eve.Uebertragung.Gkv
{
    using Messages;

    #region GkvTransferMethodHandlerSv
    /// <summary>
    /// Binds the base handler to EveUebertragungsVerfahren.ExtraGkv and adds the processors
    /// specific to this variant.
    /// </summary>
    public class GkvTransferMethodHandlerSv : GkvTransferMethodHandler
    {
        public GkvTransferMethodHandlerSv(EveMain app, ISession session)
            : base(app, session, EveUebertragungsVerfahren.ExtraGkv)
        {
            // Maps each message kind to the routine that handles query results of that kind; DBBM
            // uses the base class's ProcessDefault, and the other two use the private methods
            // below.
            MessageTypeProcessors.Add(EveMeldeDatenVerfahrensKuerzel.SAG, ProcessSAG);
            MessageTypeProcessors.Add(EveMeldeDatenVerfahrensKuerzel.SvSofortmeldungRueckmeldung, ProcessIXVALIO);
            MessageTypeProcessors.Add(EveMeldeDatenVerfahrensKuerzel.DBBM, ProcessDefault);
        }

        /// <summary>
        /// Creates a new GkvMessageDataSupplySv bound to this handler on every call and lets it
        /// build the request.
        /// </summary>
        protected override TransportRequestType CreateTransportRequest(IEnumerable<TransmissionInfo> transmissionInfos)
        {
            GkvMessageDataSupplySv supplySv = new GkvMessageDataSupplySv(this);
            return supplySv.Create(transmissionInfos);
        }

        /// <summary>
        /// Builds one result per package, then imports DSRA records; an empty package collection
        /// yields an empty list, and the import still runs with no files.
        /// </summary>
        private IEnumerable<ExtraQueryProcessingResult> ProcessIXVALIO(Mandant mandant, DataRequestResult queryResult, IReadOnlyCollection<ExtraMessagePackage> packages)
        {
            // Every feedback is stamped with the timestamp of the original request, not with the
            // current time.
            var now = queryResult.RequestInfo.Request.TransportHeader.RequestDetails.TimeStamp;
            var results = new List<ExtraQueryProcessingResult>();

            string requestId = queryResult.RequestInfo.Request.TransportHeader.RequestDetails.RequestID.Value;
            string responseId = queryResult.Response.TransportHeader.ResponseDetails.ResponseID.Value;
            // Blob ids depend only on the request id, so all packages of one query share them; for
            // request id "abc" the request blob is "Query/abc/request.xml".
            string requestBlobId = string.Format("{0}/{1}/request.xml", "Query", requestId);
            string queryBlobId = string.Format("{0}/{1}/query.xml", "Query", requestId);
            string responseBlobId = string.Format("{0}/{1}/response.xml", "Query", requestId);
            foreach (var package in packages)
            {
                // The package's own response id becomes the tracking id, which the acknowledgement
                // later sends back to the receiver.
                string trackingId = package.Package.PackageHeader.ResponseDetails.ResponseID.Value;
                // Header errors are turned into flags; an empty list marks the feedback
                // successful, and GetMessage builds the error text from the same list.
                var errorList = package.Package.PackageHeader.GetErrors().Select(x => x.AsExtraFlag()).ToList();
                results.Add(new ExtraQueryProcessingResult
                {
                    AckRequests = new[]
                    {
                        new EveServerFeedback
                        {
                            // In both processors each feedback is typed BEH and marked as needing
                            // acknowledgement; its acknowledgement set starts empty and compares
                            // entries with EveServerCommunicationComparer.
                            RequestId = requestId,
                            ResponseId = responseId,
                            Mandant = mandant,
                            RequestBlobId = requestBlobId,
                            ResponseBlobId = responseBlobId,
                            QueryBlobId = queryBlobId,
                            Acknowledgements = new HashSet<EveServerAcknowledgement>(EveServerCommunicationComparer<EveServerAcknowledgement>.Default),
                            Timestamp = now,
                            MessageType = EveMeldeDatenVerfahrensKuerzel.BEH,
                            TrackingId = trackingId,
                            IsAckRequired = true,
                            Success = !errorList.Any(),
                            ErrorMessage = TransferUtilities.GetMessage(errorList)
                        }
                    },
                    Flags = package.GetFlags().ToList(),
                    ResponseId = responseId
                });
            }

            // The Cast below throws InvalidCastException if any package File is not a MessageInfo,
            // so every file must be one.
            var files = packages.Select(x => x.File).ToList();
            // Only files with at least one DSRAV01 or DSRAV02 entry are passed to the DSRA import.
            SvMeldungImport.ImportDsra(mandant, files.Cast<MessageInfo>().Where(x => x.Message.DSRAV01.Count != 0 || x.Message.DSRAV02.Count != 0));

            return results;
        }

        /// <summary>
        /// Builds its results exactly like ProcessIXVALIO; only the import step at the end differs.
        /// </summary>
        private IEnumerable<ExtraQueryProcessingResult> ProcessSAG(Mandant mandant, DataRequestResult queryResult, IReadOnlyCollection<ExtraMessagePackage> packages)
        {
            var now = queryResult.RequestInfo.Request.TransportHeader.RequestDetails.TimeStamp;
            var results = new List<ExtraQueryProcessingResult>();
            string requestId = queryResult.RequestInfo.Request.TransportHeader.RequestDetails.RequestID.Value;
            string responseId = queryResult.Response.TransportHeader.ResponseDetails.ResponseID.Value;
            string requestBlobId = string.Format("{0}/{1}/request.xml", "Query", requestId);
            string queryBlobId = string.Format("{0}/{1}/query.xml", "Query", requestId);
            string responseBlobId = string.Format("{0}/{1}/response.xml", "Query", requestId);
            foreach (var package in packages)
            {
                string trackingId = package.Package.PackageHeader.ResponseDetails.ResponseID.Value;
                var errorList = package.Package.PackageHeader.GetErrors().Select(x => x.AsExtraFlag()).ToList();
                results.Add(new ExtraQueryProcessingResult
                {
                    AckRequests = new[]
                    {
                        new EveServerFeedback
                        {
                            RequestId = requestId,
                            ResponseId = responseId,
                            Mandant = mandant,
                            RequestBlobId = requestBlobId,
                            ResponseBlobId = responseBlobId,
                            QueryBlobId = queryBlobId,
                            Acknowledgements = new HashSet<EveServerAcknowledgement>(EveServerCommunicationComparer<EveServerAcknowledgement>.Default),
                            Timestamp = now,
                            MessageType = EveMeldeDatenVerfahrensKuerzel.BEH,
                            TrackingId = trackingId,
                            IsAckRequired = true,
                            Success = !errorList.Any(),
                            ErrorMessage = TransferUtilities.GetMessage(errorList)
                        }
                    },
                    Flags = package.GetFlags().ToList(),
                    ResponseId = responseId
                });
            }

            var files = packages.Select(x => x.File).ToList();

            // Both imports receive all files through the handler's session, with a filter lambda
            // that accepts every argument; DSKK is imported before DBBM.
            SvMeldungImport.ImportDskk(Session, mandant, files.Cast<MessageInfo>(), (s, mdd) => true);
            SvMeldungImport.ImportDbbm(Session, mandant, files.Cast<MessageInfo>(), (s, mdd) => true);

            return results;
        }
    }
    #endregion
    
    #region TransmissionInfo
    /// <summary>
    /// The constructor sets all values, and the private setters keep them fixed afterwards.
    /// </summary>
    public class TransmissionInfo
    {
        public TransmissionInfo(EveDatenSendung transmission, EveFileInfo file, string receiverName = null)
        {
            Transmission = transmission;
            File = file;
            ReceiverName = receiverName;
            // Mandant is read through transmission.MeldeDaten, so neither transmission nor its
            // MeldeDaten may be null.
            Mandant = transmission.MeldeDaten.Mandant;
        }
        public EveDatenSendung Transmission { get; private set; }
        public EveFileInfo File { get; private set; }
        public string ReceiverName { get; private set; }
        public Mandant Mandant { get; private set; }
    }
    #endregion
}
