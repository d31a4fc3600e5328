using System.Linq;

namespace QUANEDEX.Olump
{
    public static partial class Utils
    {
        /// <summary>
        /// Macht Fehlerprotokolle der Zertifikatsprüfung für die Anzeige lesbar.
        /// </summary>
        public static class ErrorMessageCleanup
        {
            /// <summary>
            /// Die Zeilen des Protokolls ohne Einrückung, ohne Leerzeilen und ohne die Überschriften seiner Abschnitte
            /// (Zeilen, die mit einem Doppelpunkt enden); eine einfache Fehlermeldung bleibt, wie sie ist.
            /// </summary>
            public static string CleanupChilkatErrorLog(string errorLog)
            {
                var lines = errorLog.Split('\n').Select(x => x.Trim()).Where(x => x.Length != 0 && !x.EndsWith(":"));
                return string.Join("\n", lines);
            }
        }
    }
}
