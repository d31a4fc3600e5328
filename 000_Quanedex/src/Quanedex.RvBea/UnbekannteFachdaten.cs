using System.Xml.Linq;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Fachdaten, die diese Version nicht auswertet.
    /// </summary>
    internal sealed class UnbekannteFachdaten : RvBeaElement, IRvBeaFachdaten
    {
        public UnbekannteFachdaten(XElement element)
            : base(element)
        {
        }
    }
}
