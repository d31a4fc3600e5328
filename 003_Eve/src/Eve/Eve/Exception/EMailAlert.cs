/*
 * Describes an e-mail sending alert as a level paired with a description, with a German message
 * text for the description. The level is either passed in or inferred. Every branch of
 * InferAlertLevel, the default included, sets Fatal, so an alert built from a description alone is
 * always fatal. IsCloseNotify therefore holds only for an alert built with the Warning level and
 * CloseNotify.
 */
using System;
using Eve.Exception.Enum;

namespace Eve.Exception
{
    public class EMailAlert
    {
        /// <summary>
        /// Assigned either by the two-argument constructor or by InferAlertLevel; nothing else in
        /// the class writes it.
        /// </summary>
        private Eve.Exception.Enum.AlertLevel _level;
        private readonly EMailAlertDescription _description;

        public AlertLevel Level
            => _level;

        public EMailAlertDescription Description
            => _description;

        /// <summary>
        /// Recomputed from the description on every read rather than stored.
        /// </summary>
        public string Message
            => GetAlertMessage(_description);

        public bool IsWarning
            => _level == AlertLevel.Warning;

        public bool IsFatal
            => _level == AlertLevel.Fatal;

        public bool IsCloseNotify
            => IsWarning && _description == EMailAlertDescription.CloseNotify;

        public EMailAlert(EMailAlertDescription description)
        {
            InferAlertLevel();
            _description = description;
        }

        public EMailAlert(AlertLevel level, EMailAlertDescription description)
        {
            _level = level;
            _description = description;
        }

        /// <summary>
        /// All five named descriptions and the default branch set the same level, so the outcome
        /// does not depend on which description is present.
        /// </summary>
        private void InferAlertLevel()
        {
            switch (_description)
            {
                case EMailAlertDescription.CloseNotify:
                    _level = AlertLevel.Fatal;
                    break;
                case EMailAlertDescription.UnexpectedMessage:
                    _level = AlertLevel.Fatal;
                    break;
                case EMailAlertDescription.LicenseError:
                    _level = AlertLevel.Fatal;
                    break;
                case EMailAlertDescription.AttachmentError:
                    _level = AlertLevel.Fatal;
                    break;
                case EMailAlertDescription.SendEmailError:
                    _level = AlertLevel.Fatal;
                    break;
                default:
                    _level = AlertLevel.Fatal;
                    break;
            }
        }

        /// <summary>
        /// Maps AttachmentError, CloseNotify, LicenseError, SendEmailError and UnexpectedMessage to
        /// fixed texts. Any other value falls through the switch and gets an empty string.
        /// </summary>
        public static string GetAlertMessage(EMailAlertDescription description)
        {
            switch (description)
            {
                case EMailAlertDescription.AttachmentError:
                    return "Anhang konnte nicht in EMail erzeugt werden.";
                case EMailAlertDescription.CloseNotify:
                    return "Verbindung zum SMTP Server wurde beendet.";
                case EMailAlertDescription.LicenseError:
                    return "Ungültige Lizenz für Versand mit SMTP.";
                case EMailAlertDescription.SendEmailError:
                    return "EMail konnte nicht versendet werden.";
                case EMailAlertDescription.UnexpectedMessage:
                    return "Unerwarteter Fehler beim Senden der EMail via SMTP.";
            }
            return "";
        }
    }
}
