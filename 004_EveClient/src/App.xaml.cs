/*
 * Starts the WPF client and holds static helpers that its windows share. Logging is set up first,
 * in the static constructor. Main then stores the command-line arguments and opens a per-user
 * named-pipe service host before it builds and runs the App. OnStartup hands the stored arguments
 * to SubApp, and OnExit closes the host again. The remaining helpers do several jobs: they build
 * certificate summaries for a sender, guide the user through requesting an ITSG certificate, send
 * mail with up to two attachments through MAPI, and pick the report file whose year or month
 * folder best fits a date. They also switch report watermarks, name procedure codes and trim the
 * preview buttons.
 */
using log4net;
using NHibernate;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Collections.Generic;
using Eve;
using Quanedex.Entities;
using Elster = Quanedex.Elster.Eric;
using log4net.Config;
using System.Security;
using log4net.Repository.Hierarchy;
using Quanedex.Common.OSTC;
using QUANEDEX.Olump.ConfigPage.HealthInsuranceFundCert;
using System.Windows.Threading;
using Eve.Exception;
using QUANEDEX.Olump.Services;
using System.ServiceModel;
using Exception = System.Exception;
using Quanedex.LicenseInformation;
using System.Globalization;
using Eve.Crypt;
using Quanedex.Common.Database;
using System.Security.Cryptography.X509Certificates;
using Eve.Connect.Mapi;
using FastReport;
using Quanedex.Common;
using System.Diagnostics;

namespace QUANEDEX.Olump
{
    public partial class App
    {
        /// <summary>
        /// Repository name the static constructor uses to fetch this class's logger.
        /// </summary>
        public static readonly string LogRepositoryName = "log4net-default-repository";
        private static ILog _Logger;

        /// <summary>
        /// Uses EveMain's session factory and falls back to the one from DatabaseHelper only when
        /// that is null.
        /// </summary>
        public static ISessionFactory SessionFactory => EveMain.SessionFactory ?? Quanedex.Common.DbUtil.DatabaseHelper.SessionFactory;
        public static EveMain Eve => EveMain.Instance;
        public static string EveClientServiceHostAddress { get; private set; }
        public static ServiceHost EveClientServiceHost { get; private set; }
        /// <summary>
        /// Cleared by StartAction at the start of every action, along with re-arming
        /// ShowMapiWarning.
        /// </summary>
        internal static SecureString ProxyPassword;
        internal static bool ShowMapiWarning = false;
        /// <summary>
        /// Main sets this before the App is created, so OnStartup can pass the same arguments on to
        /// SubApp.
        /// </summary>
        private static string[] AppArgs;

        [STAThread]
        public static void Main(string[] args)
        {
            AppArgs = args;
            // The service host is opened before any UI exists. If opening fails,
            // EveClientServiceHost is left null and the start goes on.
            InitService();
            App app = new App();
            app.InitializeComponent();
            try
            {
                // Any exception that escapes the message loop ends the process with exit code 1,
                // without logging here.
                app.Run();
            }
            catch
            {
                Environment.Exit(1);
            }
        }

        internal static void InitService()
        {
            EveClientServiceHostAddress = $@"net.pipe://localhost/EveClient/{Environment.UserName.Replace(' ', '_')}";
            try
            {
                EveClientServiceHost = new ServiceHost(typeof(Services.EveClient), new Uri(EveClientServiceHostAddress));
                EveClientServiceHost.Open();
            }
            catch
            {
                // Any failure while creating or opening the host leaves it null, which OnExit
                // checks before closing.
                EveClientServiceHost = null;
            }
        }

        /// <summary>
        /// Because an explicit static constructor runs before Main executes, logging is configured
        /// and the logger exists before anything can log.
        /// </summary>
        static App()
        {
            InitLog();
            _Logger = LogManager.GetLogger(LogRepositoryName, typeof(App));
        }

        private static void InitLog()
        {
            SubApp.InitLog();
        }

