using System.Xml.Linq;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Die gelieferte Datei wurde an die zuständige Stelle weitergeleitet.
    /// </summary>
    internal sealed class Weiterleitungsbestaetigung : RvBeaElement, IVerarbeitungsergebnisWeiterleitungsbestaetigung
    {
        public Weiterleitungsbestaetigung(XElement element)
            : base(element)
        {
        }

        public string Dateifolgenummer_Original => Text();
    }
}
