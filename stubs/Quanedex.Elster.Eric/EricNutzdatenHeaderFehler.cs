// Stand-in for Quanedex.Elster.Eric (EricNutzdatenHeaderFehler): the return codes of the answer's NutzdatenHeader.
using System.Collections.Generic;

namespace Quanedex.Elster.Eric
{
    /// <summary>
    /// Rückgaben der NutzdatenHeader einer Serverantwort.
    /// </summary>
    public class EricNutzdatenHeaderFehler
    {
        public EricNutzdatenHeaderFehler(IReadOnlyList<EricRueckgabe> fehler)
        {
            Fehler = fehler;
        }

        /// <summary>
        /// Die Rückgaben, je NutzdatenHeader eine.
        /// </summary>
        public IReadOnlyList<EricRueckgabe> Fehler { get; }
    }
}
