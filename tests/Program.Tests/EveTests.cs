using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Eve.Crypt;
using Xunit;

namespace Program.Tests
{
    public class EveTests
    {
        /// <summary>
        /// A throwaway certificate with its private key, made by openssl as PKCS#12 that Mono reads.
        /// </summary>
        private static X509Certificate2 Certificate(string name)
        {
            var dir = Path.Combine(Path.GetTempPath(), "quanedex-cert-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                OpenSsl(dir, $"req -x509 -newkey rsa:2048 -nodes -keyout key.pem -out cert.pem -days 2 -subj /CN={name}");
                OpenSsl(dir, "pkcs12 -export -in cert.pem -inkey key.pem -out cert.p12 -passout pass:geheim -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
                return new X509Certificate2(Path.Combine(dir, "cert.p12"), "geheim", X509KeyStorageFlags.Exportable);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private static void OpenSsl(string dir, string args)
        {
            using (var process = Process.Start(new ProcessStartInfo("openssl", args) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardError = true }))
            {
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void A_payload_signed_and_encrypted_for_the_receiver_is_decrypted_and_verified_only_by_the_receiver()
        {
            var sender = Certificate("Absender");
            var receiver = Certificate("Annahmestelle");
            var payload = Encoding.UTF8.GetBytes("VOSZ Meldung für die Annahmestelle");

            var message = CryptSv.EncryptMessage(payload, receiver, sender);

            Assert.Equal(payload, CryptSv.DecryptMessage(message, new[] { receiver, sender }));
            Assert.ThrowsAny<Exception>(() => CryptSv.DecryptMessage(message, new[] { sender }));
        }
    }
}
