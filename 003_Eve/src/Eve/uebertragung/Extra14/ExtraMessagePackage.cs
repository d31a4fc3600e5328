using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;

using Eve.Exception;
using Eve.MeldeDaten;
using Quanedex.Entities;

using ExtraStandard;
using ExtraStandard.Extra14;

namespace Eve.Uebertragung.Extra14
{
    /// <summary>
    /// ExtraPaket
    /// </summary>
    public class ExtraMessagePackage
    {
        private readonly Lazy<EveFileInfo> _file;

        /// <summary>
        /// Fuellt eine neue Instanz von <see cref="ExtraMessagePackage"/> mit den Informationen einer Extra-Nachricht, die innerhalb
        /// einer <see cref="TransportResponseType"/> enthalten ist.
        /// </summary>
        /// <param name="response">
        /// Die Antwort-Nachricht.
        /// </param>
        /// <param name="package">
        /// Temporaer zu entschluesseldes Paket.
        /// </param>
        /// <param name="decryptionCertificates">
        /// Das zur Entschlüsselung notwendige Zertifikat-Paket.
        /// </param>
        public ExtraMessagePackage(TransportResponseType response, PackageResponseType package, IEnumerable<X509Certificate2> decryptionCertificates)
        {
            Response = response;
            Package = package;
            DecryptionCertificates = decryptionCertificates;

            _file = new Lazy<EveFileInfo>(() => GuardCreation(() => EveFileInfo.FromBytes(DecryptRecord(), TransferUtilities.GetDataContainerName(Package))));
        }

        /// <summary>
        /// Fuellt eine neue Instanz von <see cref="ExtraMessagePackage"/> direkt mit einem Datensatz.
        /// </summary>
        /// <param name="input">
        /// Zu entschlüsselnder und verifizierender Datenstrom. 
        /// </param>
        /// <param name="fileName">
        /// Zukünftiger externer Dateiname des direkten Datensatzes. Angabe ist erforderlich zur korrekten Verarbeitung weiter oben in der Hierarchie.
        /// </param>
        /// <param name="decryptionCertificates">
        /// Das zur Entschlüsselung notwendige Zertifikat-Paket.
        /// </param>
        public ExtraMessagePackage(Stream input, string fileName, IEnumerable<X509Certificate2> decryptionCertificates)
        {
            DecryptionCertificates = decryptionCertificates;

            var ms = new MemoryStream();
            input.CopyTo(ms);

            var data = ms.ToArray();

            _file = new Lazy<EveFileInfo>(() => GuardCreation(() => EveFileInfo.FromBytes(Decrypt(data), fileName)));
        }

        /// <summary>
        /// Fuellt eine neue Instanz von <see cref="ExtraMessagePackage"/> direkt mit einem Datensatz.        
        /// </summary>
        /// <param name="fileName">
        /// Zukünftiger interner Dateiname des direkten Datensatzes.
        /// </param>
        /// <param name="decryptionCertificates">
        /// Das zur Entschlüsselung notwendige Zertifikat-Paket.
        /// </param>
        public ExtraMessagePackage(string fileName, IEnumerable<X509Certificate2> decryptionCertificates)
        {
            DecryptionCertificates = decryptionCertificates;

            var data = System.IO.File.ReadAllBytes(fileName);
            _file = new Lazy<EveFileInfo>(() => GuardCreation(() => EveFileInfo.FromBytes(Decrypt(data), fileName)));
        }

        /// <summary>
        /// Fuellt eine neue Instanz von <see cref="ExtraMessagePackage"/> mit den Informationen einer Eve-Nachricht.
        /// </summary>
        /// <param name="mdd">
        /// Direkte Eve-Nachricht.
        /// </param>
        public ExtraMessagePackage(EveFileInfo mdd)
        {
            _file = new Lazy<EveFileInfo>(() => mdd);
        }

