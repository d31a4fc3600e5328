// Stand-in for the receiving offices (Annahmestellen) and the ITSG trust centre's list of their certificates: each office
// has its own key pair made at start-up; the list (annahme-sha256.key) is served below /trustcenter-data.itsg.de/, and the
// offices decrypt what is sent to them (PKCS#7, signed by the sender) and sign and encrypt their answers for the sender.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;

namespace StandInServer
{
    public sealed class Annahmestellen : Service
    {
        /// <summary>DSRV, GKV communication server and DASBV: the offices that take the transfers themselves.</summary>
        public static readonly string[] Server = { "66667777", "19878051", "17625773" };

        private static readonly Dictionary<string, X509Certificate2> Schluessel = new Dictionary<string, X509Certificate2>();

        public override string Prefix => "/trustcenter-data.itsg.de/";

        /// <summary>Makes the key pair of a receiving office with this Betriebsnummer.</summary>
        public static void Hinzufuegen(string betriebsnummer)
        {
            var zertifikat = Zertifikate.Erzeugen($"C=DE, O=Annahmestelle, OU={betriebsnummer}, CN=Annahmestelle {betriebsnummer}");
            lock (Schluessel) Schluessel[betriebsnummer] = zertifikat;
        }

        /// <summary>
        /// Decrypts data sent to one of the offices and checks the sender's signature; returns the content, the office it was
        /// encrypted for and the signer's certificate.
        /// </summary>
        public static byte[] Entschluesseln(byte[] daten, out string betriebsnummer, out X509Certificate2 absender)
        {
            var envelope = new CmsEnvelopedData(daten);
            foreach (RecipientInformation recipient in envelope.GetRecipientInfos().GetRecipients())
            {
                var office = Alle().FirstOrDefault(x => recipient.RecipientID.Match(DotNetUtilities.FromX509Certificate(x.Value)));
                if (office.Value == null)
                    continue;

                var signed = new SignedCms();
                signed.Decode(recipient.GetContent(DotNetUtilities.GetKeyPair(office.Value.PrivateKey).Private));
                signed.CheckSignature(true);
                betriebsnummer = office.Key;
                absender = signed.Certificates.Cast<X509Certificate2>().First();
                return signed.ContentInfo.Content;
            }

            throw new ArgumentException("Die Daten sind für keine bekannte Annahmestelle verschlüsselt.");
        }

        /// <summary>Signs the data as the office and encrypts it for the receiver's certificate.</summary>
        public static byte[] Verschluesseln(byte[] daten, string betriebsnummer, X509Certificate2 empfaenger)
        {
            X509Certificate2 office;
            lock (Schluessel) office = Schluessel[betriebsnummer];
            var signed = new SignedCms(new ContentInfo(daten), false);
            signed.ComputeSignature(new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, office) { IncludeOption = X509IncludeOption.EndCertOnly }, true);
            var generator = new CmsEnvelopedDataGenerator();
            generator.AddKeyTransRecipient(DotNetUtilities.FromX509Certificate(empfaenger));
            return generator.Generate(new CmsProcessableByteArray(signed.Encode()), CmsEnvelopedGenerator.Aes256Cbc).GetEncoded();
        }

        private static List<KeyValuePair<string, X509Certificate2>> Alle()
        {
            lock (Schluessel) return Schluessel.ToList();
        }

        protected override void Respond(HttpListenerRequest request, HttpListenerResponse response, string subPath, string body)
        {
            if (request.HttpMethod != "GET" || subPath != "dale/annahme-sha256.key")
            {
                WriteJson(response, 404, new { error = $"Unbekannte Liste {subPath}." });
                return;
            }

            var liste = new StringBuilder();
            foreach (var office in Alle())
            {
                liste.Append("-----BEGIN CERTIFICATE-----\n")
                    .Append(Convert.ToBase64String(office.Value.RawData, Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", "\n"))
                    .Append("\n-----END CERTIFICATE-----\n\n");
            }

            var bytes = Encoding.ASCII.GetBytes(liste.ToString());
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
