using System.Text;

namespace Eve.Uebertragung
{
    /// <summary>
    /// Ergebnis von <see cref="IUebertragung.Send"/>: Rückgabecode, Meldung und Hinweis.
    /// </summary>
    public class UebertragungReturnInfo
    {
        public UebertragungReturnInfo(UebertragungReturnCode code)
            : this(code, null, null)
        {
        }

        public UebertragungReturnInfo(UebertragungReturnCode code, string meldung)
            : this(code, meldung, null)
        {
        }

        public UebertragungReturnInfo(UebertragungReturnCode code, string meldung, string hinweis)
        {
            Code = code;
            Meldung = meldung;
            Hinweis = hinweis;
        }

        /// <summary>
        /// Rückgabecode der Übertragung.
        /// </summary>
        public UebertragungReturnCode Code { get; private set; }

        /// <summary>
        /// Meldung (z. B. Fehlermeldung) der Übertragung.
        /// </summary>
        public string Meldung { get; private set; }

        /// <summary>
        /// Hinweis zur Meldung.
        /// </summary>
        public string Hinweis { get; private set; }

        /// <summary>
        /// Der Versand hat geklappt.
        /// </summary>
        public bool IsSuccess
        {
            get { return Code == UebertragungReturnCode.Ok || Code == UebertragungReturnCode.OkMeldungVorhanden; }
        }

        /// <summary>
        /// Formatiert die Rückgabe als Text für das Protokoll.
        /// </summary>
        /// <param name="info">Die Rückgabe der Übertragung.</param>
        /// <param name="withCode">Den Rückgabecode voranstellen.</param>
        public static string GetFormatted(UebertragungReturnInfo info, bool withCode = true)
        {
            if (info == null)
                return null;
            var sb = new StringBuilder();
            if (withCode)
                sb.Append(info.Code).Append(": ");
            if (!string.IsNullOrWhiteSpace(info.Meldung))
                sb.Append(info.Meldung);
            if (!string.IsNullOrWhiteSpace(info.Hinweis))
            {
                if (!string.IsNullOrWhiteSpace(info.Meldung))
                    sb.AppendLine();
                sb.Append(info.Hinweis);
            }
            if (withCode && string.IsNullOrWhiteSpace(info.Meldung) && string.IsNullOrWhiteSpace(info.Hinweis))
                return info.Code == UebertragungReturnCode.None ? null : info.Code.ToString();
            return sb.ToString();
        }
    }
}
