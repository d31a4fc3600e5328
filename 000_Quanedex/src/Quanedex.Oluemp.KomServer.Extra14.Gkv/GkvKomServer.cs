using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using ExtraStandard;
using ExtraStandard.Extra14;
using ExtraStandard.GkvKomServer.Validation.Extra14;
using ExtraStandard.Validation;
using Quanedex.Common;
using Quanedex.Entities;
using Extra14Utilities = ExtraStandard.Extra14.ExtraUtilities;
using ExtraUtilities = ExtraStandard.ExtraUtilities;
using ExtraValue = ExtraStandard.Extra14.ValueType;
using GkvDataType = ExtraStandard.GkvKomServer.ExtraDataType;
using GkvProfile = ExtraStandard.GkvKomServer.ExtraProfile;

namespace Quanedex.Oluemp.KomServer.Extra14.Gkv
{
    /// <summary>
    /// Holt Rückmeldungen beim GKV-Kommunikationsserver ab und quittiert sie (eXTra 1.4 per HTTP-POST an
    /// <see cref="DConfiguration.OluempGkvKomServerUrl"/>). Mit <see cref="DConfiguration.OluempUseHttpInsteadOfHttps"/>
    /// geht die Anfrage unverschlüsselt über HTTP, die Nutzdaten werden dann mit PKCS#7 verschlüsselt.
    /// </summary>
    public class GkvKomServer
    {
        /// <summary>Betriebsnummer der DASBV, die die Anfragen und Quittungen für den Kommunikationsserver annimmt.</summary>
        private const string ReceiverId = "17625773";

        private const string ReceiverName = "GKV-Kommunikationsserver";

        private const string QueryPath = "anfrage/extra14.anfrage";

        private const string AcknowledgePath = "quittung/extra14.quittung";

        /// <summary>
        /// Fragt die bereitgestellten Rückmeldungen zu <paramref name="queryItem"/> für den Absender <paramref name="absender"/> ab.
        /// </summary>
        /// <param name="certificates">Die Zertifikate zum Ver- und Entschlüsseln.</param>
        /// <param name="isTest">true, wenn die Anfrage als Testnachricht gekennzeichnet wird.</param>
        /// <returns>Die Meldungen des Servers und die abgeholten Pakete.</returns>
        public async Task<ExtraQueryResponse> QueryAsync(
            AbsenderOnlineversand absender,
            GkvQueryItem queryItem,
            IOstcCertificates certificates,
            bool isTest,
            CancellationToken ct)
        {
            var arguments = new List<DataRequestArgumentType> { CreateArgument(ExtraPropertyName.Procedure, queryItem.Procedure) };
            if (!string.IsNullOrEmpty(queryItem.ReceiverId))
            {
                arguments.Add(CreateArgument(ExtraPropertyName.ReceiverID, queryItem.ReceiverId));
            }

            var query = ExtraUtilities.Serialize(new DataRequestType { version = DataRequestTypeVersion.Item30, Query = arguments.ToArray() });
            new GkvExtraValidator(ExtraMessageType.DataTransfer, ExtraTransportDirection.Request).Validate(query);

            var request = CreateRequest(absender, GkvDataType.Anfrage, ExtraScenario.RequestWithResponse, isTest, Encrypt(absender, query, certificates));
            var responseData = await PostAsync(QueryPath, request, ExtraMessageType.Transport, ct).ConfigureAwait(false);

            if (Extra14Utilities.TryDeserializeError(responseData, out var error))
            {
                return new ExtraQueryResponse(error.GetFlags().Select(x => x.AsExtraFlag()).ToList(), new IExtraPackage[0]);
            }

            var response = ExtraUtilities.Deserialize<TransportResponseType>(responseData);
            var flags = response.TransportHeader?.GetFlags().Select(x => x.AsExtraFlag()).ToList() ?? new List<ExtraFlag>();
            var responsePackages = response.TransportBody?.Items?.OfType<PackageResponseType>().ToList() ?? new List<PackageResponseType>();
            var decryptionCertificates = responsePackages.Count == 0
                ? new X509Certificate2[0]
                : certificates.GetPrivateCertificates(absender.Betriebsnummer);

            return new ExtraQueryResponse(flags, responsePackages.Select(x => (IExtraPackage)new ExtraPackage(x, decryptionCertificates)).ToList());
        }

