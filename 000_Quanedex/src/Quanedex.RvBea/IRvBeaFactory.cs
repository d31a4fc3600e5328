using System.IO;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Liest rvBEA-Dateien eines Verfahrens (siehe <see cref="Payload.GetFactory"/>).
    /// </summary>
    public interface IRvBeaFactory
    {
        /// <summary>
        /// Liest eine rvBEA-Datei aus dem XML-Datenstrom <paramref name="input"/>.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Die Datei gehört nicht zum Verfahren der Factory.</exception>
        IRvBea FromXml(Stream input);
    }
}
