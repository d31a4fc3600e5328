using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ExtraStandard
{
    /// <summary>
    /// Serialisierung der eXTra-Nachrichten und Auswertung von Meldungen.
    /// </summary>
    public static class ExtraUtilities
    {
        /// <summary>
        /// Die Zeichenkodierung der eXTra-Nachrichten (UTF-8 ohne BOM).
        /// </summary>
        public static readonly Encoding DefaultExtraEncoding = new UTF8Encoding(false);

        /// <summary>
        /// Serialisiert eine eXTra-Nachricht (oder einen Teil davon) als XML in <see cref="DefaultExtraEncoding"/>.
        /// </summary>
        public static byte[] Serialize<T>(T data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var serializer = new XmlSerializer(data.GetType());
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add("xcpt", Extra14.ExtraNamespaces.Components);
            namespaces.Add("xreq", Extra14.ExtraNamespaces.Request);
            namespaces.Add("xres", Extra14.ExtraNamespaces.Response);
            namespaces.Add("xplg", Extra14.ExtraNamespaces.PlugIns);
            namespaces.Add("xmsg", Extra14.ExtraNamespaces.Messages);

            var settings = new XmlWriterSettings { Encoding = DefaultExtraEncoding, Indent = false };
            using (var output = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(output, settings))
                {
                    serializer.Serialize(writer, data, namespaces);
                }

                return output.ToArray();
            }
        }

        /// <summary>
        /// Liest eine eXTra-Nachricht aus XML-Daten.
        /// </summary>
        /// <exception cref="InvalidOperationException">Die Daten enthalten keine Nachricht vom Typ <typeparamref name="T"/>.</exception>
        public static T Deserialize<T>(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var serializer = new XmlSerializer(typeof(T));
            using (var input = new MemoryStream(data))
            {
                return (T)serializer.Deserialize(input);
            }
        }

        /// <summary>
        /// Liefert, ob eine Meldung mit dem Gewicht <paramref name="weight"/> ein Fehler ist.
        /// </summary>
        public static bool IsError(ExtraFlagWeight weight)
        {
            return weight == ExtraFlagWeight.Error;
        }
    }
}
