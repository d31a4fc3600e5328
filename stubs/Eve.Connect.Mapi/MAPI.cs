// Stand-in for the Simple-MAPI mail host (the mail program that MAPI hands a message to): each message is written as
// a MIME mail file (.eml) with its attachments into the outbox folder $QUANEDEX_MAIL_OUTBOX (default
// /tmp/Quanedex.Mail), from where any mail program sends it; "popup" and "direct" both end there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Eve.Connect.Mapi
{
    public class MAPI
    {
        private readonly List<string> _recipients = new List<string>();
        private readonly List<KeyValuePair<string, string>> _attachments = new List<KeyValuePair<string, string>>();
        private string _lastError = string.Empty;

        private static string OutboxFolder =>
            Environment.GetEnvironmentVariable("QUANEDEX_MAIL_OUTBOX") ?? Path.Combine(Path.GetTempPath(), "Quanedex.Mail");

        public void AddRecipientTo(string address)
        {
            _recipients.Add(address);
        }

        /// <param name="name">The attachment's name in the mail.</param>
        /// <param name="fileName">The file holding its content.</param>
        public void AddAttachment(string name, string fileName)
        {
            _attachments.Add(new KeyValuePair<string, string>(name, fileName));
        }

        /// <summary>Returns 0 on success, else an error number (see <see cref="GetLastError"/>).</summary>
        public int SendMailPopup(string subject, string body)
        {
            return Send(subject, body);
        }

        public int SendMailDirect(string subject, string body)
        {
            return Send(subject, body);
        }

        public string GetLastError()
        {
            return _lastError;
        }

        private int Send(string subject, string body)
        {
            if (_recipients.Count == 0)
            {
                _lastError = "Kein Empfänger angegeben.";
                return 1;
            }

            try
            {
                var boundary = "=_" + Guid.NewGuid().ToString("N");
                var mail = new StringBuilder()
                    .Append("To: ").Append(string.Join(", ", _recipients)).Append("\r\n")
                    .Append("Subject: =?utf-8?B?").Append(Convert.ToBase64String(Encoding.UTF8.GetBytes(subject ?? string.Empty))).Append("?=\r\n")
                    .Append("MIME-Version: 1.0\r\n")
                    .Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n")
                    .Append("--").Append(boundary).Append("\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n")
                    .Append(body).Append("\r\n");
                foreach (var attachment in _attachments)
                {
                    mail.Append("--").Append(boundary).Append("\r\n")
                        .Append("Content-Type: application/octet-stream; name=\"").Append(attachment.Key).Append("\"\r\n")
                        .Append("Content-Disposition: attachment; filename=\"").Append(attachment.Key).Append("\"\r\n")
                        .Append("Content-Transfer-Encoding: base64\r\n\r\n")
                        .Append(Convert.ToBase64String(File.ReadAllBytes(attachment.Value), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
                }

                mail.Append("--").Append(boundary).Append("--\r\n");
                Directory.CreateDirectory(OutboxFolder);
                File.WriteAllText(Path.Combine(OutboxFolder, $"{DateTime.Now:yyyyMMdd-HHmmss}-{Guid.NewGuid():N}.eml"), mail.ToString());
                return 0;
            }
            catch (IOException ex)
            {
                _lastError = ex.Message;
                return 2;
            }
        }
    }
}
