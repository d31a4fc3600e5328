using System.IO;
using System.Xml;

namespace ExtraStandard.Extra14
{
    /// <summary>
    /// Hilfsmethoden für eXTra-1.4-Nachrichten.
    /// </summary>
    public static class ExtraUtilities
    {
        /// <summary>
        /// Liest eine Fehlerantwort (<see cref="ExtraErrorType"/>), wenn die Antwortdaten eine sind.
        /// </summary>
        /// <returns>true, wenn <paramref name="data"/> eine Fehlerantwort enthält, sonst false.</returns>
        public static bool TryDeserializeError(byte[] data, out ExtraErrorType error)
        {
            error = null;
            if (data == null || data.Length == 0)
            {
                return false;
            }

            try
            {
                using (var reader = XmlReader.Create(new MemoryStream(data), new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
                {
                    reader.MoveToContent();
                    if (reader.LocalName != "Error" || reader.NamespaceURI != ExtraNamespaces.Error)
                    {
                        return false;
                    }
                }
            }
            catch (XmlException)
            {
                return false;
            }

            error = ExtraStandard.ExtraUtilities.Deserialize<ExtraErrorType>(data);
            return true;
        }

        /// <summary>
        /// Liefert, ob die Meldung das Gewicht Fehler hat.
        /// </summary>
        public static bool IsError(FlagType flag)
        {
            return flag != null && FlagType.ParseWeight(flag.weight) == ExtraFlagWeight.Error;
        }
    }
}
