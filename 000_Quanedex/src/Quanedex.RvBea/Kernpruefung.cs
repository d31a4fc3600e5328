using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Das Ergebnis der Kernprüfung für einen abgewiesenen Datensatz.
    /// </summary>
    internal sealed class Kernpruefung : RvBeaElement, IVerarbeitungsergebnisDatensatzabweisungKernpruefung
    {
        public Kernpruefung(XElement element)
            : base(element)
        {
            Fehlercode = Children(nameof(Fehlercode)).Select(x => (IFehlercode)new RvBeaDatenbaustein(x)).ToList();
        }

        public string Datensatz_ID => Text();

        public IReadOnlyList<IFehlercode> Fehlercode { get; }
    }
}
