using System.Xml.Linq;
using Quanedex.RvBea.A1.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Antrag auf eine A1-Bescheinigung bei Entsendung.
    /// </summary>
    internal sealed class A1AntragEntsendung : RvBeaElement, IA1AntragEntsendung
    {
        public A1AntragEntsendung(XElement element)
            : base(element)
        {
            Steuerungsdaten = new RvBeaDatenbaustein(Child(nameof(Steuerungsdaten)));
        }

        public IA1Steuerungsdaten Steuerungsdaten { get; }
    }
}