        private byte[] DecryptRecord()
        {
            if (Package == null)
            {
                throw new CryptException("Package-Parameter nicht gesetzt.");
            }

            if (Package.PackageBody.Items == null || !Package.PackageBody.Items.OfType<DataType1>().Any())
            {
                throw new TransferException("Daten im PackageBody-Element fehlen.");
            }

            var dataType = Package.PackageBody.Items.OfType<DataType1>().Single();

            if (dataType.Item == null || !(dataType.Item is Base64CharSequenceType))
            {
                throw new TransferException("Daten im PackageBody-Element fehlen.");
            }

            var data = dataType.Item as Base64CharSequenceType;

            return Decrypt(data.Value);
        }

        private byte[] Decrypt(byte[] data)
        {
            if (!IsEncrypted(data))
            {
                return data;
            }

            System.Exception lastException = null;
            byte[] decrypted = null;

            foreach (var certificate in DecryptionCertificates)
            {
                try
                {
                    var collection = new X509Certificate2Collection(certificate);
                    var cms = new EnvelopedCms();
                    cms.Decode(data);
                    cms.Decrypt(collection);

                    var content = cms.ContentInfo.Content;

                    var verifier = new SignedCms();
                    verifier.Decode(content);
                    verifier.CheckSignature(true);

                    decrypted = verifier.ContentInfo.Content;
                    break;
                }
                catch (System.Exception ex)
                {
                    lastException = ex;
                }
            }

            if (decrypted == null)
            {
                if (lastException == null)
                {
                    throw new CertException("Kein Zertifikat für die Entschlüsselung gefunden.");
                }
                else
                {
                    throw new CertException(lastException.Message, lastException, 0);
                }
            }

            return decrypted;
        }

        private bool IsEncrypted(byte[] data)
        {
            var txt = Encoding.Default.GetString(data, 0, System.Math.Min(20, data.Length));
            var headerIndex = txt.IndexOf("VOSZ");
            return headerIndex == -1 || headerIndex > 10;
        }

        private T GuardCreation<T>(Func<T> createFunc)
        {
            return createFunc();
        }

        /// <summary>
        /// Ruft die Entschlüsselungszertifikate ab.
        /// </summary>
        public IEnumerable<X509Certificate2> DecryptionCertificates { get; private set; }

        /// <summary>
        /// Ruft die Antwort-Nachricht ab.
        /// </summary>
        public TransportResponseType Response { get; private set; }

        /// <summary>
        /// Ruft das in <see cref="Response"/> enthaltene Paket ab.
        /// </summary>
        public PackageResponseType Package { get; private set; }

        /// <summary>
        /// Ruft die enthaltene Eve-Datei ab.
        /// </summary>
        public EveFileInfo File
        {
            get { return _file.Value; }
        }

        /// <summary>
        /// Ermittelt das Eve-Meldeverfahren
        /// </summary>
        /// <returns>
        /// Das Eve-Meldeverfahren.
        /// </returns>
        public EveMeldeDatenVerfahrensKuerzel GetVerfahren()
        {
            if (_file.IsValueCreated)
            {
                return _file.Value.Verfahren;
            }

            var verfahren = MessageFileName.Parse(TransferUtilities.GetDataContainerName(Package)).MethodEnum;
            return verfahren.IsRvBea() ? File.Verfahren : verfahren;
        }

        /// <summary>
        /// Ermittelt die ExtraMessageId des Pakets.
        /// </summary>
        /// <returns>
        /// Die ExtraMessageId.
        /// </returns>
        public ExtraMessageId GetMessageId()
        {
            MessageInfo messageInfo = File as MessageInfo;

            return messageInfo != null
                       ? new ExtraMessageId(messageInfo)
                       : new ExtraMessageId(File.GetMessageId(), File.IstTest, File.Verfahren, Response?.TransportHeader?.Sender?.SenderID?.Value, Response?.TransportHeader?.Receiver?.ReceiverID?.Value);
        }

        /// <summary>
        /// Ruft die enthaltenen Transport-Flags ab.
        /// </summary>
        public IEnumerable<ExtraFlag> GetFlags()
        {
            var flags = new List<ExtraFlag>();

            if (Package != null)
            {
                flags.AddRange(Package.PackageHeader.GetFlags().Select(x => x.AsExtraFlag()));
            }

            return flags;
        }
    }
}
