using System.Xml.Linq;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Die gelieferte Datei wurde wegen eines Fehlers abgewiesen.
    /// </summary>
    internal sealed class Dateifehler : RvBeaElement, IVerarbeitungsergebnisDateifehler
    {
        public Dateifehler(XElement element)
            : base(element)
        {
        }

        public string Dateifolgenummer_Original => Text();

        public string Fehlernummer => Text();

        public string Fehlertext => Text();
    }
}
