using Quanedex.Entities;
using Eve.MeldeDaten;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Eine zu versendende Datensendung mit ihrer Datei.
    /// </summary>
    public class TransmissionInfo
    {
        public TransmissionInfo(EveDatenSendung transmission, EveFileInfo file, string receiverName = null)
        {
            Transmission = transmission;
            File = file;
            ReceiverName = receiverName;
            Mandant = transmission.MeldeDaten.Mandant;
        }

        public EveDatenSendung Transmission { get; private set; }

        public EveFileInfo File { get; private set; }

        public string ReceiverName { get; private set; }

        public Mandant Mandant { get; private set; }
    }
}
