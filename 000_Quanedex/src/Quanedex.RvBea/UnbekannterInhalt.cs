using System.Xml.Linq;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Ein Verarbeitungsergebnis, dessen Inhalt diese Version nicht kennt.
    /// </summary>
    internal sealed class UnbekannterInhalt : RvBeaElement, IVerarbeitungsergebnisInhalt
    {
        public UnbekannterInhalt(XElement element)
            : base(element)
        {
        }
    }
}
