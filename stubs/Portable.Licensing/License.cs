// Stand-in for Portable.Licensing's License: loads a licence XML file, reads its fields and verifies its ECDSA signature.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Portable.Licensing
{
    public sealed class License
    {
        private readonly XElement _root;

        private License(XElement root)
        {
            if (root.Name.LocalName != "License")
                throw new InvalidDataException($"Not a licence: the root element is <{root.Name.LocalName}>, expected <License>.");
            _root = root;
            Id = ParseOr(Text("Id"), Guid.Empty, s => Guid.Parse(s), "Id");
            Type = ParseOr(Text("Type"), LicenseType.Trial, s => (LicenseType)Enum.Parse(typeof(LicenseType), s, true), "Type");
            Quantity = ParseOr(Text("Quantity"), 0, s => int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture), "Quantity");
            Expiration = ParseOr(Text("Expiration"), DateTime.MaxValue, ParseDate, "Expiration");
            ProductFeatures = new LicenseAttributes(Child("ProductFeatures"), "Feature");
            AdditionalAttributes = new LicenseAttributes(Child("LicenseAttributes"), "Attribute");
        }

        public Guid Id { get; }
        public LicenseType Type { get; }
        public int Quantity { get; }
        public DateTime Expiration { get; }
        public LicenseAttributes ProductFeatures { get; }
        public LicenseAttributes AdditionalAttributes { get; }
        public string Signature => Text("Signature");

        public static License Load(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            return Parse(() => XDocument.Load(stream));
        }

        public static License Load(string xml)
        {
            if (xml == null) throw new ArgumentNullException(nameof(xml));
            return Parse(() => XDocument.Parse(xml));
        }

        private static License Parse(Func<XDocument> load)
        {
            XDocument doc;
            try { doc = load(); }
            catch (XmlException e) { throw new InvalidDataException("The licence is not valid XML: " + e.Message, e); }
            return new License(doc.Root);
        }

        /// <summary>True only if the Signature is a valid SHA256withECDSA signature of the licence (without Signature) under the given base64 DER EC public key.</summary>
        public bool VerifySignature(string publicKey)
        {
            try
            {
                var signature = Signature;
                if (string.IsNullOrWhiteSpace(signature) || string.IsNullOrWhiteSpace(publicKey)) return false;
                if (!(PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey.Trim())) is ECPublicKeyParameters key)) return false;
                var data = Encoding.UTF8.GetBytes(SignedContent());
                var verifier = SignerUtilities.GetSigner("SHA256withECDSA");
                verifier.Init(false, key);
                verifier.BlockUpdate(data, 0, data.Length);
                return verifier.VerifySignature(Convert.FromBase64String(signature.Trim()));
            }
            catch (Exception)
            {
                return false; // BouncyCastle throws many kinds (ASN.1, format, null reference for unknown curves) on garbled input
            }
        }

        private string SignedContent()
        {
            var copy = new XElement(_root);
            copy.Elements("Signature").Remove();
            return copy.ToString(SaveOptions.DisableFormatting);
        }

        public void Save(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false };
            using (var writer = XmlWriter.Create(stream, settings))
                new XDocument(new XElement(_root)).Save(writer);
        }

        public override string ToString() => _root.ToString();

        private XElement Child(string name) => _root.Element(name);

        private string Text(string name) => Child(name)?.Value;

        private static DateTime ParseDate(string s)
        {
            if (DateTime.TryParseExact(s, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var rfc))
                return rfc;
            return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        private static T ParseOr<T>(string text, T absent, Func<string, T> parse, string field)
        {
            if (string.IsNullOrWhiteSpace(text)) return absent;
            try { return parse(text.Trim()); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                throw new InvalidDataException($"The licence field <{field}> has an invalid value '{text}'.", e);
            }
        }
    }
}
