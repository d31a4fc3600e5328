using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Datensätze der gelieferten Datei wurden bei der Kernprüfung abgewiesen.
    /// </summary>
    internal sealed class Datensatzabweisung : RvBeaElement, IVerarbeitungsergebnisDatensatzabweisung
    {
        public Datensatzabweisung(XElement element)
            : base(element)
        {
            Kernpruefung = Children(nameof(Kernpruefung)).Select(x => (IVerarbeitungsergebnisDatensatzabweisungKernpruefung)new Kernpruefung(x)).ToList();
        }

        public string Dateifolgenummer_Original => Text();

        public IReadOnlyList<IVerarbeitungsergebnisDatensatzabweisungKernpruefung> Kernpruefung { get; }
    }
}
