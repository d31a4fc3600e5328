using System;
using System.Diagnostics;

namespace Quanedex.Common
{
    public static class DApplicationModeInfo
    {
        /// <summary>
        /// SQL Server (Netzwerk oder LocalDB) gibt es nur unter Windows.
        /// </summary>
        public static bool IsSqlServerAllowed => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Testbetrieb: Es werden Testdaten versandt oder das Programm läuft im Verfahrensprüfungstest der ITSG.
        /// </summary>
        public static bool IsTest => DConfiguration.SysSendTestData || DConfiguration.SysEvptMode;

        /// <summary>
        /// Empfangsquittungen dürfen versandt werden: immer, außer unter dem Debugger (dort nur mit der Einstellung
        /// "OluempAcknowledgeWhileDebugging"), damit beim Debuggen keine Rückmeldung ungewollt quittiert wird.
        /// </summary>
        public static bool IsAcknowledgeWhileDebuggingAllowed =>
            !Debugger.IsAttached || DConfiguration.GetAppBool("Oluemp", "AcknowledgeWhileDebugging");

        /// <summary>
        /// Olümp darf beim Start Rückmeldungen abholen (nicht unter dem Debugger).
        /// </summary>
        public static bool IsOluempStartCommunicationAllowed => !Debugger.IsAttached;

        /// <summary>
        /// Die Kommunikation im Hintergrund ist eingeschaltet (<see cref="DConfiguration.OfficeAllowBackgroundCommunication"/>)
        /// und das Programm läuft nicht unter dem Debugger.
        /// </summary>
        public static bool IsBackgroundCommunicationAllowed => DConfiguration.OfficeAllowBackgroundCommunication && !Debugger.IsAttached;
    }
}
