using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Quanedex.RvBea
{
    /// <summary>
    /// Erkennt rvBEA-Dateien und liefert die passende <see cref="IRvBeaFactory"/>.
    /// </summary>
    public static class Payload
    {
        /// <summary>
        /// Ermittelt das Verfahren der rvBEA-Datei <paramref name="payload"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException">Die Daten sind keine rvBEA-Datei.</exception>
        public static PayloadInfo GetInfo(byte[] payload)
        {
            if (!TryGetInfo(payload, out var info))
            {
                throw new InvalidOperationException("Die Daten sind keine rvBEA-Datei.");
            }

            return info;
        }

        /// <summary>
        /// Ermittelt das Verfahren der rvBEA-Datei im XML-Text <paramref name="payload"/>.
        /// </summary>
        public static PayloadInfo GetInfo(string payload)
        {
            return GetInfo(System.Text.Encoding.UTF8.GetBytes(payload ?? string.Empty));
        }

        /// <summary>
        /// Ermittelt das Verfahren der rvBEA-Datei <paramref name="payload"/>.
        /// </summary>
        /// <returns>true, wenn die Daten eine rvBEA-Datei sind, sonst false (<paramref name="info"/> ist dann <see cref="PayloadInfo.Invalid"/>).</returns>
        public static bool TryGetInfo(byte[] payload, out PayloadInfo info)
        {
            info = PayloadInfo.Invalid;
            if (payload == null || payload.Length == 0)
            {
                return false;
            }

            XDocument document;
            try
            {
                document = Load(new MemoryStream(payload));
            }
            catch (XmlException)
            {
                return false;
            }

            info = GetInfo(document);
            return info.IsValid;
        }

        /// <summary>
        /// Liefert die Factory, die Dateien des Verfahrens <paramref name="info"/> liest.
        /// </summary>
        /// <exception cref="ArgumentException"><paramref name="info"/> beschreibt keine rvBEA-Datei.</exception>
        public static IRvBeaFactory GetFactory(PayloadInfo info)
        {
            if (!info.IsValid)
            {
                throw new ArgumentException("Für ungültige Daten gibt es keine rvBEA-Factory.", nameof(info));
            }

            return new RvBeaFactory(info);
        }

        internal static XDocument Load(Stream input)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, IgnoreComments = true };
            using (var reader = XmlReader.Create(input, settings))
            {
                return XDocument.Load(reader);
            }
        }

        /// <summary>
        /// Das Verfahren steht im Namen des Wurzelelements oder im Verfahrensmerkmal des Vorlaufsatzes.
        /// </summary>
        internal static PayloadInfo GetInfo(XDocument document)
        {
            var root = document.Root;
            if (root == null)
            {
                return PayloadInfo.Invalid;
            }

            var verfahren = ParseVerfahren(root.Name.LocalName);
            if (verfahren == Verfahren.Unbekannt)
            {
                var vorlaufsatz = root.Elements().FirstOrDefault(x => RvBeaElement.IsNamed(x, "Vorlaufsatz"));
                var merkmal = vorlaufsatz?.Elements().FirstOrDefault(x => RvBeaElement.IsNamed(x, "Verfahrensmerkmal"));
                verfahren = ParseVerfahren(merkmal?.Value.Trim());
            }

            return verfahren == Verfahren.Unbekannt ? PayloadInfo.Invalid : new PayloadInfo(verfahren);
        }

        private static Verfahren ParseVerfahren(string name)
        {
            return !string.IsNullOrEmpty(name) && char.IsLetter(name[0]) && Enum.TryParse(name, true, out Verfahren verfahren) && Enum.IsDefined(typeof(Verfahren), verfahren)
                ? verfahren
                : Verfahren.Unbekannt;
        }
    }
}
