using System;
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
        /// Versendet die Datensendungen über den <see cref="Handler"/>; für bereits gesendete ruft er die
        /// Verarbeitungsergebnisse ab, speichert und quittiert sie.
        /// </summary>
        public UebertragungReturnInfo Send()
        {
            if (_transmissions.All(x => x.VersandStatus == EveVersandStatus.Gesendet))
            {
                var eintraege = _transmissions.Select(x => x.ProtocolEntry).ToList();
                return Ausfuehren(_transmissions.Count, () =>
                    {
                        Handler.AcknowledgeProcessingResult(Handler.QueryProcessingResult(_transmissions));
                        // Rückmeldungen ohne Ergänzung (A1, rvBEA) geben der Sendung einen neuen Protokolleintrag, den die Quittung nicht findet.
                        foreach (var eintrag in _transmissions.Select(x => x.ProtocolEntry).Except(eintraege))
                        {
                            eintrag.IsAcknowledged = true;
                            eintrag.AcknowledgeTimestamp = DateTime.Now;
                        }
                    },
                    "Der Kommunikationsserver hat die Abfrage nicht angenommen.",
                    "Die Verarbeitungsergebnisse wurden abgerufen und quittiert.");
            }

            return Ausfuehren(_transmissions.Count, () => Handler.Send(_transmissions),
                "Der Kommunikationsserver hat die Daten nicht angenommen.",
                $"{_transmissions.Count} Datei(en) wurden erfolgreich versendet.",
                "Die Verarbeitungsergebnisse werden vom Kommunikationsserver bereitgestellt.");
        }

        /// <summary>
        /// Führt einen Schritt eines Handlers für <paramref name="anzahl"/> Einträge aus und meldet sein Ergebnis.
        /// </summary>
        internal static UebertragungReturnInfo Ausfuehren(int anzahl, Action schritt, string nichtAngenommen, string erfolg, string erfolgHinweis = null)
        {
            if (anzahl == 0)
            {
                return new UebertragungReturnInfo(UebertragungReturnCode.None);
            }

            try
            {
                schritt();
            }
            catch (ExtraProtocolException ex)
            {
                return new UebertragungReturnInfo(UebertragungReturnCode.UebertragungsFehler, ex.Message, nichtAngenommen);
            }
            catch (System.Exception ex) when (ex is TransferException || ex is System.ComponentModel.Win32Exception)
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

            return new UebertragungReturnInfo(UebertragungReturnCode.Ok, erfolg, erfolgHinweis);
        }
    }
}
