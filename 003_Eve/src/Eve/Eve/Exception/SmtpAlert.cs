/*
 * Describes an SMTP alert with its own SmtpAlertLevel and SmtpAlertDescription enums: a level
 * paired with a description, a German message per description, and flags derived on each read. It
 * follows the same pattern as EMailAlert.
 */
using System;
using Eve.Exception.Enum;

namespace Eve.Exception
{
    public class SmtpAlert
    {
        private SmtpAlertLevel _level;
        private readonly SmtpAlertDescription _description;

        public SmtpAlertLevel Level
            => _level;

        public SmtpAlertDescription Description
            => _description;

        public string Message
            => GetAlertMessage(_description);

        public bool IsWarning
            => _level == SmtpAlertLevel.Warning;

        public bool IsFatal
            => _level == SmtpAlertLevel.Fatal;

        /// <summary>
        /// Can be true only for an alert built through the two-argument constructor with
        /// SmtpAlertLevel.Warning, because inference never yields Warning.
        /// </summary>
        public bool IsCloseNotify
            => IsWarning && _description == SmtpAlertDescription.CloseNotify;

        public SmtpAlert(SmtpAlertDescription description)
        {
            InferAlertLevel();
            _description = description;
        }

        public SmtpAlert(SmtpAlertLevel level, SmtpAlertDescription description)
        {
            _level = level;
            _description = description;
        }

        /// <summary>
        /// The switch has only a default branch, so every description yields Fatal.
        /// </summary>
        private void InferAlertLevel()
        {
            switch (_description)
            {
                default:
                    _level = SmtpAlertLevel.Fatal;
                    break;
            }
        }

        /// <summary>
        /// Five named descriptions get fixed texts, word for word the same as those of
        /// EMailAlert.GetAlertMessage. Any other value returns an empty string.
        /// </summary>
        public static string GetAlertMessage(SmtpAlertDescription description)
        {
            switch (description)
            {
                case SmtpAlertDescription.AttachmentError:
                    return "Anhang konnte nicht in EMail erzeugt werden.";
                case SmtpAlertDescription.CloseNotify:
                    return "Verbindung zum SMTP Server wurde beendet.";
                case SmtpAlertDescription.LicenseError:
                    return "Ungültige Lizenz für Versand mit SMTP.";
                case SmtpAlertDescription.SendEmailError:
                    return "EMail konnte nicht versendet werden.";
                case SmtpAlertDescription.UnexpectedMessage:
                    return "Unerwarteter Fehler beim Senden der EMail via SMTP.";
            }
            return "";
        }
    }
}
