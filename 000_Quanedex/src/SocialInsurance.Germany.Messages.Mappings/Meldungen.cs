using System;
using System.IO;

namespace SocialInsurance.Germany.Messages.Mappings
{
    /// <summary>
    /// Zugriff auf die Satzbeschreibungen (BeanIO-Mapping) aller Meldungen, die in dieser Bibliothek eingebettet sind.
    /// </summary>
    public static class Meldungen
    {
        /// <summary>
        /// Der Name der eingebetteten Ressource mit den Satzbeschreibungen.
        /// </summary>
        public const string ResourceName = "SocialInsurance.Germany.Messages.Mappings.meldungen.xml";

        /// <summary>
        /// Öffnet die Satzbeschreibungen aller Meldungen. Der Aufrufer schließt den Stream.
        /// </summary>
        /// <exception cref="InvalidOperationException">Die Satzbeschreibungen sind nicht eingebettet.</exception>
        public static Stream LoadMeldungen()
        {
            var stream = typeof(Meldungen).Assembly.GetManifestResourceStream(ResourceName);
            if (stream == null)
            {
                throw new InvalidOperationException($"Die Satzbeschreibungen {ResourceName} sind nicht in der Bibliothek enthalten.");
            }

            return stream;
        }
    }
}
