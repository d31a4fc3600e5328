/*
 * Describes a proxy connection alert as a level paired with a description, with a German message
 * text for the description. A caller either passes the level or lets InferAlertLevel choose it.
 * Message and the three flags are recomputed on each read from the two stored values, which do not
 * change after construction.
 */
using System;
using Eve.Exception.Enum;

namespace Eve.Exception
{
    public class ProxyAlert
    {
        /// <summary>
        /// Assigned either by the two-argument constructor or by InferAlertLevel; nothing else in
        /// the class writes it.
        /// </summary>
        private AlertLevel _level;
        private readonly ProxyAlertDescription _description;

        public AlertLevel Level
            => _level;

        public ProxyAlertDescription Description
            => _description;

        /// <summary>
        /// Not stored; every read maps the description again through GetAlertMessage.
        /// </summary>
        public string Message
            => GetAlertMessage(_description);

        public bool IsWarning
            => _level == AlertLevel.Warning;

        public bool IsFatal
            => _level == AlertLevel.Fatal;

        /// <summary>
        /// True only when the level is Warning and the description is CloseNotify. Since the
        /// single-argument constructor always yields Fatal, only the two-argument constructor can
        /// make this true.
        /// </summary>
        public bool IsCloseNotify
            => IsWarning && _description == ProxyAlertDescription.CloseNotify;

        public ProxyAlert(ProxyAlertDescription description)
        {
            InferAlertLevel();
            _description = description;
        }

        public ProxyAlert(AlertLevel level, ProxyAlertDescription description)
        {
            _level = level;
            _description = description;
        }

        /// <summary>
        /// All nine listed descriptions and the default branch set Fatal, so the result is Fatal
        /// for any value of _description, named or not.
        /// </summary>
        private void InferAlertLevel()
        {
            switch (_description)
            {
                case ProxyAlertDescription.CloseNotify:
                    _level = AlertLevel.Fatal;
                    break;
                case ProxyAlertDescription.SocksError:
                    _level = AlertLevel.Fatal;
                    break;
                case ProxyAlertDescription.FailureSocksServer:
                    _level = AlertLevel.Fatal;
                    break;
                case ProxyAlertDescription.ConnectionNotAllowed:
                    _level = AlertLevel.Fatal;
                    break;
                case ProxyAlertDescription.ConnectionRefused:
                    _level = AlertLevel.Fatal;
                    break;
                case ProxyAlertDescription.NetworkUnreachable:
                    _level = AlertLevel.Fatal;
                    break;
                case ProxyAlertDescription.HostUnreachable:
                    _level = AlertLevel.Fatal;
                    break;
                case ProxyAlertDescription.TtlExpired:
                    _level = AlertLevel.Fatal;
                    break;
                case ProxyAlertDescription.AddressTypeNotSupported:
                    _level = AlertLevel.Fatal;
                    break;
                default:
                    _level = AlertLevel.Fatal;
                    break;
            }
        }

        /// <summary>
        /// Maps each of the nine named descriptions to its own fixed text. Any value outside those
        /// nine falls through the switch and returns an empty string.
        /// </summary>
        public static string GetAlertMessage(ProxyAlertDescription description)
        {
            switch (description)
            {
                case ProxyAlertDescription.CloseNotify:
                    return "Verbindung zum Server wurde beendet.";
                case ProxyAlertDescription.SocksError:
                    return "SOCKS Protokoll wird nicht unterstützt.";
                case ProxyAlertDescription.FailureSocksServer:
                    return "Fehler bei Verbindung über SOCKS Server.";
                case ProxyAlertDescription.ConnectionNotAllowed:
                    return "Verbindung wurde abgelehnt.";
                case ProxyAlertDescription.NetworkUnreachable:
                    return "Netzwerk wurde nicht gefunden.";
                case ProxyAlertDescription.HostUnreachable:
                    return "Zielrechner wurde nicht gefunden.";
                case ProxyAlertDescription.ConnectionRefused:
                    return "Verbindung wurde vom Server abgelehnt.";
                case ProxyAlertDescription.TtlExpired:
                    return "TTL Wert abgelaufen.";
                case ProxyAlertDescription.AddressTypeNotSupported:
                    return "Adressierung wird nicht unterstützt.";
            }
            return "";
        }
    }
}