        public App()
        {
            // Routes exceptions thrown on the UI dispatcher to the handler below.
            DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        internal static void StartAction()
        {
            // Each action gets a fresh operation id, the cached proxy password is dropped, and the
            // MAPI warning is shown again.
            global::Eve.EveMain.Instance.CreateNewOperationId();
            ProxyPassword = null;
            ShowMapiWarning = true;
        }

        /// <summary>
        /// Logs the exception and shows it in a modal ErrorDialog. e.Handled is never set, so
        /// afterwards the exception keeps propagating out of Run, where Main's catch exits with
        /// code 1.
        /// </summary>
        private static void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Exception ex = e.Exception;
            _Logger.Error(ex.Message, ex);

            ErrorDialog d = new ErrorDialog(ex, Olump.Properties.Resources.AppTitle);
            d.ShowDialog();

            Process.GetCurrentProcess().Close();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // SubApp gets this application and the arguments stored by Main; the new instance is
            // not kept here.
            new SubApp(this, AppArgs, true);
        }        

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            // The host is null when InitService could not open it.
            if (EveClientServiceHost != null)
            {
                EveClientServiceHost.Close();
            }
        }

        /// <summary>
        /// Die Informationen des Zertifikats des Kunden. Wenn kein Zetifikat in der Datenbank hinterlegt ist dann Exception
        /// </summary>
        /// <param name="customerCert"></param>
        /// <returns></returns>
        public static CertInfoPoco GetCertInfo(EveCertStore customerCert)
        {
            // A sender without a stored certificate is reported as a CertStoreException with a
            // fixed message.
            if (customerCert == null)
                throw new CertStoreException("Zertifikat nicht hinterlegt.");
            return CertStoreDatabase.GetCertInfo(customerCert);
        }

        /// <summary>
        /// Import ITSG
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="p12Data"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static CertInfoPoco GetCertInfo(AbsenderOnlineversand sender, byte[] p12Data, SecureString password)
        {
            // Builds a SelfCert entry with status New around the raw PKCS#12 bytes. That lets the
            // same GetCertInfo path used for stored certificates read it. The password is
            // encrypted the same way as for a stored entry.
            EveCertStore eveCertStore = global::Eve.Crypt.CertStoreDatabase.CreateCert(sender, CertStoreEntryType.SelfCert, EveCertStoreStatus.New);
            eveCertStore.CertStoreBlob = p12Data;
            eveCertStore.CertStorePwd = global::Eve.Crypt.CertStoreDatabase.EncryptPassword(password);
            return CertStoreDatabase.GetCertInfo(eveCertStore);
        }

        /// <summary>
        /// Import Elster
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pfx"></param>
        /// <returns></returns>
        public static CertInfoPoco GetCertInfo(AbsenderOnlineversand sender, X509Certificate2 pfx)
        {
            EveCertStore eveCertStore = global::Eve.Crypt.CertStoreDatabase.CreateCert(sender, CertStoreEntryType.SelfCert, EveCertStoreStatus.New);
            // Only the public certificate is exported (X509ContentType.Cert), so the entry needs
            // no password and CertStorePwd stays null.
            eveCertStore.CertStoreBlob = pfx.Export(X509ContentType.Cert);
            eveCertStore.CertStorePwd = null;
            return CertStoreDatabase.GetCertInfo(eveCertStore);
        }

        /// <summary>
        /// To Elster
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="elsterCert"></param>
        /// <returns></returns>
        public static CertInfoPoco GetCertInfo(AbsenderOnlineversand sender, EveCertificateInfo elsterCert)
        {
            // Reads the properties through ERiC instead of the certificate store; key size,
            // algorithm and both dates all come from the encryption certificate's fields.
            Elster.EricHoleZertifikatEigenschaften eigenschaften = elsterCert.GetCertificateProperties();
            return new global::Eve.Crypt.CertInfoPoco()
            {
                PubKeySize = (int)eigenschaften.Verschluesselungszertifikateigenschaften.PublicKeyBitLength,
                SigAlgo = eigenschaften.Verschluesselungszertifikateigenschaften.Signaturalgorithmus,
                StartDatum = DateTime.ParseExact(eigenschaften.Verschluesselungszertifikateigenschaften.AusgestelltAm, "yyyyMMddHHmmssK", CultureInfo.InvariantCulture),
                EndDatum = DateTime.ParseExact(eigenschaften.Verschluesselungszertifikateigenschaften.GueltigBis, "yyyyMMddHHmmssK", CultureInfo.InvariantCulture),
            };
        }

