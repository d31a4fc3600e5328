/*
 * Turns an imported message into a protocol row. The last Vorlaufsatz supplies the file number and
 * company numbers, and the entry is flagged as an error if TransferUtilities returns any records
 * with errors for the message.
 */
using System;
using System.IO;
using System.Linq;
using Quanedex.Entities;
using Eve.Uebertragung;

namespace Eve.MeldeDaten
{
    public static class MessageInfoExtensions
    {
        public static EveMessageProtocol CreateProtocolEntry(this MessageInfo messageInfo, string source)
        {
            // Last() throws InvalidOperationException when Vorlaufsaetze is empty, so at least one
            // Vorlaufsatz is required.
            var lastVosz = messageInfo.Vorlaufsaetze.Last();
            var hasErrors = TransferUtilities.GetDbfeRecordsWithErrors(messageInfo).Any();

            // Dateinummer is zero-padded to six digits here, so 42 becomes "000042".
            var entry = new EveMessageProtocol
            {
                Source = source,
                FileName = Path.GetFileName(messageInfo.Dateiname.Name),
                FileNumber = lastVosz.Dateinummer.ToString("D6"),
                Action = "Import",
                Method = messageInfo.Verfahren,
                IsError = hasErrors,
                StatusText = hasErrors ? "Fehler" : "OK",
                Timestamp = DateTime.Now
            };

            // With several Vorlaufsaetze, the last one's sender becomes the destination and its
            // recipient becomes the company number. Only this branch sets DestinationName.
            if (messageInfo.Vorlaufsaetze.Count > 1)
            {
                entry.DestinationId = lastVosz.BetriebsnummerAbsender;
                entry.DestinationName = lastVosz.NameAbsender;
                entry.StandardCompanyNumber = lastVosz.BetriebsnummerEmpfaenger;
            }
            else
            {
                entry.DestinationId = lastVosz.BetriebsnummerEmpfaenger;
                entry.StandardCompanyNumber = lastVosz.BetriebsnummerAbsender;
            }

            return entry;
        }
    }
}
