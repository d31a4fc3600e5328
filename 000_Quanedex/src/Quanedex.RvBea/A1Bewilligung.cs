using System.Xml.Linq;
using Quanedex.RvBea.A1.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Bewilligung einer A1-Bescheinigung.
    /// </summary>
    internal sealed class A1Bewilligung : RvBeaElement, IA1Bewilligung
    {
        public A1Bewilligung(XElement element)
            : base(element)
        {
            Steuerungsdaten = new RvBeaDatenbaustein(Child(nameof(Steuerungsdaten)));
            Angaben_Arbeitgeber = new RvBeaDatenbaustein(Child(nameof(Angaben_Arbeitgeber)));
        }

        public IA1Steuerungsdaten Steuerungsdaten { get; }

        public IA1AngabenArbeitgeber Angaben_Arbeitgeber { get; }
    }
}
