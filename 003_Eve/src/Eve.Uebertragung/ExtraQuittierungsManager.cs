/*
 * Decides whether a new dispatch status of a transmission calls for an acknowledgement.
 */
using Quanedex.Entities;
using log4net;
using System.Reflection;

namespace Eve.Uebertragung
{
    public class ExtraQuittierungsManager
    {
        private static readonly ILog Log = LogManager.GetLogger(EveMain.LogRepositoryName, MethodBase.GetCurrentMethod().DeclaringType);
       
        /// <summary>
        /// Returns true only for Erfolgreich, Abgewiesen and Fehlgeschlagen. Every other status
        /// value falls through the switch and yields false.
        /// </summary>
        public static bool QuittierungNoetig(EveVersandStatus neuerVersandStatus)
        {
            var quittierungNoetig = false;

            switch (neuerVersandStatus)
            {
                case EveVersandStatus.Erfolgreich:
                case EveVersandStatus.Abgewiesen:
                case EveVersandStatus.Fehlgeschlagen:
                    quittierungNoetig = true;
                    break;
            }
            return quittierungNoetig;
        }
    }
}
