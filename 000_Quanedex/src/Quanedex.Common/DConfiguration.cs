using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using NHibernate;
using Settings = Quanedex.Common.Entities.Settings;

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

        /// <summary>
        /// Das Konfigurationsverzeichnis des angemeldeten Benutzers (sein Einstellungsspeicher, Sicherungen seiner Anträge).
        /// </summary>
        public static string SysConfigDirUser =>
            DFile.AddDirSeparator(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quanedex", "Config"));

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
        /// Adresse des Zertifizierungsdienstes des ITSG-Trustcenters (Registry-Wert OstcServerUrl): Zertifizierungsanträge
        /// unter <c>antrag</c>, ihr Stand unter <c>antrag/{Antragsnummer}</c>.
        /// </summary>
        public static string OluempOstcServerUrl => (string)Registry.GetValue(InstallKey, "OstcServerUrl", null) ?? "https://trustcenter.example/ostc/";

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

        // ---------------- Informationsdienst ----------------

        /// <summary>
        /// Adresse des Informationsdienstes (Registry-Wert InformationServiceUrl).
        /// </summary>
        public static string SysInformationServiceUrl => (string)Registry.GetValue(InstallKey, "InformationServiceUrl", null) ?? "https://information.example/api/information/";

        /// <summary>
        /// Die Kennung, unter der diese Installation dem Informationsdienst berichtet; leer, bis zum ersten Bericht.
        /// </summary>
        public static string SysInformationId { get => Get("SysInformationId", string.Empty); set => Set("SysInformationId", value); }

        // ---------------- Einstellungsspeicher ----------------

        /// <summary>
        /// Der Pfad der Modul-Einträge.
        /// </summary>
        public const string DefaultPathModules = "modules";

        /// <summary>
        /// Der Pfad der Datenbank-Einträge; sein Eintrag "data" ist das Datenbankverzeichnis.
        /// </summary>
        public const string DefaultPathDb = "db";

        /// <summary>
        /// Ein Eintrag des Einstellungsspeichers wurde geschrieben.
        /// </summary>
        public static event EventHandler<DConfigurationChangedEventArgs> ConfigurationChanged;

        public static ISessionFactory SessionFactoryGlobal => DConfigurationDb.SessionFactory;

        public static ISessionFactory SessionFactoryUser => DConfigurationDb.GetSessionFactory(Path.Combine(SysConfigDirUser, "config.fdb"));

        /// <summary>
        /// Die Einstellungsdateien (*.settings), die bei der Einrichtung eingelesen werden: die des Installations-, dann
        /// die des Konfigurationsverzeichnisses.
        /// </summary>
        public static IEnumerable<string> SettingsInitFileNames => new[] { SysInstallDir, SysConfigDir }
            .Where(Directory.Exists)
            .SelectMany(x => Directory.GetFiles(x, "*.settings").OrderBy(y => y, StringComparer.Ordinal));

        /// <summary>
        /// Die Schreibweise eines Pfades im Speicher: "/" als Trenner, ohne Trenner am Anfang und Ende, klein geschrieben.
        /// </summary>
        public static string NormalizePath(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/').ToLowerInvariant();
        }

        public static IEnumerable<Settings> GetCurrentSettings(ISessionFactory sessionFactory)
        {
            return DConfigurationDb.GetEntries(sessionFactory);
        }

        public static object GetValue(ISessionFactory sessionFactory, string path, string key)
        {
            return DConfigurationDb.GetEntries(sessionFactory, NormalizePath(path)).FirstOrDefault(x => x.Key == key)?.Value;
        }

        /// <summary>
        /// Der Wert eines Moduls; <paramref name="translate"/> setzt die Umgebungsvariablen eines Textes ein.
        /// </summary>
        public static object GetModuleValue(string key, bool translate = true)
        {
            var value = GetValue(SessionFactoryGlobal, DefaultPathModules, key);
            return translate && value is string text ? Environment.ExpandEnvironmentVariables(text) : value;
        }

        /// <summary>
        /// Schreibt einen als Text gegebenen Wert: ohne Pfad in die gleichnamige Eigenschaft (ihr Typ gilt), sonst als Eintrag
        /// vom Typ <paramref name="type"/>; <paramref name="encrypted"/> speichert den Text verschlüsselt (<see cref="DEncryption"/>).
        /// </summary>
        public static void SetValueDynamic(ISessionFactory sessionFactory, string path, string key, string value, bool encrypted, Type type)
        {
            if (encrypted)
            {
                value = DEncryption.Encrypt(value);
            }

            if (string.IsNullOrEmpty(path))
            {
                var property = typeof(DConfiguration).GetProperty(key, BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public)
                               ?? throw new ArgumentException($"Die Einstellung {key} gibt es nicht.", nameof(key));
                property.SetValue(null, ConvertToTargetType(value, property.PropertyType));
                return;
            }

            DConfigurationDb.SetValue(sessionFactory, NormalizePath(path), key, ConvertToTargetType(value, type ?? typeof(string)));
        }

        /// <summary>
        /// Löscht den Eintrag <paramref name="key"/> des Pfades, ohne Schlüssel alle Einträge des Pfades (auch als "Pfad/*").
        /// </summary>
        public static void DeleteSetting(ISessionFactory sessionFactory, string path, string key)
        {
            DConfigurationDb.DeleteValues(sessionFactory, NormalizePath(key == null ? path.TrimEnd('*') : path), key);
        }

        /// <summary>
        /// Setzt die Einstellungen des Rechners zurück: alle Einträge seines Speichers werden gelöscht.
        /// </summary>
        public static void ResetConfiguration()
        {
            DConfigurationDb.DeleteValues(SessionFactoryGlobal, null, null);
        }

        /// <summary>
        /// Liest eine Einstellungsdatei: je Zeile ein Wert, wie ihn die Liste der Einstellungen zeigt
        /// (<c>[!]Pfad/Schlüssel[:Typ]=Wert</c> oder <c>Eigenschaft[:Typ]=Wert</c>; "!" für den Speicher des Benutzers);
        /// leere Zeilen und Zeilen mit '#' oder ';' am Anfang werden übergangen.
        /// </summary>
        public static void SetValues(string fileName)
        {
            foreach (var line in File.ReadAllLines(fileName).Select(x => x.Trim()))
            {
                var pos = line.IndexOf('=');
                if (pos <= 0 || line[0] == '#' || line[0] == ';')
                {
                    continue;
                }

                var name = line.Substring(0, pos);
                var isUser = name[0] == '!';
                var typePos = name.LastIndexOf(':');
                var typeName = typePos < 0 ? "string" : name.Substring(typePos + 1);
                var fullPath = (typePos < 0 ? name : name.Substring(0, typePos)).TrimStart('!', '$');
                var keyPos = fullPath.LastIndexOf('/');
                SetValueDynamic(isUser ? SessionFactoryUser : SessionFactoryGlobal, keyPos < 0 ? null : fullPath.Substring(0, keyPos),
                    fullPath.Substring(keyPos + 1), line.Substring(pos + 1), false, GetSettingsType(typeName));
            }
        }

        internal static void OnConfigurationChanged(Settings settings, object newValue)
        {
            ConfigurationChanged?.Invoke(null, new DConfigurationChangedEventArgs(settings, newValue));
        }

        private static Type GetSettingsType(string typeName)
        {
            switch (typeName)
            {
                case "string":
                    return typeof(string);
                case "int":
                    return typeof(int);
                case "bool":
                    return typeof(bool);
                default:
                    return Type.GetType(typeName, false);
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

            if (type == typeof(SecureString))
            {
                return new NetworkCredential(string.Empty, value.ToString()).SecurePassword;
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