        /// <summary>
        /// Quittiert den Empfang der Rückmeldungen <paramref name="responseIds"/> (<see cref="IExtraPackage.ResponseId"/>).
        /// </summary>
        /// <exception cref="InvalidOperationException">Der Server hat die Quittung abgelehnt.</exception>
        public async Task AcknowledgeAsync(AbsenderOnlineversand absender, IEnumerable<string> responseIds, CancellationToken ct)
        {
            var values = responseIds.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => new ExtraValue { Value = x }).ToArray();
            if (values.Length == 0)
            {
                return;
            }

            var confirmation = ExtraUtilities.Serialize(new ConfirmationOfReceiptType
            {
                version = ConfirmationOfReceiptTypeVersion.Item3,
                PropertySet = new PropertySetType { name = ExtraPropertySetName.ResponseID, Value = values },
            });
            new GkvExtraValidator(ExtraMessageType.Quittung, ExtraTransportDirection.Request).Validate(confirmation);

            // Die Quittung enthält nur die IDs der Rückmeldungen und geht ohne Verschlüsselung.
            var request = CreateRequest(absender, GkvDataType.Quittung, ExtraScenario.RequestWithAcknowledgement, false, new EncodedData(confirmation, false));
            var responseData = await PostAsync(AcknowledgePath, request, ExtraMessageType.DeliveryContainer, ct).ConfigureAwait(false);

            var errors = Extra14Utilities.TryDeserializeError(responseData, out var error)
                ? error.GetFlags().ToList()
                : ExtraUtilities.Deserialize<TransportResponseType>(responseData).TransportHeader?.GetErrors().ToList() ?? new List<FlagType>();
            if (errors.Count != 0)
            {
                throw new InvalidOperationException(
                    "Der GKV-Kommunikationsserver hat die Quittung abgelehnt: " + string.Join("; ", errors.Select(x => x.AsExtraFlag().AsErrorMessage())));
            }
        }

        private static DataRequestArgumentType CreateArgument(string property, string value)
        {
            return new DataRequestArgumentType
            {
                property = property,
                type = XSDPrefixedTypeCodes1.@string,
                ItemsElementName = new[] { ItemsChoiceType4.eq },
                Items = new object[] { new OperandType { Value = value } },
            };
        }

        private static EncodedData Encrypt(AbsenderOnlineversand absender, byte[] data, IOstcCertificates certificates)
        {
            if (!DConfiguration.OluempUseHttpInsteadOfHttps)
            {
                return new EncodedData(data, false);
            }

            var receiverCertificate = certificates.GetCertificate(ReceiverId)
                ?? throw new InvalidOperationException($"Für den Empfänger {ReceiverId} ist kein Zertifikat hinterlegt. Ist die Liste der Annahmestellen-Zertifikate aktuell?");
            var senderCertificate = certificates.GetPrivateCertificates(absender.Betriebsnummer).FirstOrDefault()
                ?? throw new InvalidOperationException($"Für den Absender {absender.Betriebsnummer} ist kein eigenes Zertifikat hinterlegt.");
            return new EncodedData(ExtraPkcs7.Encrypt(data, receiverCertificate, senderCertificate), true, data.Length);
        }

