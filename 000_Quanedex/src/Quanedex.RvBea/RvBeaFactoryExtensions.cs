using System.IO;
using Quanedex.RvBea.Abstractions;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Erweiterungen für <see cref="IRvBeaFactory"/>.
    /// </summary>
    public static class RvBeaFactoryExtensions
    {
        /// <summary>
        /// Liest eine rvBEA-Datei aus den XML-Daten <paramref name="data"/>.
        /// </summary>
        public static IRvBea FromXml(this IRvBeaFactory factory, byte[] data)
        {
            using (var input = new MemoryStream(data))
            {
                return factory.FromXml(input);
            }
        }

        /// <summary>
        /// Liest eine rvBEA-Datei aus dem XML-Text <paramref name="xml"/>.
        /// </summary>
        public static IRvBea FromXml(this IRvBeaFactory factory, string xml)
        {
            return factory.FromXml(System.Text.Encoding.UTF8.GetBytes(xml));
        }
    }
}
