using System.Collections.Generic;
using System.Linq;
using System.Net;
using Quanedex.Entities;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Stellt einen <see cref="ITransferMethodHandler"/> als <see cref="IUebertragung"/> bereit.
    /// </summary>
    public class UebertragungCompatibility : IUebertragung
    {
        private readonly IReadOnlyCollection<EveDatenSendung> _transmissions;

        public UebertragungCompatibility(ITransferMethodHandler handler, IEnumerable<EveDatenSendung> transmissions)
        {
            Handler = handler;
            _transmissions = transmissions.ToList();
        }

        /// <summary>
        /// Der Handler, der die Übertragung ausführt.
        /// </summary>
        public ITransferMethodHandler Handler { get; }

        /// <summary>
        /// Versendet die Datensendungen über den <see cref="Handler"/>.
        /// </summary>
        public UebertragungReturnInfo Send()
        {
            if (_transmissions.Count == 0)
            {
                return new UebertragungReturnInfo(UebertragungReturnCode.None);
            }

            try
            {
                Handler.Send(_transmissions);
            }
            catch (ExtraProtocolException ex)
            {
                return new UebertragungReturnInfo(UebertragungReturnCode.UebertragungsFehler, ex.Message,
                    "Der Kommunikationsserver hat die Daten nicht angenommen.");
            }
            catch (TransferException ex)
            {
                return new UebertragungReturnInfo(UebertragungReturnCode.UebertragungsFehler, ex.Message);
            }
            catch (WebException ex)
            {
                return new UebertragungReturnInfo(UebertragungReturnCode.ZssNichtErreichbar, ex.Message,
                    "Der Kommunikationsserver ist nicht erreichbar. Bitte prüfen Sie die Internetverbindung.");
            }

            if (EveMain.Instance.IsAborted)
            {
                return new UebertragungReturnInfo(UebertragungReturnCode.Aborted);
            }

            return new UebertragungReturnInfo(UebertragungReturnCode.Ok,
                $"{_transmissions.Count} Datei(en) wurden erfolgreich versendet.",
                "Die Verarbeitungsergebnisse werden vom Kommunikationsserver bereitgestellt.");
        }
    }
}
