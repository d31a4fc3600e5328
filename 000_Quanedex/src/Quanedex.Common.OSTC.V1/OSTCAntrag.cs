using System.Xml.Serialization;

namespace Quanedex.Common.OSTC.V1
{
    /// <summary>
    /// Ein Zertifizierungsantrag an das Trustcenter der ITSG, wie er mit dem PKCS#10-Request versandt und ausgedruckt
    /// wird.
    /// </summary>
    [XmlRoot("OSTCAntrag")]
    public class OSTCAntrag
    {
        public OSTCAntragTrustcenter Trustcenter { get; set; }

        public OSTCAntragAntragsteller Antragsteller { get; set; }

        public OSTCAntragAntragsinfo Antragsinfo { get; set; }

        public OSTCAntragRechnungsadresse Rechnungsadresse { get; set; }
    }
}