        public static bool CreateItsgCert(Window owner, AbsenderOnlineversand absender)
        {
            // Whether this is a follow-up certificate only decides which warning text the dialog
            // shows.
            var followup = CreateCert.IsFollowUp(absender);
            string warning = followup ? Olump.Properties.Resources.CreateNextItsgCertWarning : Olump.Properties.Resources.CreateNewItsgCertWarning;

            TaskDialogInterop.TaskDialogOptions options = new TaskDialogInterop.TaskDialogOptions();
            options.Title = Olump.Properties.Resources.AppTitle;
            options.MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Information;
            options.Content = warning;
            options.CommonButtons = TaskDialogInterop.TaskDialogCommonButtons.YesNo;
            options.AllowDialogCancellation = true;
            options.Owner = owner;
            // Only hyperlink clicks are handled: the link is opened through the shell and the
            // returned process object is disposed.
            options.Callback = delegate (TaskDialogInterop.IActiveTaskDialog dialog, TaskDialogInterop.VistaTaskDialogNotificationArgs args, object callbackData)
            {
                switch (args.Notification)
                {
                    case TaskDialogInterop.VistaTaskDialogNotification.HyperlinkClicked:
                        var proc = System.Diagnostics.Process.Start(args.Hyperlink);
                        if (proc != null)
                            proc.Dispose();
                        return true;
                }

                return false;
            };

            // Any result other than Yes, including cancelling with Escape since
            // AllowDialogCancellation is set, returns false without opening the wizard.
            if (TaskDialogInterop.TaskDialog.Show(options).Result != TaskDialogInterop.TaskDialogSimpleResult.Yes)
                return false;

            CreateCert wnd = new CreateCert(absender);
            wnd.Owner = owner;
            // ShowDialog returns bool?, so both false and null count as no certificate created.
            if (wnd.ShowDialog() != true)
                return false;
            return true;
        }

        public static void SendMail(string mailAddressFrom, string mailAddressTo, 
                                    string subject, string fileName1, byte[] fileData1, string fileName2 = null, byte[] fileData2 = null,
                                    bool withPopup = true)
        {
            // Always goes through MAPI; the second attachment is optional.
            SendMailMAPI(mailAddressFrom, mailAddressTo, subject, fileName1, fileData1, fileName2, fileData2, withPopup);
        }

        public static void SendMailMAPI(string mailAddressFrom, string mailAddressTo, string subject, 
                                        string fileName1, byte[] fileData1, string fileName2, byte[] fileData2, 
                                        bool withPopup)
        {
            MAPI mapi = new MAPI();
            mapi.AddRecipientTo(mailAddressTo);
            List<string> tempFiles = new List<string>();
            var files = new List<KeyValuePair<string, byte[]>>
            {
                new KeyValuePair<string, byte[]>(fileName1, fileData1),
                new KeyValuePair<string, byte[]>(fileName2, fileData2)
            };
            // Pairs with a null or empty file name are dropped, so a call with only fileName1
            // sends exactly one attachment.
            files = files.Where(x => !string.IsNullOrEmpty(x.Key)).ToList();
            try
            {
                foreach (var f in files)
                {
                    // Each attachment is written to its own temp file. The mail shows it under
                    // f.Key while MAPI reads the data from the temp path.
                    string fileName = System.IO.Path.GetTempFileName();
                    // The path is recorded before writing, so the finally block also deletes a
                    // file whose write failed.
                    tempFiles.Add(fileName);
                    File.WriteAllBytes(fileName, f.Value);
                    mapi.AddAttachment(f.Key, fileName);
                }
                if (withPopup)
                {
                    // A non-zero MAPI return code becomes an EMailException carrying MAPI's last
                    // error and the value 40.
                    if (mapi.SendMailPopup(subject, string.Empty) != 0)
                        throw new EMailException(mapi.GetLastError(), 40);
                }
                else
                {
                    if (mapi.SendMailDirect(subject, string.Empty) != 0)
                        throw new EMailException(mapi.GetLastError(), 40);
                }
            }
            finally
            {
                // The temp files are deleted whether sending succeeded or threw.
                foreach (var file in tempFiles)
                {
                    File.Delete(file);
                }
            }
        }

