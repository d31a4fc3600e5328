using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using Quanedex.Common.DbUtil;
using Quanedex.Entities;

namespace Quanedex.Common
{
    /// <summary>
    /// Das Hauptprogramm (QUANEDEX Lohnabzug): Installation, Start und seine Datenbanken.
    /// </summary>
    public static class DOffice
    {
        public const string Product = "QUANEDEX Lohnabzug";

        public const string MainTitle = Product;

        /// <summary>
        /// Ob in dieser Sitzung schon nach dem Passwort (der PIN) des Zertifikats gefragt wurde.
        /// </summary>
        public static bool CertPasswordRequested { get; set; }

        public const string OnlineBackupWebsite = "https://www.example/quanedex/online-datensicherung";

        internal const string ClientMdbName = "client.mdb";

        /// <summary>
        /// Die Client-Datenbank, die die Verbindung zur Datenbank beschreibt.
        /// </summary>
        public static string ClientMdbFileName => Path.Combine(DConfiguration.SysConfigDir, ClientMdbName);

        public static string FoundOfficeStartExe => Path.Combine(DConfiguration.SysInstallDir ?? string.Empty, "Start", "Start.exe");

        /// <summary>
        /// Der Mandant, mit dem das Hauptprogramm arbeitet (Einstellung OfficeMandantId); ohne Einstellung der erste Mandant
        /// der Datenbank.
        /// </summary>
        public static int MandantId
        {
            get
            {
                var mandantId = DConfiguration.Get<int?>("OfficeMandantId", null);
                if (mandantId != null)
                {
                    return mandantId.Value;
                }

                using (var session = DatabaseHelper.SessionFactory.OpenStatelessSession())
                {
                    var ids = session.Query<Mandant>().Select(x => x.Id).OrderBy(x => x).Take(1).ToList();
                    if (ids.Count == 0)
                    {
                        throw new InvalidOperationException("In der Datenbank ist kein Mandant angelegt.");
                    }

                    return ids[0];
                }
            }
        }

        /// <summary>
        /// Die Firma des Mandanten, mit der das Hauptprogramm arbeitet (Einstellung OfficeCompanyId); -1 steht für die
        /// Standardfirma.
        /// </summary>
        public static int CompanyId => DConfiguration.Get("OfficeCompanyId", -1);

        /// <summary>
        /// Sucht eine Datei des Programms (z. B. "curl.exe" oder "Data\Reports\...") im Installationsverzeichnis und im
        /// Verzeichnis des laufenden Programms. Liegt sie in keinem, kommt der Pfad unverändert zurück
        /// (ein Programm wird dann im Suchpfad gesucht).
        /// </summary>
        public static string FindPathFor(string relativePath)
        {
            foreach (var dir in new[] { DConfiguration.SysInstallDir, AppDomain.CurrentDomain.BaseDirectory })
            {
                if (string.IsNullOrEmpty(dir))
                {
                    continue;
                }

                var path = Path.Combine(dir, relativePath);
                if (File.Exists(path))
                {
                    return path;
                }
            }

            return relativePath;
        }

        /// <summary>
        /// Beendet das Programm, wenn im Installationsverzeichnis keine Installation vorliegt.
        /// </summary>
        public static void IsOfficeInstalledExit(string installDir)
        {
            if (string.IsNullOrEmpty(installDir) || !Directory.Exists(installDir))
            {
                DDialog.MsgError($"{Product} ist nicht installiert: das Installationsverzeichnis ({DConfiguration.InstallKey}\\InstallPath) fehlt.");
                Environment.Exit(1);
            }
        }

        public static bool IsOfficeStarted()
        {
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(FoundOfficeStartExe)).Length != 0;
        }

        public static bool IsOfficeStartedMsg()
        {
            if (!IsOfficeStarted())
            {
                return false;
            }

            DDialog.MsgWarning($"{Product} ist gestartet. Bitte beenden Sie das Programm und versuchen Sie es erneut.");
            return true;
        }

        public static void StartOffice()
        {
            Process.Start(FoundOfficeStartExe);
        }

        /// <summary>
        /// Beendet das Hauptprogramm: erst wie der Benutzer (Hauptfenster schließen), nach einer Minute hart.
        /// </summary>
        public static void CloseOffice()
        {
            foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(FoundOfficeStartExe)))
            {
                using (process)
                {
                    if (!process.CloseMainWindow() || !process.WaitForExit(60000))
                    {
                        process.Kill();
                    }
                }
            }
        }

        /// <summary>
        /// Die Datenbanken können geschrieben werden, solange das Hauptprogramm sie nicht geöffnet hat.
        /// </summary>
        public static bool CanWriteDynDbs()
        {
            return !IsOfficeStarted();
        }

        /// <summary>
        /// Wie <see cref="CanWriteDynDbs"/>; sind die Datenbanken geöffnet, wird gemeldet, dass das Hauptprogramm beendet wird.
        /// </summary>
        public static bool CanWriteDynDbsMsg()
        {
            if (CanWriteDynDbs())
            {
                return true;
            }

            DDialog.MsgWarning($"{Product} verwendet die Datenbanken und wird jetzt beendet.");
            return false;
        }

        /// <summary>
        /// Meldet, wenn das Datenbankverzeichnis keine Datenbanken enthält.
        /// </summary>
        public static bool DynDbsExistMsg()
        {
            var files = new DFileCollection();
            files.AddDynDbs(true);
            if (files.Any())
            {
                return true;
            }

            DDialog.MsgWarning($"Im Datenbankverzeichnis {DConfiguration.SysDbDir} liegen keine Datenbanken.");
            return false;
        }

        /// <summary>
        /// Öffnet die Bestellseite der Online-Datensicherung im Browser.
        /// </summary>
        public static void OpenOnlineBackupWebsite()
        {
            Process.Start(OnlineBackupWebsite);
        }

        public static void RestartOfficeMsg(string message)
        {
            if (IsOfficeStarted())
            {
                DDialog.MsgInfo($"{message}\nBitte starten Sie {Product} neu.");
            }
        }

        public static bool CanWriteElsterDirMsg()
        {
            var dir = Path.Combine(DConfiguration.SysDbDir, "Elster");
            try
            {
                Directory.CreateDirectory(dir);
                var probe = Path.Combine(dir, Guid.NewGuid().ToString("N"));
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                DDialog.MsgWarning($"In das Verzeichnis {dir} kann nicht geschrieben werden.");
                return false;
            }
        }

        /// <summary>
        /// Löscht die Datenbanken (office.fdb, lohn*.mdb) im Datenbankverzeichnis.
        /// </summary>
        public static void DelDynDbs(bool allDbs)
        {
            var files = new DFileCollection();
            files.AddDynDbs(allDbs);
            foreach (var file in files)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Gibt den Benutzern Vollzugriff auf das Datenbank- und das Konfigurationsverzeichnis.
        /// </summary>
        public static bool SetOfficeAccessControl()
        {
            try
            {
                foreach (var dir in new[] { DConfiguration.SysDbDir, DConfiguration.SysConfigDir })
                {
                    var info = Directory.CreateDirectory(dir);
                    var security = info.GetAccessControl();
                    security.AddAccessRule(new FileSystemAccessRule(
                        new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl,
                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                    info.SetAccessControl(security);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Merkt sich, ob das Hauptprogramm seine Module nach der Lizenz (true) oder als Demo (false) anbietet.
        /// </summary>
        public static void UpdateMenu(bool licensed)
        {
            DConfigurationDb.SetValue("OfficeMenuLicensed", licensed.ToString());
        }
    }
}
