/*
 * Shows the validity period of one stored certificate for a sender number, and lets the user
 * export it or install it. The constructor keeps the certificate record, its info object and the
 * number, binds the info as data context, then fills the header and validity text. Export and
 * install each open their own database session, look up the record's sender by its CertStoreId and
 * build an OstcCertStore from that session and sender. Install first asks for a mode through
 * GetCertInstallMode. It then installs directly, or hands a temp file to an elevated settings.exe
 * when root certificates are needed and the process is not elevated. Failures in either action
 * appear in an error task dialog whose expandable part holds the full exception text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using Quanedex.Common.DbUtil;
using Quanedex.Common.OSTC;
using Quanedex.Entities;
using Eve;
using Eve.Crypt;
using NHibernate.Linq;
using Ookii.Dialogs.Wpf;

namespace QUANEDEX.Olump
{
    /// <summary>
    /// Interaktionslogik für CertInfo.xaml
    /// </summary>
    public partial class CertInfo : Window
    {
        /// <summary>
        /// May be null; SetData then reports that no certificate is stored instead of a date range.
        /// </summary>
        public CertInfoPoco Information { get; private set; }
        public string Betriebsnummer { get; private set; }

        /// <summary>
        /// Record used for the sender lookup by CertStoreId, for GetCertificate and for the
        /// encrypted export password.
        /// </summary>
        private readonly EveCertStore _cert;

        public CertInfo(string betriebsNummer, CertInfoPoco certInfo, EveCertStore cert)
        {
            this._cert = cert;
            this.Information = certInfo;
            this.Betriebsnummer = betriebsNummer;

            // Must run before SetData, because SetData writes to txtValidInfo and grpCert, which
            // exist only after the XAML is loaded.
            InitializeComponent();

            this.DataContext = this.Information;

            SetData();
        }

        private void SetData()
        {
            if (this.Information == null)
            {
                this.txtValidInfo.Text = "Kein Zertifikat hinterlegt";
            }
            else
            {
                var now = DateTime.Now;
                // The comparison uses local time, and TimeSpan.Days truncates. An end date 10 days
                // and 5 hours ahead shows 10. One only a few hours ahead shows 0 but still counts
                // as valid.
                var info = this.Information.EndDatum >= now
                           ? $"Das Zertifikat ist noch {(this.Information.EndDatum - now).Days} Tag(e) gültig"
                           : "Das Zertifikat ist ungültig";
                this.txtValidInfo.Text = $"{this.Information.StartDatum:yyyy-MM-dd} bis {this.Information.EndDatum:yyyy-MM-dd} / {info}";
            }

            this.grpCert.Header = $"AG-Zertifikatsdatei für Absender-Betriebsnummer {this.Betriebsnummer}";
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var picker = new VistaFolderBrowserDialog
                {
                             Description = "Bitte wählen Sie einen Ordner für den Export der Zeritifikate aus",
                             ShowNewFolderButton = true,
                             UseDescriptionForTitle = true
                };
                // A cancelled or closed picker returns false or null, so nothing is read from the
                // database or written.
                if (picker.ShowDialog(this) != true) return;

                using (var session = DatabaseHelper.SessionFactory.OpenSession())
                {
                    // Single throws unless exactly one record has this id; that exception ends up
                    // in the catch below and is shown to the user.
                    var absender = session.Query<EveCertStore>().Where(x => x.CertStoreId == this._cert.CertStoreId).Select(x => x.Absender).Single();
                    var store = new OstcCertStore(session, absender);
                    var cert = CertStoreDatabase.GetCertificate(this._cert);
                    // The same decrypted password protects both client.pfx and gesamt.pfx;
                    // existing files of these names are overwritten.
                    var password = CertStoreDatabase.ToString(CertStoreDatabase.DecryptPassword(this._cert.CertStorePwd));

                    File.WriteAllBytes(Path.Combine(picker.SelectedPath, "client.pfx"), cert.Export(X509ContentType.Pfx, password));
                    var chain = ((OSTCCertificateCollectionStore)store).GetChain(cert);
                    File.WriteAllBytes(Path.Combine(picker.SelectedPath, "gesamt.pfx"), chain.Export(X509ContentType.Pfx, password));

                    var i = 0;
                    // Skip(1) drops the chain's first element, and Reverse walks the rest from the
                    // end. For a chain A, B, C this gives C, B. C is written as root.cer and B as
                    // zwischenzertifikat-1.cer; a longer chain continues with -2, -3 and so on.
                    foreach (var chainCert in chain.Cast<X509Certificate2>().Skip(1).Reverse())
                    {
                        var name = i == 0 ? "root.cer" : $"zwischenzertifikat-{i}.cer";
                        File.WriteAllBytes(Path.Combine(picker.SelectedPath, name), chainCert.Export(X509ContentType.Cert));
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                this.ShowException("Fehler beim Export der Zertifikate", ex);
            }
        }

        /// <summary>
        /// Uses the exception message as the dialog body; the other overload lets callers pass
        /// their own text.
        /// </summary>
        private void ShowException(string mainInstruction, Exception ex)
        {
            ShowException(mainInstruction, ex.Message, ex);
        }

        private void ShowException(string mainInstruction, string content, Exception ex)
        {
            // Modal to this window; ex.ToString() in the expanded part keeps the stack trace
            // available without cluttering the main text.
            var dlg = new TaskDialog
            {
                MainInstruction = mainInstruction,
                AllowDialogCancellation = true,
                ExpandedInformation = ex.ToString(),
                Content = content,
                WindowTitle = Quanedex.Common.DOffice.Product,
                MainIcon = TaskDialogIcon.Error,
                CenterParent = true
            };
            dlg.Buttons.Add(new TaskDialogButton(ButtonType.Ok));
            dlg.ShowDialog(this);
        }

        private void btnInstall_Click(object sender, RoutedEventArgs e)
        {
            // Null means the user dismissed the mode dialog, so nothing is installed and no
            // message appears.
            var result = GetCertInstallMode(this);
            if (result == null)
                return;

            try
            {
                var mode = result.Item1;
                var isRunAsAdmin = result.Item2;
                // The elevation flag is the one measured while the dialog was built, not checked
                // again here.
                InstallCertificates(this._cert, mode, isRunAsAdmin);
                MessageBox.Show(this, "Die Zertifikate wurden installiert.", Quanedex.Common.DOffice.Product);
            }
            catch (Exception ex)
            {
                ShowException("Fehler bei der Zertifikat-Installation", ex.Message, ex);
            }
        }

        /// <summary>
        /// Static and internal so other windows can install with the same logic. The session is
        /// needed only to work out which certificates are missing. It is disposed before anything
        /// is installed, so the slow helper-process path runs without an open session.
        /// </summary>
        internal static void InstallCertificates(EveCertStore cert, CertInstallMode mode, bool isRunAsAdmin)
        {
            IReadOnlyCollection<CertInstallInfo> missingCertificates;
            using (var session = DatabaseHelper.SessionFactory.OpenSession())
            {
                var absender = session.Query<EveCertStore>().Where(x => x.CertStoreId == cert.CertStoreId).Select(x => x.Absender).Single();
                var raw = CertStoreDatabase.GetCertificate(cert);
                var store = new OstcCertStore(session, absender);
                missingCertificates = CertInstaller.GetMissingCertificates(raw, mode, store, false);
            }

            // Installs in-process when no root certificate is among the missing ones or the
            // process is already elevated; otherwise delegates to the helper tool.
            if (!CertInstaller.IsRootRequired(missingCertificates) || isRunAsAdmin)
            {
                CertInstaller.Install(missingCertificates);
            }
            else
            {
                // GetTempFileName creates an empty file. Save fills it with the
                // missing-certificate list, and the finally block deletes it whether the tool
                // succeeds, fails or never starts.
                var tempFile = System.IO.Path.GetTempFileName();
                try
                {
                    CertInstaller.Save(missingCertificates, tempFile);

                    var tool = Quanedex.Common.DOffice.FindPathFor("settings.exe");
                    // The whole argument is quoted so a temp path containing spaces reaches the
                    // tool as one argument.
                    var startInfo = new System.Diagnostics.ProcessStartInfo(tool, $"\"--install-certs-file:{tempFile}\"")
                    {
                        CreateNoWindow = true,
                        Verb = "runas",
                        UseShellExecute = false,
                        RedirectStandardError = true,
                        RedirectStandardOutput = false,
                        WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized,
                    };
                    using (var proc = System.Diagnostics.Process.Start(startInfo))
                    {
                        // Process.Start returns null when no new process was started, which is
                        // turned into a readable error.
                        if (proc == null)
                        {
                            throw new Exception("Das Tool zum Installieren der Zertifikate konnte nicht mit Administrator-Privilegien gestartet werden.");
                        }

                        var outputBuffer = new StringWriter();
                        // Polls every 100 ms until the tool exits, appending any standard-error
                        // text so it can be reported if the tool fails.
                        while (!proc.WaitForExit(100))
                        {
                            if (!proc.StandardError.EndOfStream)
                            {
                                var line = proc.StandardError.ReadToEnd();
                                outputBuffer.Write(line);
                            }
                        }
                        // A non-zero exit code becomes an exception carrying the collected error
                        // output, which btnInstall_Click then shows.
                        if (proc.ExitCode != 0)
                        {
                            throw new Exception($"Fehler beim Installieren der Zertifikate: {outputBuffer}");
                        }
                    }
                }
                finally 
                {
                    System.IO.File.Delete(tempFile);
                }
            }
        }

        /// <summary>
        /// Returns null when the dialog is cancelled; otherwise returns the chosen mode flags and
        /// whether the process is currently elevated.
        /// </summary>
        internal static Tuple<CertInstallMode, bool> GetCertInstallMode(Window parent)
        {
            bool isElevated;
            bool isAdminCheckAvailable;
            try
            {
                // If the admin check itself throws, both flags fall back to false. All-users
                // buttons then carry the elevation marker, and the current-user option becomes
                // default and recommended.
                isElevated = Quanedex.Common.DSystem.IsAdmin();
                isAdminCheckAvailable = true;
            }
            catch
            {
                isElevated = false;
                isAdminCheckAvailable = false;
            }
            var certForAllUsersAndAllRoots = new TaskDialogButton("Alle Zertifikate für alle Benutzer")
                                             {
                                                 CommandLinkNote = "Es wird auch das für Sie von der ITSG ausgestellte Zertifikat für alle Benutzer dieses Computers installiert.",
                                                 ElevationRequired = !isElevated
                                             };
            var allRootsForAllUsers = new TaskDialogButton($"Alle Stammzertifikate für alle Benutzer{(isAdminCheckAvailable ? "(Empfohlen)" : string.Empty)}")
                                          {
                                              CommandLinkNote = "Das für Sie von der ITSG ausgestellte Zertifikat wird nur für den aktuellen Benutzer installiert. Die anderen Benutzer dieses Computers erhalten auf dieses Zertifikat keinen Zugriff.",
                                              Default = isAdminCheckAvailable,
                                              ElevationRequired = !isElevated
                                          };
            var currentUserOnly = new TaskDialogButton($"Nur für aktuellen Benutzer{(!isAdminCheckAvailable ? " (Empfohlen)" : string.Empty)}")
                                  {
                                      CommandLinkNote = "Alle Zertifikate (auch die Stammzertfikate) werden nur für den aktuellen Benutzer installiert. Ein anderer Benutzer dieses Computers muss diese Stammzertifikate dann erneut installieren.",
                                      Default = !isAdminCheckAvailable
                                  };
            var mode = CertInstallMode.Default;
            using (var dlg = new TaskDialog
             {
                 WindowTitle = Quanedex.Common.DOffice.Product,
                 MainInstruction = "Wie sollen die Zertifikate installiert werden?",
                 ButtonStyle = TaskDialogButtonStyle.CommandLinks,
                 Buttons =
                 {
                     certForAllUsersAndAllRoots,
                     allRootsForAllUsers, currentUserOnly
                 },
                 AllowDialogCancellation = true,
                 CenterParent = true,
             })
            {
                var result = dlg.ShowDialog(parent);
                if (result == null) return null;
                // Mapping: the first button sets both machine flags, the second only
                // InstallItsgCertInMachine, and the third leaves Default.
                mode |= result == certForAllUsersAndAllRoots ? CertInstallMode.InstallUserCertInMachine : CertInstallMode.Default;
                mode |= result == certForAllUsersAndAllRoots || result == allRootsForAllUsers ? CertInstallMode.InstallItsgCertInMachine : CertInstallMode.Default;
            }

            // The elevation flag travels with the mode so InstallCertificates can decide whether
            // the helper process is needed.
            return Tuple.Create(mode, isElevated);
        }
    }
}