        internal static Stream GetResourceStream(string name)
        {
            var asm = System.Reflection.Assembly.GetExecutingAssembly();
            // Embedded resources are looked up under the QUANEDEX.Olump prefix;
            // GetManifestResourceStream returns null when no resource matches.
            var resName = $"QUANEDEX.Olump.{name}";
            return asm.GetManifestResourceStream(resName);
        }

        /// <summary>
        /// Sucht bei den Ausgabeformulare erstgenannten Report ausgehend zu abgefragtem Jahr passende Report
        /// </summary>
        /// <param name="year">Abfragejahr</param>
        /// <param name="reportGroup">Reports Untergruppe</param>
        /// <param name="reportFileName">Reportdateiname</param>
        /// <returns></returns>
        public static string GetReportForYear(int year, string reportGroup, string reportFileName)
        {
            int tempYear;
            // Report groups live under Data/Reports/<group> next to the executing assembly.
            var dirPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Data", "Reports", reportGroup);

            if (!Directory.Exists(dirPath))
                return null;

            // Only subfolders whose name parses as an integer count as year folders; they are
            // sorted ascending.
            List<KeyValuePair<int, string>> reports = (from dirName in Directory.GetDirectories(dirPath).Where(dirName => int.TryParse(Path.GetFileName(dirName), out tempYear))
                                                       let curDirYear = int.Parse(Path.GetFileName(dirName))
                                                       orderby curDirYear
                                                       select new KeyValuePair<int, string>(curDirYear, dirName)).ToList();

            List<string> verzeichnisse = new List<string>();
            if (reports.Any())
            {
                // Keeps the year folders at or before the requested year, newest first. For
                // example, folders 2019, 2021 and 2023 with year 2022 give 2021 then 2019, and
                // 2023 is ignored.
                verzeichnisse.AddRange((from x in reports
                                        where x.Key <= year
                                        orderby x.Key descending
                                        select x.Value));
            }
            // The group folder itself is the last fallback after all year folders.
            verzeichnisse.Add(dirPath);

            // The first folder that contains the file wins; null means no folder has it.
            foreach (var path in verzeichnisse)
            {
                var report = Path.Combine(path, reportFileName);

                if (File.Exists(report))
                    return report;
            }

            return null;
        }

