using System.Xml.Linq;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Die gelieferte Datei konnte nicht gelesen werden.
    /// </summary>
    internal sealed class ParserFehler : RvBeaElement, IVerarbeitungsergebnisParserFehler
    {
        public ParserFehler(XElement element)
            : base(element)
        {
        }

        public string Fehlertext_Parser => Text();
    }
}
