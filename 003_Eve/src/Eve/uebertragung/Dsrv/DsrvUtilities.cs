/*
 * Fills an eXTra transport request for DSRV transfers. SetTransferDataElement puts an XML object
 * into the body, while SetTransferDataMessage puts bytes there and rebuilds the plug-in list from
 * the sender contact, a transform description and the data source.
 */
using System.Collections.Generic;
using System.Linq;

using Quanedex.Entities;

using ExtraStandard;
using ExtraStandard.Extra14;

namespace Eve.Uebertragung.Dsrv
{
    internal static class DsrvUtilities
    {
        private static List<object> CreateDefaultTransportPlugins(
            AbsenderOnlineversand absender,
            DsrvTransferMethodHandler handler)
        {
            var transportPlugins = new List<object>();

            // Declares one sender contact with one email endpoint, taken from absender.Email.
            transportPlugins.Add(new ContactsType() {version = ContactsTypeVersion.Item1, versionSpecified = true, SenderContact = new[] { new ContactType() {Endpoint = new[] { new EndpointType() { type = EndpointTypeType.Email, Value = absender.Email } } } } });

            return transportPlugins;
        }

        /// <summary>
        /// Replaces the body items with one element wrapping content and leaves the plug-ins
        /// unchanged.
        /// </summary>
        public static void SetTransferDataElement(AbsenderOnlineversand absender, DsrvTransferMethodHandler handler, TransportRequestType transport, object content)
        {
            var body = transport.TransportBody;
            body.Items = new object[]
            {
                new DataType1() { Item = new ElementSequenceType() { Any = new[] {content} } }
            };
        }

        /// <summary>
        /// A null encryptedContent marks the message as unencrypted.
        /// </summary>
        public static void SetTransferDataMessage(
            AbsenderOnlineversand absender,
            DsrvTransferMethodHandler handler,
            TransportRequestType transport,
            byte[] content,
            byte[] encryptedContent,
            DataSourceType dataSource)
        {
            // Encrypted bytes, when given, are sent instead of the plain ones.
            transport.TransportBody.Items = new object[]
            {
                new DataType1() { Item = new Base64CharSequenceType() { Value = encryptedContent ?? content } }
            };

            var plugins = new List<object>();
            plugins.AddRange(CreateDefaultTransportPlugins(absender, handler));

            // Step 1 records the plain size with no compression and step 2 the PKCS7 ciphertext
            // size, so 1000 plain bytes encrypted to 1200 give "1000" and "1200".
            plugins.Add(
                new DataTransformsType()
                    {
                        Compression = new[] { new CompressionType() { order = "1", Algorithm = new CompressionAlgorithmType() { id = ExtraCompression.None }, InputData = new DataType() { bytes = content.Length.ToString() } } },
                        Encryption = encryptedContent == null ? null : new[] { new EncryptionType() { order = "2", Algorithm = new EncryptionAlgorithmType() { id = ExtraEncryption.Pkcs7 }, OutputData = new DataType() { bytes = encryptedContent.Length.ToString() } } }
                    });

            plugins.Add(dataSource);
            // Overwrites any earlier plug-ins, keeping the order contact, transforms, data source.
            transport.TransportPlugIns.Any = plugins.ToArray();
        }
    }
}
