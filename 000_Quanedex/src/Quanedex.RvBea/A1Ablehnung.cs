using System.Xml.Linq;
using Quanedex.RvBea.A1.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Ablehnung eines A1-Antrags.
    /// </summary>
    internal sealed class A1Ablehnung : RvBeaElement, IA1Ablehnung
    {
        public A1Ablehnung(XElement element)
            : base(element)
        {
            Steuerungsdaten = new RvBeaDatenbaustein(Child(nameof(Steuerungsdaten)));
            Angaben_Arbeitgeber = new RvBeaDatenbaustein(Child(nameof(Angaben_Arbeitgeber)));
        }

        public IA1Steuerungsdaten Steuerungsdaten { get; }

        public IA1AngabenArbeitgeber Angaben_Arbeitgeber { get; }
    }
}