        /// <summary>
        /// Sucht bei den Ausgabeformular aus der erstgenannten Report heraus der zum Monat und Jahr passende Report.
        /// Vergleicht Monate des übergebenes im Datum mit den Namen der Verzeichnisse.Daraus den passenden Report.
        /// </summary>
        /// <param name="date">Datum (Anhand von Monat und Jahr wird der passende Report gefunden)</param>
        /// <param name="reportGroup">Reports Untergruppe</param>
        /// <param name="reportFileName">Reportdateiname</param>
        /// <returns></returns>
        public static string GetReportForMonth(DateTime date, string reportGroup, string reportFileName)
        {
            int yearMonth;
            var dirPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Data", "Reports", reportGroup);

            if (!Directory.Exists(dirPath))
                return null;

            // Encodes the date as yyyyMM, so March 2022 becomes 202203 and compares numerically
            // with folder keys.
            int currentMonth = (date.Year * 100) + date.Month;

            // Folder names with fewer than five digits are treated as years and mapped to January
            // of that year, so 2021 becomes 202101. Six-digit names such as 202107 are kept as
            // they are.
            List<KeyValuePair<int, string>> reports = (from dirName in Directory.GetDirectories(dirPath).Where(dirName => int.TryParse(Path.GetFileName(dirName), out yearMonth))
                                                       let curDirYearMonth = int.Parse(Path.GetFileName(dirName))
                                                       orderby curDirYearMonth
                                                       // jahresangabe wird am anfang und wenn sie nur mit 4 Stellen beschrieben wird intern auf 6 Stellen gesetzt
                                                       select new KeyValuePair<int, string>(curDirYearMonth < 10000 ? curDirYearMonth * 100 + 1 : curDirYearMonth, dirName)).ToList();

            List<string> verzeichnisse = new List<string>();
            if (reports.Any())
            {
                // For example, folders 2021 and 202107 with a date in June 2021 (202106) leave
                // only 202101, so the 2021 folder is tried before the group folder.
                verzeichnisse.AddRange((from x in reports
                                        where x.Key <= currentMonth
                                        orderby x.Key descending
                                        select x.Value));
            }
            verzeichnisse.Add(dirPath);

            foreach (var path in verzeichnisse)
            {
                var report = Path.Combine(path, reportFileName);

                if (File.Exists(report))
                    return report;
            }

            return null;
        }
        /// <summary>
        /// Disabling only switches the watermark off; the text and style set by an earlier
        /// activation stay on the page.
        /// </summary>
        internal static void SetWatermarks(Report report, bool activate)
        {
            foreach (ReportPage page in report.Pages.Cast<ReportPage>())
            {
                page.Watermark.Enabled = activate;

                if (activate == true)
                {
                    page.Watermark.Text = "VORLÄUFIG";
                    page.Watermark.ShowTextOnTop = true;
                    // The bold font is derived from the watermark's current font each time the
                    // method is called.
                    page.Watermark.Font = new System.Drawing.Font(page.Watermark.Font, System.Drawing.FontStyle.Bold);
                    // Black with alpha 40 of 255 makes the text faint, so it stays readable on top
                    // of the content.
                    page.Watermark.TextFill = new FastReport.SolidFill(System.Drawing.Color.FromArgb(40, 0, 0, 0));
                }
            }
        }

        internal static string ToString(EveMeldeDatenVerfahrensKuerzel v)
        {
            // Turns a procedure code into a display name; any code not listed returns "Unbekannt".
            switch (v)
            {
                case EveMeldeDatenVerfahrensKuerzel.AAG: return "Erstattungen U1/U2";
                case EveMeldeDatenVerfahrensKuerzel.BEA: return "Beitragserhebung";
                case EveMeldeDatenVerfahrensKuerzel.BNA: return "Beitragsnachweis";
                case EveMeldeDatenVerfahrensKuerzel.DUA: return "DEÜV";
                case EveMeldeDatenVerfahrensKuerzel.EEL: return "EEL";
                case EveMeldeDatenVerfahrensKuerzel.ENA: return "ELENA";
                case EveMeldeDatenVerfahrensKuerzel.VSA: return "Anfrage Vers.-Nr.";
                case EveMeldeDatenVerfahrensKuerzel.LSA: return "Lohnsteueranmeldung";
                case EveMeldeDatenVerfahrensKuerzel.LSB: return "Lohnsteuerbescheinigung";
                case EveMeldeDatenVerfahrensKuerzel.UV: return "UV-Lohnnachweis";
                case EveMeldeDatenVerfahrensKuerzel.RvBEA: return "rvBEA";
                case EveMeldeDatenVerfahrensKuerzel.A1: return "A1-Antrag";
                default: return "Unbekannt";
            }
        }

        public static void ReducePreviewButtons()
        {
            // Sets the global FastReport preview buttons to print, navigation and close only,
            // which affects every preview opened afterwards.
            FastReport.Utils.Config.PreviewSettings.Buttons = FastReport.PreviewButtons.Print | FastReport.PreviewButtons.Navigator | FastReport.PreviewButtons.Close;
        }
    }
}
