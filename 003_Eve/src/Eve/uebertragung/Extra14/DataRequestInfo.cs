using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

using Quanedex.Entities;

using ExtraStandard.Extra14;

namespace Eve.Uebertragung.Extra14
{
    /// <summary>
    /// Request/Response-Information
    /// </summary>
    public class DataRequestInfo
    {
        /// <summary>
        /// Fuellt eine neue Instanz von <see cref="DataRequestInfo"/> mit den Informationen eines DataTransfer/DataQuery.
        /// </summary>
        /// <param name="mandant">
        /// Der <see cref="Mandant"/>, der diesen DataTransfer/DataQuery durchgeführt hat.
        /// </param>
        /// <param name="request">
        /// Die <see cref="TransportRequestType"/> des DataTransfer/DataQuery.
        /// </param>
        /// <param name="requestData">
        /// Die komplette XML-Eingabenachricht.
        /// </param>
        /// <param name="queryData">
        /// Die komplette XML-Ausgabenachricht.
        /// </param>
        public DataRequestInfo(Mandant mandant, TransportRequestType request, byte[] requestData, byte[] queryData)
        {
            Mandant = mandant;
            Request = request;
            RequestData = requestData;
            QueryData = queryData;
        }

        /// <summary>
        /// Ruft den <see cref="Mandant"/> ab, der diesen DataTransfer/DataQuery durchgeführt hat.
        /// </summary>
        public Mandant Mandant { get; private set; }
        /// <summary>
        /// Ruft die <see cref="TransportRequestType"/> des DataTransfer/DataQuery ab.
        /// </summary>
        public TransportRequestType Request { get; private set; }
        /// <summary>
        /// Ruft die komplette XML-Eingabenachricht ab.
        /// </summary>
        public byte[] RequestData { get; private set; }
        /// <summary>
        /// Ruft die komplette XML-Ausgabenachricht ab.
        /// </summary>
        public byte[] QueryData { get; private set; }
    }

    /// <summary>
    /// Request/Response-Information mit gegebenen EndpointReferences
    /// </summary>
    public class DataRequestResult
    {
        /// <summary>
        /// Fuellt eine neue Instanz von <see cref="DataRequestResult"/> mit den Informationen eines DataTransfer/DataQuery.
        /// </summary>
        /// <param name="requestInfo">
        /// <see cref="Request"/>/<see cref="Response"/>-Informationen.
        /// </param>
        /// <param name="responseData">
        /// Die komplette XML-Antwortnachricht.
        /// </param>
        /// <param name="response">
        /// Die <see cref="TransportResponseType"/> des DataTransfer/DataQuery.
        /// </param>
        public DataRequestResult(DataRequestInfo requestInfo, byte[] responseData, TransportResponseType response)
            : this(requestInfo, responseData, response, null)
        {

        }

        /// <summary>
        /// Fuellt eine neue Instanz von <see cref="DataRequestResult"/> mit den Informationen eines DataTransfer/DataQuery.
        /// </summary>
        /// <param name="requestInfo">
        /// <see cref="Request"/>/<see cref="Response"/>-Informationen.
        /// </param>
        /// <param name="responseData">
        /// Die komplette XML-Antwortnachricht.
        /// </param>
        /// <param name="response">
        /// Die <see cref="TransportResponseType"/> des DataTransfer/DataQuery.
        /// </param>
        /// <param name="decryptionCertificates">
        /// Ein optionaler Zertifikat-Zweig zur Entschlüsselung von in <see cref="Response"/> enthaltenen Paketen.
        /// </param>
        public DataRequestResult(DataRequestInfo requestInfo, byte[] responseData, TransportResponseType response, IReadOnlyCollection<X509Certificate2> decryptionCertificates)
        {
            RequestInfo = requestInfo;
            ResponseData = responseData;
            Response = response;
            DecryptionCertificates = decryptionCertificates;

            if (decryptionCertificates != null && decryptionCertificates.Count > 0)
            {
                Packages =
                    TransferUtilities.GetPackages(response)
                        .Select(x => new ExtraMessagePackage(response, x, decryptionCertificates))
                        .ToList();
            }
        }

        /// <summary>
        /// Ruft die <see cref="Request"/>/<see cref="Response"/>-Informationen ab.
        /// </summary>
        public DataRequestInfo RequestInfo { get; private set; }

        /// <summary>
        /// Ruft die XML-Antwortnachricht ab.
        /// </summary>
        public byte[] ResponseData { get; private set; }

        /// <summary>
        /// Ruft die <see cref="TransportResponseType"/> des DataTransfer/DataQuery ab.
        /// </summary>
        public TransportResponseType Response { get; private set; }

        /// <summary>
        /// Ruft die in <see cref="Response"/> enthaltenen Pakete ab.
        /// </summary>
        public IReadOnlyCollection<ExtraMessagePackage> Packages { get; private set; }

        /// <summary>
        /// Ruft den Zertifikat-Zweig zur Entschlüsselung von in <see cref="Response"/> enthaltenen Paketen ab.
        /// </summary>
        public IReadOnlyCollection<X509Certificate2> DecryptionCertificates { get; private set; }

        /// <summary>
        /// Ruft die im DataQuery angefragten EveDatenSendungen ab, falls Pakete behandelt wurden.
        /// </summary>
        public IReadOnlyCollection<EveDatenSendung> QueriedTransmissions { get; set; }
    }
}
