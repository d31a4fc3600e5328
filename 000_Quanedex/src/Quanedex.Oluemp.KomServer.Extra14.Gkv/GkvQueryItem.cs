using Quanedex.Entities;

namespace Quanedex.Oluemp.KomServer.Extra14.Gkv
{
    /// <summary>
    /// Was beim GKV-Kommunikationsserver abgefragt wird: die Rückmeldungen eines Verfahrens, wahlweise nur für einen Empfänger.
    /// </summary>
    public class GkvQueryItem
    {
        /// <param name="messageType">Das Verfahren der abzuholenden Rückmeldungen.</param>
        /// <param name="receiverId">Die Betriebsnummer des Empfängers oder null für alle Empfänger des Absenders.</param>
        public GkvQueryItem(EveMeldeDatenVerfahrensKuerzel messageType, string receiverId)
        {
            MessageType = messageType;
            ReceiverId = receiverId;
        }

        /// <summary>Ruft das Verfahren der abzuholenden Rückmeldungen ab.</summary>
        public EveMeldeDatenVerfahrensKuerzel MessageType { get; }

        /// <summary>Ruft die Betriebsnummer des Empfängers ab (null für alle).</summary>
        public string ReceiverId { get; }

        /// <summary>
        /// Ruft das Verfahren ab, wie es der Kommunikationsserver kennt (die Stammdaten der Unfallversicherung heißen dort UVS und UVU).
        /// </summary>
        public string Procedure
        {
            get
            {
                switch (MessageType)
                {
                    case EveMeldeDatenVerfahrensKuerzel.GkvKomServerUvsStammdaten:
                        return "UVS";
                    case EveMeldeDatenVerfahrensKuerzel.GkvKomServerUvuStammdaten:
                        return "UVU";
                    default:
                        return MessageType.ToString();
                }
            }
        }
    }
}
