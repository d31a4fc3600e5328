using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Quanedex.Common
{
    /// <summary>
    /// Die Einstellungen des Programms. Die Installationspfade stehen in der Registry, alles andere im Einstellungsspeicher
    /// (<see cref="DConfigurationDb"/>).
    /// </summary>
    public static class DConfiguration
    {
        public const string InstallKey = @"HKEY_LOCAL_MACHINE\Software\Quanedex\Install";

        private static readonly string DataDir =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Quanedex");

        // ---------------- Pfade ----------------

        public static string SysInstallDir => GetRegistryDir("InstallPath", null);

        public static string SysConfigDir => GetRegistryDir("configpath", Path.Combine(DataDir, "Config"));

        public static string SysDbDirUnexpanded
        {
            get => Get("SysDbDir", (string)Registry.GetValue(InstallKey, "dbpath", null) ?? DFile.AddDirSeparator(Path.Combine(DataDir, "Daten")));
            set => Set("SysDbDir", value);
        }

        public static string SysDbDir => DFile.AddDirSeparator(Environment.ExpandEnvironmentVariables(SysDbDirUnexpanded));

        // ---------------- Datenbank ----------------

        public static DDatabaseType SysDbType { get => Get("SysDbType", DDatabaseType.Embedded); set => Set("SysDbType", value); }

        public static string SysDbNameUnexpanded { get => Get("SysDbName", "office"); set => Set("SysDbName", value); }

        public static string SysDbName { get => Environment.ExpandEnvironmentVariables(SysDbNameUnexpanded); set => SysDbNameUnexpanded = value; }

        public static string SysDbNameForServerUnexpanded { get => Get("SysDbNameForServer", "localhost:office"); set => Set("SysDbNameForServer", value); }

        public static string SysDbUserName { get => Get("SysDbUserName", "SYSDBA"); set => Set("SysDbUserName", value); }

        public static string SysDbUserPassword { get => Get("SysDbUserPassword", "masterkey"); set => Set("SysDbUserPassword", value); }

        /// <summary>
        /// Das Passwort, mit dem die Datensicherungen verschlüsselt werden (leer: unverschlüsselt).
        /// </summary>
        public static string SysDbPwd { get => Get("SysDbPwd", string.Empty); set => Set("SysDbPwd", value); }

        /// <summary>
        /// Das zuletzt für eine Datensicherung gewählte Verzeichnis.
        /// </summary>
        public static string SysBackupDir { get => Get("SysBackupDir", string.Empty); set => Set("SysBackupDir", value); }

        public static bool SysDbAllowLockedDbBackup { get => Get("SysDbAllowLockedDbBackup", false); set => Set("SysDbAllowLockedDbBackup", value); }

        public static bool SysDbOptimized { get => Get("SysDbOptimized", false); set => Set("SysDbOptimized", value); }

        public static bool SysDaoFuckYou { get => Get("SysDaoFuckYou", false); set => Set("SysDaoFuckYou", value); }

        // ---------------- Hauptprogramm ----------------

        public static int SysSelectedConfigTab { get => Get("SysSelectedConfigTab", 0); set => Set("SysSelectedConfigTab", value); }

        public static bool SysShowDefaultModule { get => Get("SysShowDefaultModule", false); set => Set("SysShowDefaultModule", value); }

        public static bool SysNotificationCenterOwnWindow { get => Get("SysNotificationCenterOwnWindow", false); set => Set("SysNotificationCenterOwnWindow", value); }

        public static bool SysTooltips { get => Get("SysTooltips", true); set => Set("SysTooltips", value); }

        public static bool SysNewsDlg { get => Get("SysNewsDlg", true); set => Set("SysNewsDlg", value); }

        public static bool SysTipDlg { get => Get("SysTipDlg", true); set => Set("SysTipDlg", value); }

        public static bool SysBackupDlg { get => Get("SysBackupDlg", true); set => Set("SysBackupDlg", value); }

        public static int SysBgColor { get => Get("SysBgColor", 13753567); set => Set("SysBgColor", value); }

        public static int? SysWorkspaceWidth { get => Get<int?>("SysWorkspaceWidth", null); set => Set("SysWorkspaceWidth", value); }

        public static int? SysWorkspaceHeight { get => Get<int?>("SysWorkspaceHeight", null); set => Set("SysWorkspaceHeight", value); }

        public static bool SysBSDHinweisAnzeigen { get => Get("SysBSDHinweisAnzeigen", true); set => Set("SysBSDHinweisAnzeigen", value); }

        public static bool SysIsFirstStart { get => Get("SysIsFirstStart", true); set => Set("SysIsFirstStart", value); }

        public static DateTime SysLastStart { get => Get("SysLastStart", DateTime.MinValue); set => Set("SysLastStart", value); }

        public static DSendProgram SysSendProgram { get => Get("SysSendProgram", DSendProgram.KomEuv); set => Set("SysSendProgram", value); }

        public static bool SysCrystalReports11 { get => Get("SysCrystalReports11", false); set => Set("SysCrystalReports11", value); }

        public static bool SysGetRueckmeldungen { get => Get("SysGetRueckmeldungen", true); set => Set("SysGetRueckmeldungen", value); }

        public static bool SysGetELSTAM { get => Get("SysGetELSTAM", true); set => Set("SysGetELSTAM", value); }

        public static bool OfficeUseItsgKomServer { get => Get("OfficeUseItsgKomServer", false); set => Set("OfficeUseItsgKomServer", value); }

        public static bool OfficeResetWindowSettingsForReportsOnAppStart { get => Get("OfficeResetWindowSettingsForReportsOnAppStart", false); set => Set("OfficeResetWindowSettingsForReportsOnAppStart", value); }

        public static bool OfficeAllowBackgroundCommunication { get => Get("OfficeAllowBackgroundCommunication", true); set => Set("OfficeAllowBackgroundCommunication", value); }

        public static bool OfficePrinterConfigurationEnable { get => Get("OfficePrinterConfigurationEnable", false); set => Set("OfficePrinterConfigurationEnable", value); }

        public static string OfficePrinterConfiguration { get => Get("OfficePrinterConfiguration", string.Empty); set => Set("OfficePrinterConfiguration", value); }

        // ---------------- Netzwerk ----------------

        public static int SysConnectionTimeout { get => Get("SysConnectionTimeout", 30); set => Set("SysConnectionTimeout", value); }

        public static bool SysProxyEnabled { get => Get("SysProxyEnabled", false); set => Set("SysProxyEnabled", value); }

        public static int SysProxyType { get => Get("SysProxyType", 0); set => Set("SysProxyType", value); }

        public static string SysProxyServer { get => Get("SysProxyServer", string.Empty); set => Set("SysProxyServer", value); }

        public static int SysProxyPort { get => Get("SysProxyPort", 8080); set => Set("SysProxyPort", value); }

        public static bool SysProxyNeedsAuth { get => Get("SysProxyNeedsAuth", false); set => Set("SysProxyNeedsAuth", value); }

        public static string SysProxyUser { get => Get("SysProxyUser", string.Empty); set => Set("SysProxyUser", value); }

        public static string SysProxyPwd { get => Get("SysProxyPwd", string.Empty); set => Set("SysProxyPwd", value); }

        /// <summary>
        /// Der Proxyserver (Rechnername oder Adresse), wie ihn der Konfigurator unter <see cref="SysProxyServer"/> speichert.
        /// </summary>
        public static string SysProxyAddress => SysProxyServer;

        public static bool OluempUseHttpInsteadOfHttps { get => Get("OluempUseHttpInsteadOfHttps", false); set => Set("OluempUseHttpInsteadOfHttps", value); }

        public static bool OluempSkipCertificateValidation { get => Get("OluempSkipCertificateValidation", false); set => Set("OluempSkipCertificateValidation", value); }

        /// <summary>
        /// Adresse des GKV-Kommunikationsservers für eXTra 1.4 (Registry-Wert GkvKomServerUrl); Anfragen und Quittungen gehen
        /// an die Pfade <c>anfrage/extra14.anfrage</c> und <c>quittung/extra14.quittung</c> darunter.
        /// </summary>
        public static string OluempGkvKomServerUrl => (string)Registry.GetValue(InstallKey, "GkvKomServerUrl", null) ?? "https://verarbeitung.gkv-kommunikationsserver.de/";

        /// <summary>
        /// Alle Meldungen über den GKV-Kommunikationsserver versenden, auch die, die sonst per E-Mail gingen.
        /// </summary>
        public static bool OluempActivateGkvKomServer { get => Get("OluempActivateGkvKomServer", false); set => Set("OluempActivateGkvKomServer", value); }

        /// <summary>
        /// Die Anfragen und Antworten jeder eXTra-Übertragung in der Datenbank aufbewahren.
        /// </summary>
        public static bool OluempLogExtraTransmissions { get => Get("OluempLogExtraTransmissions", false); set => Set("OluempLogExtraTransmissions", value); }

        /// <summary>
        /// Die temporären Dateien einer Übertragung (z. B. über cURL) zur Fehlersuche nicht löschen.
        /// </summary>
        public static bool OluempDebugDontDeleteTempfiles { get => Get("OluempDebugDontDeleteTempfiles", false); set => Set("OluempDebugDontDeleteTempfiles", value); }

        /// <summary>
        /// Meldungen als Testdaten versenden.
        /// </summary>
        public static bool SysSendTestData { get => Get("SysSendTestData", false); set => Set("SysSendTestData", value); }

        /// <summary>
        /// eXTra-Nachrichten mit Testkennzeichen versenden (der Server verarbeitet sie nur zum Test).
        /// </summary>
        public static bool SysSendExtraTestMessage { get => Get("SysSendExtraTestMessage", false); set => Set("SysSendExtraTestMessage", value); }

        /// <summary>
        /// Betrieb im Verfahrensprüfungstest der ITSG (EVPT): Rückmeldungen werden je Annahmestelle des Tests abgeholt.
        /// </summary>
        public static bool SysEvptMode { get => Get("SysEvptMode", false); set => Set("SysEvptMode", value); }

        /// <summary>
        /// Zu alte Zertifikate der Annahmestellen automatisch neu laden.
        /// </summary>
        public static bool SysRenewEndpointCertsAutomatic { get => Get("SysRenewEndpointCertsAutomatic", true); set => Set("SysRenewEndpointCertsAutomatic", value); }

        public static bool SysCertAskForException { get => Get("SysCertAskForException", true); set => Set("SysCertAskForException", value); }

        /// <summary>
        /// Fingerabdrücke (durch ';' getrennt) der Zertifikate, die trotz Prüfungsfehler angenommen werden.
        /// </summary>
        public static string SysCertExceptionFingerprints { get => Get<string>("SysCertExceptionFingerprints", null); set => Set("SysCertExceptionFingerprints", value); }

        // ---------------- Lizenz ----------------

        /// <summary>
        /// Adresse des Lizenzservers (Registry-Wert LicenseServerUrl).
        /// </summary>
        public static string SysLicenseServerUrl => (string)Registry.GetValue(InstallKey, "LicenseServerUrl", null) ?? "https://license.example/api/license/";

        /// <summary>
        /// Adresse des Online-Datensicherungsdienstes (Registry-Wert BackupServerUrl); die Sicherungen liegen unter
        /// <c>backup/</c>, die Uploads für den Support unter <c>support/</c>.
        /// </summary>
        public static string SysBackupServerUrl => (string)Registry.GetValue(InstallKey, "BackupServerUrl", null) ?? "https://storage.example/";

        public static DateTime? LicenseLastQuery { get => Get<DateTime?>("LicenseLastQuery", null); set => Set("LicenseLastQuery", value); }

        public static bool UseMachineNameAsHardwareId { get => Get("UseMachineNameAsHardwareId", false); set => Set("UseMachineNameAsHardwareId", value); }

        public static string SysCustomerLogin { get => Get("SysCustomerLogin", string.Empty); set => Set("SysCustomerLogin", value); }

        public static SecureString SysCustomerPassword
        {
            get
            {
                var stored = Get<string>("SysCustomerPassword", null);
                return stored == null
                    ? null
                    : new NetworkCredential(string.Empty, Encoding.UTF8.GetString(
                        ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser))).SecurePassword;
            }
            set => Set("SysCustomerPassword", value == null
                ? null
                : Convert.ToBase64String(ProtectedData.Protect(
                    Encoding.UTF8.GetBytes(new NetworkCredential(string.Empty, value).Password), null, DataProtectionScope.CurrentUser)));
        }

        /// <summary>
        /// Die hinterlegten Anmeldedaten des Kunden oder null, wenn keine hinterlegt sind.
        /// </summary>
        public static NetworkCredential SysCustomerCredentials
        {
            get
            {
                var login = SysCustomerLogin;
                var password = SysCustomerPassword;
                return string.IsNullOrEmpty(login) || password == null ? null : new NetworkCredential(login, password);
            }
        }

        // ---------------- Hilfsfunktionen ----------------

        /// <summary>
        /// Prüft, ob die Client-Datenbank im Konfigurationsverzeichnis für das Datenbankverzeichnis neu erstellt werden muss.
        /// </summary>
        public static bool IsClientMdbUpdateRequired(string configDir, string dbDir)
        {
            var clientMdb = Path.Combine(configDir, DOffice.ClientMdbName);
            return !File.Exists(clientMdb) || Array.IndexOf(File.ReadAllLines(clientMdb), "DbDir=" + dbDir) < 0;
        }

        /// <summary>
        /// Wandelt einen gespeicherten Wert in den Zieltyp um (leere Texte ergeben bei anderen Typen null).
        /// </summary>
        public static object ConvertToTargetType(object value, Type targetType)
        {
            var type = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (value == null || value is string text && text.Length == 0 && type != typeof(string))
            {
                return null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, value.ToString(), true);
            }

            if (type == typeof(DateTime))
            {
                return DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Liest eine Ja/Nein-Einstellung eines Programmteils (gespeichert unter Programmteil + Schlüssel, z. B.
        /// "OluempInstallCertificates").
        /// </summary>
        public static bool GetAppBool(string app, string key, bool dflt = false)
        {
            return Get(app + key, dflt);
        }

        internal static T Get<T>(string name, T defaultValue)
        {
            var value = ConvertToTargetType(DConfigurationDb.GetValue(name), typeof(T));
            return value == null ? defaultValue : (T)value;
        }

        private static void Set(string name, object value)
        {
            DConfigurationDb.SetValue(name, value == null ? null
                : value is DateTime date ? date.ToString("o", CultureInfo.InvariantCulture)
                : Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static string GetRegistryDir(string name, string defaultDir)
        {
            var dir = (string)Registry.GetValue(InstallKey, name, null) ?? defaultDir;
            return dir == null ? null : DFile.AddDirSeparator(Environment.ExpandEnvironmentVariables(dir));
        }
    }
}
