using System.Xml.Linq;
using Quanedex.RvBea.A1.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Antrag auf eine Ausnahmevereinbarung (A1).
    /// </summary>
    internal sealed class A1Ausnahmevereinbarung : RvBeaElement, IA1Ausnahmevereinbarung
    {
        public A1Ausnahmevereinbarung(XElement element)
            : base(element)
        {
            Steuerungsdaten = new RvBeaDatenbaustein(Child(nameof(Steuerungsdaten)));
        }

        public IA1Steuerungsdaten Steuerungsdaten { get; }
    }
}