        private static TransportRequestType CreateRequest(AbsenderOnlineversand absender, string dataType, string scenario, bool isTest, EncodedData data)
        {
            var assembly = Assembly.GetEntryAssembly() ?? typeof(GkvKomServer).Assembly;
            return new TransportRequestType
            {
                version = SupportedVersionsType.Item14,
                profile = GkvProfile.DeuevGkv14,
                TransportHeader = new TransportRequestHeaderType
                {
                    TestIndicator = isTest ? ExtraTestIndicator.Process : ExtraTestIndicator.NoTest,
                    Sender = new SenderType
                    {
                        SenderID = new ClassifiableIDType { Value = absender.Betriebsnummer },
                        Name = new TextType { Value = absender.Name1 },
                    },
                    Receiver = new ReceiverType
                    {
                        ReceiverID = new ClassifiableIDType { Value = ReceiverId },
                        Name = new TextType { Value = ReceiverName },
                    },
                    RequestDetails = new RequestDetailsType
                    {
                        RequestID = new ClassifiableIDType { Value = Guid.NewGuid().ToString() },
                        TimeStamp = DateTime.Now,
                        TimeStampSpecified = true,
                        Application = new ApplicationType
                        {
                            Product = new TextType { Value = assembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? assembly.GetName().Name },
                            Manufacturer = assembly.GetCustomAttribute<AssemblyCompanyAttribute>()?.Company ?? "Quanedex",
                        },
                        Procedure = ExtraTransportProcedure.DeliveryServer,
                        DataType = dataType,
                        Scenario = scenario,
                    },
                },
                TransportPlugIns = new AnyPlugInContainerType
                {
                    Any = new object[]
                    {
                        new ContactsType
                        {
                            version = ContactsTypeVersion.Item10,
                            versionSpecified = true,
                            SenderContact = new[]
                            {
                                new ContactType { Endpoint = new[] { new EndpointType { type = EndpointTypeType.Email, Value = absender.Email } } },
                            },
                        },
                        new DataTransformsType
                        {
                            Compression = new[] { new CompressionType { order = "1", Algorithm = new CompressionAlgorithmType { id = ExtraCompression.None } } },
                            Encryption = new[]
                            {
                                new EncryptionType
                                {
                                    order = "2",
                                    Algorithm = new EncryptionAlgorithmType { id = data.IsEncrypted ? ExtraEncryption.Pkcs7 : ExtraEncryption.None },
                                    InputData = new DataType { bytes = data.InputLength.ToString() },
                                    OutputData = new DataType { bytes = data.Value.Length.ToString() },
                                },
                            },
                        },
                    },
                },
                TransportBody = new TransportRequestBodyType
                {
                    Items = new object[] { new DataType1 { Item = new Base64CharSequenceType { Value = data.Value } } },
                },
            };
        }

        private static async Task<byte[]> PostAsync(string path, TransportRequestType request, ExtraMessageType messageType, CancellationToken ct)
        {
            var data = ExtraUtilities.Serialize(request);
            new GkvExtraValidator(messageType, ExtraTransportDirection.Request).Validate(data);

            var webRequest = (HttpWebRequest)DInetConnection.CreateWebRequest(GetUri(path));
            webRequest.Method = "POST";
            webRequest.ContentType = $"text/xml; charset={ExtraUtilities.DefaultExtraEncoding.WebName}";
            webRequest.UserAgent = $"QuanedexLohnabzug/{DSystem.Fileversion}";
            webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            webRequest.ContentLength = data.Length;

            using (ct.Register(webRequest.Abort))
            {
                try
                {
                    using (var requestStream = await webRequest.GetRequestStreamAsync().ConfigureAwait(false))
                    {
                        await requestStream.WriteAsync(data, 0, data.Length, ct).ConfigureAwait(false);
                    }

                    using (var response = await webRequest.GetResponseAsync().ConfigureAwait(false))
                    {
                        return ReadAll(response);
                    }
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    // Fehlerantworten (HTTP 4xx/5xx) enthalten meist eine eXTra-Fehlernachricht mit den Meldungen des Servers.
                    var body = ReadAll(ex.Response);
                    if (Extra14Utilities.TryDeserializeError(body, out _))
                    {
                        return body;
                    }

                    throw;
                }
            }
        }

        private static byte[] ReadAll(WebResponse response)
        {
            using (var stream = response.GetResponseStream())
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        private static Uri GetUri(string path)
        {
            var baseUrl = DConfiguration.OluempGkvKomServerUrl;
            var uri = new Uri(new Uri(baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/"), path);
            if (!DConfiguration.OluempUseHttpInsteadOfHttps || uri.Scheme != Uri.UriSchemeHttps)
            {
                return uri;
            }

            return new UriBuilder(uri) { Scheme = Uri.UriSchemeHttp, Port = uri.IsDefaultPort ? 80 : uri.Port }.Uri;
        }

        private sealed class EncodedData
        {
            public EncodedData(byte[] value, bool isEncrypted, int? inputLength = null)
            {
                Value = value;
                IsEncrypted = isEncrypted;
                InputLength = inputLength ?? value.Length;
            }

            public byte[] Value { get; }

            public bool IsEncrypted { get; }

            public int InputLength { get; }
        }
    }
}
