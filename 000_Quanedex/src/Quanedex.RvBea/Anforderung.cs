using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Quanedex.RvBea.Bea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Eine Anforderung von Entgeltbescheinigungsdaten.
    /// </summary>
    internal sealed class Anforderung : RvBeaElement, IAnforderung
    {
        public Anforderung(XElement element)
            : base(element)
        {
            Steuerungsdaten = new RvBeaDatenbaustein(Child(nameof(Steuerungsdaten)));
            Ebdaten_Kalendermonat = Children(nameof(Ebdaten_Kalendermonat)).Select(x => (IEbAnforderung)new RvBeaDatenbaustein(x)).ToList();
        }

        public IAnforderungSteuerungsdaten Steuerungsdaten { get; }

        public IReadOnlyList<IEbAnforderung> Ebdaten_Kalendermonat { get; }
    }
}
