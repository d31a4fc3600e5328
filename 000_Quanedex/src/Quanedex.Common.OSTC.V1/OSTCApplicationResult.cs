namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Die Antwort des Trustcenters auf einen Zertifizierungsantrag: 10 (Erstantrag) oder 11 (Folgeantrag) mit der
    /// Antragsnummer, sonst ein Fehler (90 bis 99) mit seinem Text.
    /// </summary>
    public class OSTCApplicationResult
    {
        public int ReturnCode { get; set; }

        public string OrderId { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Wirft <see cref="OSTCApplicationRequestException"/>, wenn das Trustcenter den Antrag abgelehnt hat.
        /// </summary>
        public void Validate()
        {
            if (ReturnCode != 10 && ReturnCode != 11)
            {
                throw new OSTCApplicationRequestException($"{Message} (Fehler {ReturnCode})");
            }
        }
    }
}
