using System;
using System.Collections.Generic;
using System.Linq;

namespace Quanedex.Entities
{
    /// <summary>
    /// Eine Meldedatei (DEÜV, AAG, ELSTER, ...) eines Mandanten mit ihren Kopfdaten; ihr Versand wird in der
    /// <see cref="DatenSendung"/> verfolgt.
    /// </summary>
    public class EveMeldeDaten
    {
        public virtual int Id { get; set; }

        /// <summary>Schlüssel der Meldedatei (derselbe Wert wie <see cref="Id"/>).</summary>
        public virtual int EveMeldeDatenId
        {
            get { return Id; }
            set { Id = value; }
        }

        /// <summary>Der Mandant, dem die Meldedatei gehört.</summary>
        public virtual Mandant Mandant { get; set; }

        /// <summary>Die Datensendung, mit der die Meldedatei versandt wird.</summary>
        public virtual EveDatenSendung DatenSendung { get; set; }

        /// <summary>Das Meldeverfahren.</summary>
        public virtual EveMeldeDatenVerfahrensKuerzel VerfahrensKuerzel { get; set; }

        /// <summary>Der Dateiname.</summary>
        public virtual string DateiName { get; set; }

        /// <summary>Die laufende Dateinummer (sechsstellig).</summary>
        public virtual string DateiNummer { get; set; }

        /// <summary>Der Inhalt der Meldedatei.</summary>
        public virtual byte[] Daten { get; set; }

        /// <summary>Anzahl der Meldungen in der Datei.</summary>
        public virtual int Anzahl { get; set; }

        /// <summary>Beschreibung der Meldedatei.</summary>
        public virtual string Beschreibung { get; set; }

        /// <summary>Erstellungszeitpunkt der Meldedatei.</summary>
        public virtual DateTime ErstellDatum { get; set; }

        /// <summary>Betriebsnummer des Absenders.</summary>
        public virtual string AbsenderBN { get; set; }

        /// <summary>Name des Absenders.</summary>
        public virtual string AbsenderName { get; set; }

        /// <summary>Betriebsnummer des Empfängers (der Annahmestelle).</summary>
        public virtual string EmpfaengerBN { get; set; }

        /// <summary>Name des Empfängers.</summary>
        public virtual string EmpfaengerName { get; set; }

        /// <summary>Name des Programms, das die Meldedatei erstellt hat.</summary>
        public virtual string ProduktName { get; set; }

        /// <summary>Version des Programms, das die Meldedatei erstellt hat.</summary>
        public virtual string ProduktVersion { get; set; }

        /// <summary>Ob die Meldedatei Testdaten enthält.</summary>
        public virtual bool TestMerker { get; set; }

        /// <summary>
        /// Die Transfertickets, die ELSTER für die Übertragungen der Meldedatei vergeben hat, das neueste zuerst.
        /// </summary>
        public virtual IEnumerable<string> TransferTickets
        {
            get
            {
                if (DatenSendung == null)
                {
                    return Enumerable.Empty<string>();
                }

                var tickets = (DatenSendung.UebertragungenElster ?? Enumerable.Empty<EveUebertragungElster>())
                    .OrderByDescending(x => x.Timestamp)
                    .Select(x => x.TransferTicket)
                    .ToList();
                if (!string.IsNullOrEmpty(DatenSendung.TransferTicket))
                {
                    tickets.Insert(0, DatenSendung.TransferTicket);
                }

                return tickets.Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
            }
        }
    }
}
