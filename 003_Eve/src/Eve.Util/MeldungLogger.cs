using System.Collections;
using System.Linq;
using System.Text;
using Quanedex.Oluemp.KomServer;
using Eve.MeldeDaten;
using log4net;

namespace Eve.Util
{
    /// <summary>
    /// Protokolliert empfangene Meldungen (nur im Testbetrieb).
    /// </summary>
    public static class MeldungLogger
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(MeldungLogger));

        /// <summary>
        /// Schreibt die Kennung des Pakets und die Anzahl der enthaltenen Datensätze je Satzart in das Protokoll.
        /// </summary>
        /// <param name="package">Das empfangene eXTra-Paket.</param>
        /// <param name="message">Die aus dem Paket gelesene Meldung.</param>
        public static void Log(IExtraPackage package, Message message)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("Rückmeldung {0} (Empfänger {1}, Datei {2}, {3} Bytes)",
                package.ResponseId, package.ReceiverId, package.DataName, package.ResponseData?.Length ?? 0);

            if (message != null)
            {
                if (message.HatKommunikationssatz)
                    sb.Append(", mit Kommunikationssatz");

                foreach (var property in typeof(Message).GetProperties().Where(x => typeof(ICollection).IsAssignableFrom(x.PropertyType)))
                {
                    var records = property.GetValue(message) as ICollection;
                    if (records != null && records.Count != 0)
                        sb.AppendFormat(", {0}: {1}", property.Name, records.Count);
                }
            }

            _log.Info(sb.ToString());
        }
    }
}
