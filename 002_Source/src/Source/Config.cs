/*
 * Runs a tabbed settings dialog whose command-line switches pick a mode: the full settings editor,
 * a system-info view, or a license-only view. The constructor loads stored values from
 * DConfiguration and the update-task configuration into the controls, then disposes the tab pages
 * the mode does not use. SaveCfg writes the controls back and collects the machine-wide registry
 * values it needs. SetRegValues writes those values directly or relaunches the program elevated
 * with them as arguments. The database and license handlers share _licenseQuery, _machineInfo and
 * _progressbar2, and SetDlgstyle sets the _inProgress flag that blocks closing while a long
 * operation runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Markup;
using Quanedex.Common;
using Quanedex.Common.Database;
using Quanedex.Common.FbUtils;
using Quanedex.Common.Initialization;
using Quanedex.Common.Update.Scheduler;
using Quanedex.Common.Update.Viewer;
using Quanedex.Properties;
using Quanedex.LicenseInformation;
using Quanedex.Start.Utilities.Licenses;
using Fusionbird.FusionToolkit.FusionTrackBar;
using Microsoft.Win32;
using Ookii.Dialogs;
using LicenseInfo = Quanedex.LicenseManager.Models.LicenseInfo;

namespace Quanedex
{
    [SuppressMessage("ReSharper", "EventExceptionNotDocumented")]
    [SuppressMessage("ReSharper", "NonLocalizedString")]
    public sealed partial class Config : Form
    {
        /// <summary>
        /// Also shown by DriveExistsMsg when the target drive is missing, so the reset button
        /// reports a missing drive with the move wording too.
        /// </summary>
        private const string ErrorMoveDb = "Die Datenbanken konnten nicht bzw. nicht vollständig verschoben werden.";

        /// <summary>
        /// Shown only when the current database folder is not strictly smaller than the free space
        /// on the target drive.
        /// </summary>
        private const string ErrorFreeSpace =
            "Die Datenbanken konnten nicht bzw. nicht vollständig verschoben werden. " +
            "Auf dem Zieldatenträger ist kein ausreichender Speicherplatz vorhanden.";

        // MB_SYSTEMMODAL
        private const MessageBoxOptions SystemModalOption = (MessageBoxOptions)0x1000;

        /// <summary>
        /// Constructed only in mode 0, inside the database tab at 16,264 with width 608. The other
        /// modes dispose that tab together with the buttons that use this bar.
        /// </summary>
        private readonly DProgressbar _progressbar2;
        /// <summary>
        /// Set once in the constructor: 0 when no switch is given, 2 for "k", 3 for "s", and 4 for
        /// "regrepair" alone. Values of 3 or more make OK close without saving.
        /// </summary>
        private readonly int _mode;
        /// <summary>
        /// True between SetDlgstyle(false) and SetDlgstyle(true). Config_FormClosing refuses to
        /// close the form while it is set.
        /// </summary>
        private bool _inProgress;
        /// <summary>
        /// Created in the constructor before any handler can read it. It is replaced after each
        /// login or activation, and tab changes, ActivateDbType and GetModuleInfo read it for seats
        /// and modules.
        /// </summary>
        private LicenseQuery _licenseQuery;
        /// <summary>
        /// Set in Config_Shown, either directly or inside the ValidateLicenses worker, and rebuilt
        /// whenever chkUseComputerName is toggled. The license management calls receive it.
        /// </summary>
        private MachineInformation _machineInfo;
        /// <summary>
        /// Makes Config_Shown call RepairRegistry after the form first appears.
        /// </summary>
        private readonly bool _regRepair;

        /// <summary>
        /// Every failure during setup shows a task dialog and ends the process with exit code 1.
        /// Argument lists that match none of the accepted shapes end it with code 0 before any UI
        /// is built.
        /// </summary>
        public Config(string[] args)
        {
            try
            {
                var cmdLine = new DCmdLine(args);
                // "k" is tested first, so it wins when "k" and "s" are both present.
                if (cmdLine.ParamExists("k"))
                {
                    _mode = 2;
                }
                else if (cmdLine.ParamExists("s"))
                {
                    _mode = 3;
                }
                else
                {
                    _mode = 0;
                }

                // Turns mode 0 into 4, which skips the settings load below. Modes 2 and 3 keep
                // their value, and only the repair flag is added.
                if (cmdLine.ParamExists("regrepair"))
                {
                    if (_mode == 0)
                    {
                        _mode = 4;
                    }

                    _regRepair = true;
                }

                // Loaded early because case 0 reads the scheduler settings from it and SaveCfg
                // later writes them back.
                _updateTaskConfig.Load();

                var ignoreDoubleStart = cmdLine.ParamExists("ignore-double-start-check");

                // Apply culture-specific formatting to all WPF/XAML-displayed controls
                System.Windows.FrameworkElement.LanguageProperty.OverrideMetadata(
                    typeof(System.Windows.FrameworkElement),
                    new System.Windows.FrameworkPropertyMetadata(
                        XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

                // && binds tighter than ||, so three shapes pass: no arguments; any recognised
                // mode with any number of arguments; or exactly one argument in mode 0 that is the
                // ignore switch. Example: args {"x"} gives mode 0, length 1 and no ignore switch,
                // so the process exits.
                if (args.Length == 0 || _mode > 0 || args.Length == 1 && _mode == 0 && ignoreDoubleStart)
                {
                    // Don't start App if office is already installed
                    DOffice.IsOfficeInstalledExit(DConfiguration.SysInstallDir);

                    // Only plain mode 0 without the override runs the check that exits when the
                    // program is already running.
                    if (ignoreDoubleStart == false && _mode == 0)
                    {
                        // Don't start App if is already started
                        DSystem.IsAppStartedExit();
                    }

                    // Must run before any control is touched below. The event wiring it sets up
                    // means later assignments already fire handlers.
                    InitializeComponent();

                    DDialog.SetLayout(this, true, false);

                    this.BackColor = SystemColors.Control;

                    // Only the accessibility flag of the checkbox is cleared here. Its visibility
                    // and enabled state are unchanged.
                    if (System.Windows.SystemParameters.WorkArea.Width < 1600)
                    {
                        this.NotificationCenterWindow.IsAccessible = false;
                    }

                    customerLoginName.Text = DConfiguration.SysCustomerLogin;
                    // Created before the mode switch because assigning SelectedIndex, radio
                    // buttons and the module text below raises handlers that read it.
                    _licenseQuery = new LicenseQuery();

                    // Only modes 0 and 3 have a case. Modes 2 and 4 skip all field loading.
                    switch (_mode)
                    {
                        case 0:
                            _progressbar2 = new DProgressbar(this.tabDb, 16, 264, 608);

                            label14.Font = new Font(label14.Font, FontStyle.Bold);
                            // This can raise tabcontrol_SelectedIndexChanged, which reads
                            // _licenseQuery and, on the database tab, measures the database size.
                            tabcontrol.SelectedIndex = DConfiguration.SysSelectedConfigTab;
                            defmodule.Checked = DConfiguration.SysShowDefaultModule;
                            NotificationCenterWindow.Checked = DConfiguration.SysNotificationCenterOwnWindow;

                            tooltips.Checked = DConfiguration.SysTooltips;
                            // Applies the tooltip setting at once, so tooltips already follow the
                            // stored choice on the first view.
                            tooltip.Active = tooltips.Checked;

                            newsdlg.Checked = DConfiguration.SysNewsDlg;
                            tipdlg.Checked = DConfiguration.SysTipDlg;
                            backupdlg.Checked = DConfiguration.SysBackupDlg;

                            // workaround zur Sicherstellung eines TextChanged-Events
                            dbdir.Text = "@";

                            // A TextBox raises TextChanged only when the text differs. Because "@"
                            // was set first, the stored path always triggers dbdir_TextChanged,
                            // and the reset, move and compress buttons get their state even for an
                            // empty path.
                            dbdir.Text = DConfiguration.SysDbDirUnexpanded;
                            // Splits "server:alias" at the first colon. Example: "srv:lohn" gives
                            // pos 3, alias "lohn" and server "srv". Without a colon pos is -1, so
                            // the alias takes the whole string and the server gets Substring(0,
                            // 0), which is empty.
                            int pos = DConfiguration.SysDbNameForServerUnexpanded.IndexOf(':');
                            string dbname =
                                DConfiguration.SysDbNameForServerUnexpanded.Substring(pos + 1,
                                                                                      DConfiguration
                                                                                          .SysDbNameForServerUnexpanded
                                                                                          .Length - pos - 1);
                            DbAliases.Text = dbname;
                            // Setting the server name raises the async DbServerName_TextChanged,
                            // which tries to fetch the alias list from that host.
                            DbServerName.Text = DConfiguration.SysDbNameForServerUnexpanded.Substring(0, Math.Max(pos, 0));
                            // The alias list, once filled by DbServerName_TextChanged, ends with
                            // the current text, so the last index selects the stored alias. With
                            // an empty list this assigns -1.
                            DbAliases.SelectedIndex = DbAliases.Items.Count - 1;

                            DbUserName.Text = DConfiguration.SysDbUserName;
                            DbUserPwd.Text = DConfiguration.SysDbUserPassword;
                            (DConfiguration.SysDbType == DDatabaseType.Firebird ? DbTypeServer : DbTypeEmbedded)
                                .Checked = true;

                            // The checkbox has the opposite meaning of the stored flag: checked
                            // means the Windows task scheduler is not used.
                            chkTaskCompatibility.Checked = !_updateTaskConfig.UseTaskScheduler;
                            // Goes through _intervalToIndex. An interval missing from that map
                            // throws, and the constructor's catch then ends the process.
                            SetCheckInterval(cmbUpdateCheckInterval, _updateTaskConfig.UpdateCheckInterval);
                            SetCheckInterval(cmbNewsCheckInterval, _updateTaskConfig.InfoCheckInterval);

                            contimeout.Text = DConfiguration.SysConnectionTimeout.ToString();

                            chkSendUsingHttp.Checked = DConfiguration.OluempUseHttpInsteadOfHttps;

                            // Raises proxytype_SelectedIndexChanged, which enables the four proxy
                            // fields only for a type other than index 0.
                            proxytype.SelectedIndex = DConfiguration.SysProxyType;
                            proxyserver.Text = DConfiguration.SysProxyServer;
                            proxyport.Text = DConfiguration.SysProxyPort.ToString();
                            proxyuser.Text = DConfiguration.SysProxyUser;
                            proxypwd.Text = DConfiguration.SysProxyPwd;

                            chkReceiveGkvMessages.Checked = DConfiguration.SysGetRueckmeldungen;
                            chkGetELStAM.Checked = DConfiguration.SysGetELSTAM;

                            chkAlwaysUseItskKomServer.Checked = DConfiguration.OfficeUseItsgKomServer;
                            chkAllowLockedDbBackup.Checked = DConfiguration.SysDbAllowLockedDbBackup;
                            chkResetReportPreviewWindow.Checked = DConfiguration.OfficeResetWindowSettingsForReportsOnAppStart;
                            chkDaoFuckYou.Checked = DConfiguration.SysDaoFuckYou;
                            chkDbOptimize.Checked = DConfiguration.SysDbOptimized;
                            chkCertAskForException.Checked = DConfiguration.SysCertAskForException;
                            chkAllowBackgroundComm.Checked = DConfiguration.OfficeAllowBackgroundCommunication;

                            this.checkBoxHinweisAnzeigen.Checked = DConfiguration.SysBSDHinweisAnzeigen;

                            chkSkipCertificateValidation.Checked = DConfiguration.OluempSkipCertificateValidation;
                            chkUseComputerName.Checked = DConfiguration.UseMachineNameAsHardwareId;

                            chkManagePrinterSettings.Checked = DConfiguration.OfficePrinterConfigurationEnable;

                            // The SQL Server page shows the same stored user, password, server
                            // string and directory as the Firebird page. The server box therefore
                            // receives the full "server:alias" text.
                            txtSqlServerUid.Text = DConfiguration.SysDbUserName;
                            txtSqlServerPwd.Text = DConfiguration.SysDbUserPassword;
                            txtSqlServerServer.Text = DConfiguration.SysDbNameForServerUnexpanded;
                            txtSqlServerDb.Text = DConfiguration.SysDbNameUnexpanded;
                            txtSqlServerDbPath.Text = DConfiguration.SysDbDirUnexpanded;

                            // Checking a radio button raises its CheckedChanged handler, which
                            // runs ActivateDbType and sets which fields are enabled for the stored
                            // type.
                            switch (DConfiguration.SysDbType)
                            {
                                case DDatabaseType.Embedded:
                                    DbTypeEmbedded.Checked = true;
                                    tcDbType.SelectedIndex = 0;
                                    break;
                                case DDatabaseType.Firebird:
                                    DbTypeServer.Checked = true;
                                    tcDbType.SelectedIndex = 0;
                                    break;
                                case DDatabaseType.SqlServerNetwork:
                                    rbtnSqlServerNetwork.Checked = true;
                                    tcDbType.SelectedIndex = 1;
                                    break;
                                case DDatabaseType.SqlServerLocalDb:
                                    rbtnSqlServerLocalDb.Checked = true;
                                    tcDbType.SelectedIndex = 1;
                                    break;
                            }

                            // Must come after InitializeComponent because it moves the two track
                            // bars and refreshes their labels.
                            LoadWorkspaceSize();
                            break;
                        // System-info mode disposes every tab except tabSys and leaves only OK,
                        // moved to the right-hand slot.
                        case 3:
                            Text = DOffice.MainTitle + " - Systeminfo";
                            tabMain.Dispose();
                            tabDb.Dispose();
                            tabNetwork.Dispose();
                            tabKey.Dispose();
                            label14.Font = new Font(label14.Font, FontStyle.Bold);
                            btnOK.Left = 496;
                            btnCancel.Visible = false;
                            btnApply.Visible = false;
                            break;
                    }

                    // Runs in every mode. It removes the SQL Server page when that database type
                    // is not allowed.
                    UpdateDbPages();

                    // allgemein
                    if (_mode < 3)
                    {
                        // Remaining modes above 0 but below 3 dispose everything except the
                        // license tab.
                        if (_mode > 0)
                        {
                            // wenn Programm über Verknüpfung administriert
                            Text = DOffice.MainTitle + " - Modulfreischaltung";

                            tabMain.Dispose();
                            tabDb.Dispose();
                            tabNetwork.Dispose();
                            tabSys.Dispose();

                            btnOK.Left = 312;
                            btnCancel.Left = 496;
                            btnApply.Visible = false;
                        }

                        // Filled in every mode below 3, including the license-only view, from the
                        // query created above.
                        label20.Text = GetModuleInfo();
                    }
                }
                else
                {
                    Environment.Exit(0);
                }
            }
            catch (Exception e)
            {
                // Shows the message as content and the full exception text as expanded details
                // before exiting.
                TaskDialogInterop.TaskDialog.Show(new TaskDialogInterop.TaskDialogOptions
                {
                    AllowDialogCancellation = true,
                    MainIcon = TaskDialogInterop.VistaTaskDialogIcon.Error,
                    MainInstruction = "Fehler bei der Initialisierung des Konfigurationsprogramms",
                    Title = "Initialisierungsfehler",
                    ExpandedInfo = e.ToString(),
                    Content = e.Message,
                    CommonButtons = TaskDialogInterop.TaskDialogCommonButtons.Close,
                });

                Environment.Exit(1);
            }

            // Cleared only after loading, so chkSendUsingHttp_CheckedChanged stays silent while
            // stored values are applied.
            _initializing = false;
        }

        /// <summary>
        /// IsSqlServerAllowed false removes the SQL Server page; otherwise both database pages
        /// stay.
        /// </summary>
        private void UpdateDbPages()
        {
            if (!DApplicationModeInfo.IsSqlServerAllowed)
            {
                tcDbType.TabPages.Remove(tpSqlServer);
            }
        }

        /// <summary>
        /// The combo box must have a selection. Index -1 has no entry in the map and would throw.
        /// </summary>
        private CheckInterval GetCheckInterval(ComboBox cmb)
        {
            return _indexToInterval[cmb.SelectedIndex];
        }

        private void SetCheckInterval(ComboBox cmb, CheckInterval interval)
        {
            cmb.SelectedIndex = _intervalToIndex[interval];
        }

        private static string BuildEveDbPath(string officeDbPath)
        {
            return Path.Combine(Path.Combine(Path.Combine(officeDbPath, "Elster"), "Eve"), "eve.db");
        }

        /// <summary>
        /// Both branches of the license check leave _machineInfo set and the hardware ID shown. The
        /// database size is measured only when the form opens on the database tab, because tab
        /// changes handle the other case.
        /// </summary>
        private void Config_Shown(object sender, EventArgs e)
        {
            if (this.tabcontrol.SelectedTab == this.tabDb)
            {
                UpdateDbSize();
            }

            var intervalConfig = new LicenseQueryInterval();
            var now = DateTime.Now;
            // A fresh license check runs at most once per daily interval, measured from
            // LicenseLastQuery.
            if (intervalConfig.IsQueryRequired(now, DLicenseQueryInterval.Daily, DConfiguration.LicenseLastQuery))
            {
                ValidateLicenses(now);
            }
            else
            {
                _machineInfo = new MachineInformation(this.chkUseComputerName.Checked);
                MachineHardwareId.Text = _machineInfo.ToString();
            }

            // A failed repair is reported in a message box, and the form stays open.
            if (_regRepair)
            {
                try
                {
                    RepairRegistry();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs UpdateLicenses on the progress dialog's worker thread. The dialog's cancel flag is
        /// not tied to the token, so the timer below forwards it. The result dialogs are marshalled
        /// back to the UI thread with Invoke.
        /// </summary>
        private void ValidateLicenses(DateTime now)
        {
            var progress =
                new ProgressDialog
                {
                    CancellationText = "Überprüfung wird abgebrochen...",
                    Text = "Lizenz-Überprüfung",
                    ProgressBarStyle = Ookii.Dialogs.ProgressBarStyle.MarqueeProgressBar,
                    ShowCancelButton = true,
                    Description = "Überprüfung auf abgelaufene oder ungültige Lizenzen",
                    WindowTitle = DOffice.Product
                };
            var ctsWinforms = new CancellationTokenSource();
            // Runs on the UI thread every 100 ms and turns a pending cancel in the dialog into a
            // cancelled token for the worker.
            var timer = new System.Windows.Forms.Timer {Interval = 100};
            timer.Tick += (s, args) =>
            {
                if (progress.CancellationPending)
                {
                    ctsWinforms.Cancel();
                }
            };
            timer.Start();
            progress.DoWork += (s, args) =>
            {
                // Built before the try block, so the completed handler can show the hardware ID
                // even when the update fails or is cancelled.
                _machineInfo = new MachineInformation(this.chkUseComputerName.Checked);

                try
                {
                    // Wait wraps task failures in an AggregateException, so the inner exception
                    // type decides below whether the user sees an error.
                    Program.UpdateLicenses(_machineInfo, ctsWinforms.Token).Wait();
                    // Stamped only after success, so a cancelled or failed check runs again the
                    // next time the form opens.
                    DConfiguration.LicenseLastQuery = now;
                }
                catch (OperationCanceledException)
                {
                }
                catch (AggregateException ex)
                {
                    var wasAnOperationCanceledException = ex.InnerException is OperationCanceledException;
                    var wasAnSemaphoreFullException = ex.InnerException is SemaphoreFullException;
                    // Cancellation and a full semaphore are ignored silently; every other inner
                    // exception is shown with its full text.
                    if (!wasAnOperationCanceledException && !wasAnSemaphoreFullException)
                    {
                        Invoke(new Action(() =>
                        {
                            var inner = ex.InnerException;
                            using (var dlg =
                                new TaskDialog
                                {
                                    MainInstruction =
                                        "Fehler bei der Lizenz-Prüfung",
                                    Content = inner.Message,
                                    ExpandedInformation = inner.ToString(),
                                    MainIcon = TaskDialogIcon.Error,
                                    WindowTitle = "Lizenz-Prüfungsfehler",
                                    Buttons = {new TaskDialogButton(ButtonType.Ok)}
                                })
                            {
                                dlg.ShowDialog(this);
                            }
                        }));
                    }
                }
            };
            // Disposes the polling timer, then brings the form back to the front and refreshes the
            // hardware ID on the UI thread.
            progress.RunWorkerCompleted += (s, args) =>
            {
                timer.Dispose();
                Invoke(new Action(() =>
                {
                    Activate();
                    MachineHardwareId.Text = _machineInfo.ToString();
                }));
            };
            progress.ShowDialog(this);
        }

        private void tabcontrol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.tabcontrol.SelectedTab == this.tabDb)
            {
                // The network radio is enabled when there is more than one seat or the "nw" module
                // is licensed. Example: one seat without "nw" disables it.
                var server = _licenseQuery.Seats > 1;
                var network = _licenseQuery.HasModule("nw");
                this.DbTypeServer.Enabled = server || network;

                UpdateDbSize();
            }
        }

        /// <summary>
        /// Disables the whole form, shows the wait cursor and blocks closing. Each false call must
        /// be followed by a true call, or the form can never be closed.
        /// </summary>
        private void SetDlgstyle(bool enabled)
        {
            _inProgress = !enabled;
            this.Enabled = enabled;
            this.Cursor = enabled ? Cursors.Default : Cursors.WaitCursor;
        }

        /// <summary>
        /// Seeds the dialog with the stored ARGB value. OK writes the new colour at once, so Cancel
        /// on the main form does not undo it.
        /// </summary>
        private void btnColor_Click(object sender, EventArgs e)
        {
            // Colordialog anzeigen
            var bgcolor = DConfiguration.SysBgColor;
            var colorDlg = new ColorDialog()
            {
                FullOpen = true,
                Color = Color.FromArgb(bgcolor)
            };
            if (colorDlg.ShowDialog() == DialogResult.OK)
            {
                DConfiguration.SysBgColor = colorDlg.Color.ToArgb();
            }
        }

        /// <summary>
        /// Written immediately, without waiting for OK or Apply.
        /// </summary>
        private void btnDefcolor_Click(object sender, EventArgs e)
        {
            // Farbe auf Standard setzen
            DConfiguration.SysBgColor = 13753567;
        }

        private void btnSetAccessCtrl_Click(object sender, EventArgs e)
        {
            // Non-admins get only a warning. For admins the form is locked while the access rights
            // are set.
            if (DSystem.IsAdmin())
            {
                SetDlgstyle(false);
                if (DOffice.SetOfficeAccessControl())
                {
                    DDialog.MsgInfo("Die Zugriffsberechtigungen auf die Verzeichnisstruktur und die Registrypfade " +
                                     $"von {DOffice.Product} wurden gesetzt.");
                }
                else
                {
                    DDialog.MsgWarning("Es konnten nicht alle Zugriffsberechtigungen gesetzt werden.");
                }

                SetDlgstyle(true);
            }
            else
            {
                DDialog.MsgWarning("Diese Funktion kann nur von Windows-Administratoren vorgenommen werden.");
            }
        }

        /// <summary>
        /// Measures the configured database folder, not the text in dbdir. It counts *.mdb and
        /// *.fdb files at the top level plus both Elster subfolders recursively.
        /// </summary>
        private void UpdateDbSize()
        {
            label02.Text = "Datenbankgröße: ";
            // Repaints the label before the slow file enumeration, so the old size is not left on
            // screen.
            Update();

            Cursor = Cursors.WaitCursor;
            var files = new DFileCollection();

            files.AddFiles(DConfiguration.SysDbDir, "*.mdb");
            files.AddFiles(DConfiguration.SysDbDir, "*.fdb");
            // Plain concatenation expects SysDbDir to end with a separator. Example: "C:\Db\"
            // gives "C:\Db\Elster\psa".
            files.AddFiles(DConfiguration.SysDbDir + @"Elster\psa", true);
            files.AddFiles(DConfiguration.SysDbDir + @"Elster\Eve", true);

            label02.Text += DFormat.ToFileSize(files.Filesize);
            Cursor = Cursors.Default;
        }

        private void dbdir_TextChanged(object sender, EventArgs e)
        {
            // Reset and compress follow path validity. Move also needs the full path, with a
            // separator added, to differ from the current folder, ignoring case. Example: "c:\db"
            // with current "C:\Db\" disables move. && stops GetFullPath from running on an invalid
            // path.
            btnResetDb.Enabled = DFile.IsPathValid(dbdir.Text);
            btnMoveDb.Enabled = btnResetDb.Enabled &&
                                 !DFile.AddDirSeparator(Path.GetFullPath(dbdir.Text)).Equals(
                                     DConfiguration.SysDbDir,
                                     StringComparison.OrdinalIgnoreCase);
            btnCompressDb.Enabled = btnResetDb.Enabled;
        }

        private void btnDbDir_Click(object sender, EventArgs e)
        {
            var fileDlg = new FolderBrowserDialog {SelectedPath = dbdir.Text};
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                // The separator is added so the move and reset handlers, and their comparisons
                // with SysDbDir, see one form of the path.
                dbdir.Text = DFile.AddDirSeparator(fileDlg.SelectedPath);
            }
        }

        private void btnMoveDb_Click(object sender, EventArgs e)
        {
            // Returns when elevation is needed but cannot be obtained, before any check or prompt.
            if (!Program.CanStartAsAdmin())
            {
                return;
            }

            // Writing the normalised path back raises dbdir_TextChanged again. The unexpanded form
            // is what gets stored, and the expanded form is used for file work.
            string dir = DFile.AddDirSeparator(Path.GetFullPath(dbdir.Text));
            dbdir.Text = dir;
            string expandedDir = Environment.ExpandEnvironmentVariables(dir);
            // Runs in this order: the target drive must exist, the main program must not be
            // running, the Elster folder must be writable, and the user must confirm. The first
            // failure stops the move.
            if (DriveExistsMsg(expandedDir) && !DOffice.IsOfficeStartedMsg() &&
                DOffice.CanWriteElsterDirMsg() &&
                DDialog.MsgYesNo(String.Format("Möchten Sie die Datenbanken wirklich nach {0} verschieben?",
                                                 expandedDir)))
            {
                // Asks about overwriting only if the target already holds the Firebird database
                // file or "lohn000000.mdb". Otherwise the left side of || is true and no question
                // is asked.
                if (!File.Exists(FbUtil.GetFbDbFileName(expandedDir)) &&
                    !File.Exists(expandedDir + "lohn000000.mdb") ||
                    DDialog.MsgYesNo(
                        "Das Verzeichnis " + expandedDir +
                        " enthält bereits Datenbanken. Sollen die bestehenden Dateien überschrieben werden?"))
                {
                    var old = new DFileCollection();

                    old.AddFiles(DConfiguration.SysDbDir, true);
                    // The size of the whole current folder, counted recursively, must be strictly
                    // below the free space on the target drive.
                    if (old.Filesize < new DriveInfo((expandedDir)).AvailableFreeSpace)
                    {
                        SetDlgstyle(false);
                        // The new path is stored and a restart is requested only when both the
                        // folder creation and the move succeed.
                        if (DFile.CreateDir(expandedDir) && DFile.MoveDir(DConfiguration.SysDbDir, expandedDir,
                                                                            new DProgress(_progressbar2, 0, 50)))
                        {
                            SetDbPath(dir);
                            DOffice.RestartOfficeMsg("Der Datenbankpfad wurde geändert.");
                        }
                        else
                        {
                            DDialog.MsgWarning(ErrorMoveDb);
                        }

                        SetDlgstyle(true);
                        // Returns the shared bar to empty, ready for the next operation.
                        _progressbar2.Value = 0;
                    }
                    else
                    {
                        DDialog.MsgWarning(ErrorFreeSpace);
                    }
                }
            }
        }

        private void SetDbPath(string dbDir)
        {
            // Returns without any change when the separator-terminated path equals SysDbDir
            // exactly; the comparison is case-sensitive. Otherwise it stores the unexpanded path
            // and writes the registry dbpath value.
            dbDir = DFile.AddDirSeparator(dbDir);
            if (DConfiguration.SysDbDir == dbDir)
            {
                return;
            }

            DConfiguration.SysDbDirUnexpanded = dbDir;
            SetRegValues(new Dictionary<string, string>()
            {
                { RegDbPath, dbDir }
            });
        }

        /// <summary>
        /// Any exception, such as access denied for a machine-wide key without elevation, makes
        /// this return false instead of throwing.
        /// </summary>
        private bool TrySetRegValues(Dictionary<string, string> regValues)
        {
            try
            {
                Program.SetRegistryValues(regValues);

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Tries a direct write first. On failure it launches an elevated copy with one quoted
        /// "-x:key=value" argument per entry, separated by spaces.
        /// </summary>
        private void SetRegValues(Dictionary<string, string> regValues)
        {
            if (TrySetRegValues(regValues))
            {
                return;
            }

            var args = new StringBuilder();
            foreach (var regValue in regValues)
            {
                if (args.Length != 0)
                {
                    args.Append(" ");
                }
                var value = regValue.Value;
                // Doubles a trailing backslash so it does not escape the closing quote under
                // Windows argument parsing. Example: "C:\Db\" becomes "-x:...=C:\Db\\" and arrives
                // as C:\Db\.
                if (value.EndsWith("\\"))
                {
                    value += "\\";
                }

                var key = regValue.Key;
                args.AppendFormat("\"-x:{0}={1}\"", key, value);
            }

            Program.StartAsAdmin(args.ToString());
        }

        private void btnResetDb_Click(object sender, EventArgs e)
        {
            if (!Program.CanStartAsAdmin())
            {
                return;
            }

            string dir = DFile.AddDirSeparator(Path.GetFullPath(dbdir.Text));
            dbdir.Text = dir;
            // Checks the drive, the running program and the Elster folder as the move does. The
            // confirmation warns that current data will be replaced by the empty database.
            if (DriveExistsMsg(dir) && !DOffice.IsOfficeStartedMsg() && DOffice.CanWriteElsterDirMsg() &&
                DDialog.MsgYesNo(
                    "Bitte beachten Sie, dass die derzeitigen Daten durch das Einspielen der Leerdatenbank überschrieben werden. Wollen Sie fortfahren?"))
            {
                SetDlgstyle(false);

                try
                {
                    // Alle Kasten sichern
                    var dynKasts = new DFileCollection();
                    dynKasts.AddDynDbs(true);

                    // Removes the dynamic databases, creates a fresh Firebird database and deletes
                    // the client MDB, creating its folder first. None of these steps take the path
                    // from the text box.
                    DOffice.DelDynDbs(true);

                    FbUtil.CreateDatabase();

                    Directory.CreateDirectory(Path.GetDirectoryName(DOffice.ClientMdbFileName));
                    File.Delete(DOffice.ClientMdbFileName);

                }
                catch (Exception ex)
                {
                    // Errors are shown and not rethrown, so the finally block always refreshes the
                    // size and unlocks the form.
                    DDialog.MsgError(ex.Message);
                }
                finally
                {
                    UpdateDbSize();
                    SetDlgstyle(true);
                    _progressbar2.Value = 0;
                }
            }
        }

        private bool DriveExistsMsg(string dir)
        {
            // Only the root of the path is tested. Example: "X:\Data\" fails when drive X:\ does
            // not exist, shows the move error and returns false.
            if (Directory.Exists(Path.GetPathRoot(dir)))
            {
                return true;
            }

            DDialog.MsgWarning(ErrorMoveDb);
            return false;
        }

        /// <summary>
        /// Deletes the client MDB and rebuilds it from the database file named by the text box. The
        /// rebuild runs on a Task while the UI thread pumps messages every 10 ms, so the progress
        /// bar repaints while the form is disabled.
        /// </summary>
        private void btnCompressDb_Click(object sender, EventArgs e)
        {
            if (!DOffice.IsOfficeStartedMsg())
            {
                SetDlgstyle(false);
                string dbname = FbUtil.GetFbDbFileName(dbdir.Text);
                File.Delete(DOffice.ClientMdbFileName);
                var progress = new DProgress(_progressbar2, 0, 100);
                var task = new Task(() => DbUtils.CreateClientMdb(dbname, true, progress));

                task.Start();
                try
                {
                    while (!task.Wait(10))
                    {
                        Application.DoEvents();
                    }
                }
                catch (AggregateException ex)
                {
                    // A failure inside the task arrives through Wait as an AggregateException, and
                    // only its inner message is shown.
                    DDialog.MsgError(ex.InnerException.Message);
                }

                UpdateDbSize();
                SetDlgstyle(true);

                _progressbar2.Value = 0;
            }
        }

        private void proxytype_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the no-proxy entry. Any other type sets this true and enables the four
            // proxy fields.
            var connectionDirect = proxytype.SelectedIndex > 0;
            proxyserver.Enabled = connectionDirect;
            proxyport.Enabled = connectionDirect;
            proxyuser.Enabled = connectionDirect;
            proxypwd.Enabled = connectionDirect;
        }

        private void btnTestCon_Click(object sender, EventArgs e)
        {
            btnTestCon.Enabled = false;
            Cursor = Cursors.WaitCursor;

            WebProxy webProxy = null;

            // A proxy is built only when a type is chosen and a server is entered. A null proxy
            // makes the request connect without any proxy.
            if (proxytype.SelectedIndex > 0 && proxyserver.Text != "")
            {
                // The port is converted with bounds 1 and 65535, and the value used is written
                // back to the field.
                int port = DFormat.ToInt(proxyport.Text, 1, 65535);
                proxyport.Text = port.ToString();
                webProxy = new WebProxy(proxyserver.Text, port);
                if (proxyuser.Text != "")
                {
                    // Credentials are attached only when a user name is entered. The password
                    // alone is not used.
                    webProxy.Credentials = new NetworkCredential(proxyuser.Text, proxypwd.Text);
                }
            }

            using (new SslCertificateGuard(chkSkipCertificateValidation.Checked))
            {
                var httpReq = WebRequest.Create("http://www.google.de");

                httpReq.Proxy = webProxy;
                // Uses the saved timeout, not the text box. Example: an unsaved "10" with a stored
                // 30 gives 30000 ms.
                httpReq.Timeout = DConfiguration.SysConnectionTimeout * 1000;

                try
                {
                    // Any exception, including a timeout or a proxy refusal, leads to the same
                    // warning.
                    httpReq.GetResponse();
                    DDialog.MsgInfo("Der Verbindungstest war erfolgreich.");
                }
                catch
                {
                    DDialog.MsgWarning("Es konnte keine Verbindung zum Internet aufgebaut werden. Bitte korrigieren Sie ggf. Ihre Proxy-Server-Einstellungen.");
                }
            }

            btnTestCon.Enabled = true;
            Cursor = Cursors.Default;
        }

        private string GetModuleInfo()
        {
            // Without an active license a fixed explanation of the restricted, time-unlimited
            // version is shown instead of the module list.
            if (!_licenseQuery.IsActive)
            {
                return "Für diese Programmversion konnte keine gültige Lizenz gefunden werden. Sie arbeiten nun mit einer zeitlich unbefristeten Version, " +
                       "welche einen eingeschränkten Funktionsumfang beinhaltet.\n\n" +
                       "Wenn Sie den vollen Funktionsumfang nutzen wollen, bestellen Sie einfach die entsprechenden Module und aktivieren im Konfigurator dann die freigeschaltete Lizenz.";
            }

            return _licenseQuery.GenerateModuleInfoString();
        }

        /// <summary>
        /// Runs a command line with show state 1, the normal window. FormClosed uses it to start
        /// the main program.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint WinExec(string command, uint winstate);

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Modes below 3 close only when SaveCfg returns true, that is, when no needed
            // elevation was refused. Higher modes close without saving.
            if (_mode < 3)
            {
                if (_mode == 1)
                {
                    DConfiguration.SysLastStart = DateTime.Now;
                }

                if (SaveCfg())
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Closes without saving. Values that other buttons write immediately, such as the
        /// background colour, stay written.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_mode == 1)
            {
                DConfiguration.SysLastStart = DateTime.Now;
            }

            Close();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // Turns tooltips on or off at once, because saving alone does not change the running
            // ToolTip. The save result is ignored, and the form stays open.
            tooltip.Active = tooltips.Checked;
            SaveCfg();
        }

        /// <summary>
        /// Only mode 0 writes settings. Every mode clears the first-start flag and returns true,
        /// except when registry changes need elevation that cannot be obtained.
        /// </summary>
        private bool SaveCfg()
        {
            // allgemeine Einstellungen
            if (_mode == 0)
            {
                var regSettings = new Dictionary<string, string>();
                DDatabaseType dbType;
                // The inner tab picks the engine and its radio button picks the variant, the same
                // rule as SelectedDatabaseType.
                if (tcDbType.SelectedIndex == 0)
                {
                    dbType = DbTypeServer.Checked ? DDatabaseType.Firebird : DDatabaseType.Embedded;
                }
                else
                {
                    dbType = rbtnSqlServerNetwork.Checked
                                 ? DDatabaseType.SqlServerNetwork
                                 : DDatabaseType.SqlServerLocalDb;
                }
                var mustRestartOffice = false;
                string newDbDir;
                switch (dbType)
                {
                    // Example: "D:\Daten" becomes "D:\Daten\" and the database file
                    // "D:\Daten\office.fdb".
                    case DDatabaseType.Embedded:
                        newDbDir = DFile.AddDirSeparator(this.dbdir.Text);
                        DConfiguration.SysDbName = Path.Combine(newDbDir, "office.fdb");
                        break;
                    case DDatabaseType.Firebird:
                        // Example: server "srv" and alias "lohn" give "srv:lohn", the form the
                        // constructor splits again. The database folder stays as stored.
                        var newServerName = this.DbServerName.Text + ":" + this.DbAliases.Text;
                        if (DConfiguration.SysDbNameForServerUnexpanded != newServerName)
                        {
                            DConfiguration.SysDbNameForServerUnexpanded = newServerName;
                        }

                        DConfiguration.SysDbUserName = this.DbUserName.Text;
                        DConfiguration.SysDbUserPassword = this.DbUserPwd.Text;
                        newDbDir = DConfiguration.SysDbDirUnexpanded;
                        DConfiguration.SysDbName = Path.Combine(newDbDir, "office.fdb");
                        break;
                    case DDatabaseType.SqlServerNetwork:
                        // The server box already holds the whole server string, so it is stored as
                        // typed, together with the database name and the credentials.
                        if (DConfiguration.SysDbNameForServerUnexpanded != txtSqlServerServer.Text)
                        {
                            DConfiguration.SysDbNameForServerUnexpanded = txtSqlServerServer.Text;
                        }

                        DConfiguration.SysDbNameUnexpanded = txtSqlServerDb.Text;
                        DConfiguration.SysDbUserName = txtSqlServerUid.Text;
                        DConfiguration.SysDbUserPassword = txtSqlServerPwd.Text;
                        newDbDir = DConfiguration.SysDbDirUnexpanded;
                        break;
                    // Only the database name and folder come from the page. The stored credentials
                    // and server string are left unchanged.
                    case DDatabaseType.SqlServerLocalDb:
                        DConfiguration.SysDbNameUnexpanded = txtSqlServerDb.Text;
                        newDbDir = DFile.AddDirSeparator(txtSqlServerDbPath.Text);

                        break;
                    default:
                        throw new NotSupportedException();
                }

                // Only a changed folder produces the registry dbpath value, compared ignoring case
                // under the current culture.
                if (!string.Equals(DConfiguration.SysDbDir, newDbDir, StringComparison.CurrentCultureIgnoreCase))
                {
                    regSettings.Add(RegDbPath, newDbDir);
                }

                // The values written inside the switch above are already stored when this returns
                // false; the settings below are not.
                if (regSettings.Count != 0 && Program.CanStartAsAdmin() == false)
                {
                    return false;
                }

                DConfiguration.SysSelectedConfigTab = tabcontrol.SelectedIndex;

                DConfiguration.SysShowDefaultModule = defmodule.Checked;
                DConfiguration.SysNotificationCenterOwnWindow = NotificationCenterWindow.Checked;

                DConfiguration.SysTooltips = tooltips.Checked;

                DConfiguration.SysNewsDlg = newsdlg.Checked;
                DConfiguration.SysTipDlg = tipdlg.Checked;
                DConfiguration.SysBackupDlg = backupdlg.Checked;

                // These two values are fixed here whatever the UI shows.
                DConfiguration.SysSendProgram = DSendProgram.KomEuv;

                DConfiguration.SysCrystalReports11 = false;

                DConfiguration.SysDbDirUnexpanded = newDbDir;
                DConfiguration.SysDbType = dbType;

                // Stored as null when the slider is at 100 %, so the default size is kept as the
                // absence of a value.
                DConfiguration.SysWorkspaceHeight = GetWorkspaceHeight();
                DConfiguration.SysWorkspaceWidth = GetWorkspaceWidth();

                _updateTaskConfig.UseTaskScheduler = !this.chkTaskCompatibility.Checked;
                _updateTaskConfig.UpdateCheckInterval = GetCheckInterval(this.cmbUpdateCheckInterval);
                _updateTaskConfig.InfoCheckInterval = GetCheckInterval(this.cmbNewsCheckInterval);

                // A result of 0 becomes 30 seconds. The same value goes to the configuration and
                // to the update task configuration through the chained assignment.
                var connectionTimeout = DFormat.ToInt(contimeout.Text);
                if (connectionTimeout == 0)
                {
                    connectionTimeout = 30;
                }
                DConfiguration.SysConnectionTimeout =
                    _updateTaskConfig.ConnectionTimeout = connectionTimeout;

                // The change flag is read before Save, and the scheduler task below is refreshed
                // only when it was set.
                var updateSchedulerChanged = _updateTaskConfig.IsChanged;
                _updateTaskConfig.Save();

                DConfiguration.SysDaoFuckYou = chkDaoFuckYou.Checked;
                DConfiguration.SysDbOptimized = chkDbOptimize.Checked;
                DConfiguration.SysCertAskForException = chkCertAskForException.Checked;
                DConfiguration.OfficeAllowBackgroundCommunication = chkAllowBackgroundComm.Checked;

                // True whenever a proxy type other than index 0 is chosen. Credentials count as
                // needed when either the user or the password is not blank.
                var connectionDirect = this.proxytype.SelectedIndex != 0;
                var port = DFormat.ToInt(this.proxyport.Text, 1, 65535);
                var useCredentials = !string.IsNullOrWhiteSpace(this.proxyuser.Text) ||
                    !string.IsNullOrWhiteSpace(this.proxypwd.Text);

                // Compares all seven proxy values with the stored ones before overwriting them.
                // Any difference adds the three machine-wide proxy registry values.
                var proxyConfigChanged =
                    connectionDirect != DConfiguration.SysProxyEnabled ||
                     DConfiguration.SysProxyType != proxytype.SelectedIndex ||
                     DConfiguration.SysProxyServer != this.proxyserver.Text ||
                     DConfiguration.SysProxyPort != port ||
                     DConfiguration.SysProxyNeedsAuth != useCredentials ||
                     DConfiguration.SysProxyUser != this.proxyuser.Text ||
                     DConfiguration.SysProxyPwd != this.proxypwd.Text;

                DConfiguration.SysProxyEnabled = connectionDirect;
                DConfiguration.SysProxyType = proxytype.SelectedIndex;
                DConfiguration.SysProxyServer = proxyserver.Text;
                DConfiguration.SysProxyPort = port;
                DConfiguration.SysProxyNeedsAuth = useCredentials;
                DConfiguration.SysProxyUser = this.proxyuser.Text;
                DConfiguration.SysProxyPwd = this.proxypwd.Text;

                if (proxyConfigChanged)
                {
                    // Example: server "srv" on port 8080 gives "srv:8080". With no proxy the value
                    // is empty, which clears the old entry.
                    regSettings.Add(@"HKEY_LOCAL_MACHINE\Software\Quanedex\Install\Proxy\Server",
                                            connectionDirect ? string.Format("{0}:{1}", proxyserver.Text, port) : string.Empty);
                    // The user name and password are written only when a proxy and credentials are
                    // both in use; otherwise empty strings replace the old values.
                    regSettings.Add(@"HKEY_LOCAL_MACHINE\Software\Quanedex\Install\Proxy\UserName",
                                            connectionDirect && useCredentials ? proxyuser.Text : string.Empty);
                    regSettings.Add(@"HKEY_LOCAL_MACHINE\Software\Quanedex\Install\Proxy\Password",
                                            connectionDirect && useCredentials ? proxypwd.Text : string.Empty);
                }

                DConfiguration.SysGetRueckmeldungen = this.chkReceiveGkvMessages.Checked;
                DConfiguration.SysGetELSTAM = this.chkGetELStAM.Checked;

                DConfiguration.OfficeUseItsgKomServer = this.chkAlwaysUseItskKomServer.Checked;
                DConfiguration.SysDbAllowLockedDbBackup = this.chkAllowLockedDbBackup.Checked;
                DConfiguration.OfficeResetWindowSettingsForReportsOnAppStart = this.chkResetReportPreviewWindow.Checked;
                DConfiguration.SysBSDHinweisAnzeigen = this.checkBoxHinweisAnzeigen.Checked;

                DConfiguration.OluempUseHttpInsteadOfHttps = this.chkSendUsingHttp.Checked;

                DConfiguration.UseMachineNameAsHardwareId = this.chkUseComputerName.Checked;

                DConfiguration.OfficePrinterConfigurationEnable = this.chkManagePrinterSettings.Checked;
                // Turning printer management off also drops the stored printer configuration.
                if (!this.chkManagePrinterSettings.Checked)
                {
                    DConfiguration.OfficePrinterConfiguration = string.Empty;
                }

                // Only a change of this flag asks for a restart.
                if (DConfiguration.OluempSkipCertificateValidation != this.chkSkipCertificateValidation.Checked)
                {
                    DConfiguration.OluempSkipCertificateValidation = this.chkSkipCertificateValidation.Checked;
                    mustRestartOffice = true;
                }

                if (regSettings.Count != 0)
                {
                    // All collected registry values go in one call, so an elevated relaunch
                    // receives them together.
                    SetRegValues(regSettings);
                }

                // Scheduler and service errors are swallowed, so saving still finishes and the
                // restart prompt below still appears.
                try
                {
                    if (updateSchedulerChanged)
                    {
                        _updateTaskConfig.Save();
                        try
                        {
                            // When updating the task in-process fails, the command-line updater is
                            // started with arguments that update the tasks instead.
                            UpdateTasks.UpdateTaskSchedulerTask(_updateTaskConfig);
                        }
                        catch
                        {
                            var updater = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),"Quanedex.Updater.Command.exe");
                            if (!File.Exists(updater))
                            {
                                // Falls back to an "Updater" folder beside the program folder.
                                // Example: program in "C:\App\Start" tries "C:\App\Start\..."
                                // first, then "C:\App\Updater\...".
                                updater = Path.Combine(Path.GetDirectoryName((Path.GetDirectoryName(updater))), "Updater", "Quanedex.Updater.Command.exe");
                            }

                            Process.Start(updater, "--update-tasks --check-for-updater-").Dispose();
                        }
                    }
                    var svc = new UpdateService();
                    // A running update service is told to reload, so it picks up the saved
                    // intervals without a restart.
                    if (svc.IsServiceRunning)
                    {
                        svc.ReloadConfiguration();
                    }
                }
                catch
                {
                }

                // At most one restart prompt appears, and changed database settings take
                // precedence over the certificate message.
                if (DConfiguration.IsClientMdbUpdateRequired(DConfiguration.SysConfigDir, DConfiguration.SysDbDir))
                {
                    DOffice.RestartOfficeMsg("Die Datenbank-Einstellungen haben sich geändert.");
                }
                else if (mustRestartOffice)
                {
                    DOffice.RestartOfficeMsg("Einige geänderte Einstellungen werden erst nach einem Neustart der Anwendung übernommen.");
                }
            }

            // Set in every mode, including those that save nothing else.
            DConfiguration.SysIsFirstStart = false;
            return true;
        }

        private void Config_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_inProgress)
            {
                // Cancelling the close keeps a running database or license operation from losing
                // its form.
                DDialog.MsgWarning(
                    "Das Programm kann zur Zeit nicht beendet werden. Bitte warten Sie bis der aktuelle Vorgang beendet ist.");
                e.Cancel = true;
            }
        }

        private void Config_FormClosed(object sender, FormClosedEventArgs e)
        {
            // In mode 1, an evaluation license for module "la" first shows DemoStart. Then the
            // import runs, and the main program is started unless this is the first start or it is
            // already running.
            if (_mode == 1)
            {
                var demo = _licenseQuery.GetModuleLicense("la");
                if (demo != null && demo.IsEvaluation)
                {
                    new DemoStart(this.Handle).ShowDialog();
                }

                CreatePerfidiaConfirmFile();

                if (!DConfiguration.SysIsFirstStart && !DOffice.IsOfficeStarted())
                {
                    WinExec(DOffice.FoundOfficeStartExe, 1);
                }
            }
        }

        /// <summary>
        /// Connects, reads the company number from gsab and stops on a failed connection or an
        /// empty number. The insurance-number import then runs with system-modal message boxes, and
        /// the previous message box options are restored in finally.
        /// </summary>
        private void CreatePerfidiaConfirmFile()
        {
            var con = new DDbConnection();
            if (!con.Connect(0))
            {
                return;
            }

            var companynum = con.ExecuteQueryString("SELECT strBetriebsnummer FROM gsab");
            if (companynum == "")
            {
                return;
            }

            var oldSettings = DDialog.DefaultMessageBoxOptions;
            // Adds the system-modal flag, so the import prompts stay in front after the form has
            // closed.
            DDialog.DefaultMessageBoxOptions |= SystemModalOption;

            try
            {
                ProcessEveActions(con, companynum);
            }
            catch (Exception ex)
            {
                DDialog.MsgError(ex.ToString());
            }
            finally
            {
                DDialog.DefaultMessageBoxOptions = oldSettings;
            }
        }

        private void ProcessEveActions(DDbConnection con, String companynum)
        {

            // The factory and connection string come from the shared database helper. The
            // connection is disposed when the import returns.
            var eveDbFactory = GetEveDbFactory();

            using (var eveConn = eveDbFactory.CreateConnection())
            {
                eveConn.ConnectionString = GetEveDbConnectionString();
                ProcessEveImportVersNr(con, eveDbFactory, eveConn);
            }
        }

        /// <summary>
        /// Loads the rows whose note is empty and offers their insurance numbers for the employee
        /// master data in fper. It then writes "Verarbeitet" or "Fehlerhaft" back into each row's
        /// note. Fill opens and closes the connection by itself; the write-back opens it
        /// explicitly.
        /// </summary>
        private void ProcessEveImportVersNr(DDbConnection con, DbProviderFactory eveDbFactory, DbConnection eveConn)
        {
            var eveDataAdapter = eveDbFactory.CreateDataAdapter();
            eveDataAdapter.SelectCommand = eveDbFactory.CreateCommand();
            eveDataAdapter.SelectCommand.Connection = eveConn;
            eveDataAdapter.SelectCommand.CommandText = "SELECT ID, Versicherungsnummer, Vorname, Familienname, Geburtsdatum, Betriebsnummer AS BetriebsNr, Notiz FROM EveSvnr WHERE Notiz IS NULL OR Notiz=''";
            var eveTable = new DataTable();
            try
            {
                var eveCommandBuilder = eveDbFactory.CreateCommandBuilder();
                eveCommandBuilder.DataAdapter = eveDataAdapter;
                eveDataAdapter.UpdateCommand = eveCommandBuilder.GetUpdateCommand();
                eveDataAdapter.Fill(eveTable);
            }
            catch
            {
                // Any failure while building the commands or loading the rows ends the import
                // silently.
                return;
            }

            if (eveTable.PrimaryKey == null || eveTable.PrimaryKey.Length == 0)
            {
                // Uses ID as the key when the loaded schema supplies none.
                eveTable.PrimaryKey = new[] { eveTable.Columns["ID"] };
            }

            if (eveTable.Rows.Count == 0)
            {
                return;
            }

            var employeeInfo = new List<EmployeeFilter>();

            var message = new StringBuilder();

            message.AppendLine("Es liegen SV-Versicherungsnummern für folgende Arbeitnehmer vor:");
            var count = 0;

            // A row whose fields cannot be cast, such as a DBNull name or an unparsable date, is
            // marked "Fehlerhaft" and left out of the prompt. A valid row is marked "Verarbeitet"
            // and listed by name.
            foreach (DataRow eveRow in eveTable.Rows)
            {
                try
                {
                    var forename = (string)eveRow["Vorname"];
                    var surname = (string)eveRow["Familienname"];
                    var birthday = Convert.ToDateTime(eveRow["Geburtsdatum"]);
                    var companyId = (string)eveRow["BetriebsNr"];
                    var policyNumber = (string)eveRow["Versicherungsnummer"];
                    employeeInfo.Add(new EmployeeFilter
                    {
                        Forename = forename,
                        Surname = surname,
                        Birthday = birthday,
                        CompanyId = companyId,
                        PolicyNumber = policyNumber,
                        Row = eveRow
                    });

                    message.AppendLine(string.Format("{0}, {1}", surname, forename));
                    eveRow["Notiz"] = "Verarbeitet";
                    count++;
                }
                catch
                {
                    eveRow["Notiz"] = "Fehlerhaft";
                }
            }

            // With no valid rows the method goes straight to writing the notes. If the user
            // answers No, it returns before the write, so the notes are not saved and the same
            // rows are offered again next time.
            if (count != 0)
            {
                message.AppendLine();
                message.AppendLine("Sollen diese in die Stammdaten übernommen werden?");
                if (!DDialog.MsgYesNo(message.ToString()))
                {
                    return;
                }

                var companyTable =
                    con.ExecuteQuery(
                        "SELECT idx, strBetriebsnummer FROM gfir").Tables[
                            0];
                var companyIds = new Dictionary<string, int>();
                // Maps Betriebsnummer to company idx and skips empty numbers. When a number
                // appears twice, the later row wins.
                foreach (DataRow companyRow in companyTable.Rows)
                {
                    var strBetriebsnummer = Convert.ToString(companyRow["strBetriebsnummer"]);
                    if (!string.IsNullOrEmpty(strBetriebsnummer))
                    {
                        int idx = Convert.ToInt32(companyRow["idx"]);
                        companyIds[strBetriebsnummer] = idx;
                    }
                }

                var queries = new List<string>();
                var employeeTable =
                    con.ExecuteQuery(
                        "SELECT idx, gfir_idx, strNachname, strVorname, strRVN, dtGebdat FROM fper").Tables[
                            0];
                // The sort covers the filter columns that FindEmployees applies as RowFilter
                // values.
                var employeeView = new DataView(employeeTable)
                {
                    Sort = "gfir_idx, strNachname, strVorname, dtGebdat"
                };

                foreach (var filter in employeeInfo)
                {
                    var rows = FindEmployees(filter, employeeView, companyIds);
                    // An entry with no matching employee gets a warning and is skipped. The
                    // entries after it are still processed.
                    if (rows.Length == 0)
                    {
                        DDialog.MsgWarning(string.Format("Der Mitarbeiter {0}, {1} ist im Personalstamm der Firma mit der Betriebsnummer {2} nicht hinterlegt.\nDie Versicherungsnummer wird nicht übernommen.", filter.Surname, filter.Forename, filter.CompanyId));
                        continue;
                    }

                    foreach (var row in rows)
                    {
                        var policyNumber = Convert.ToString(row["strRVN"]);
                        var shouldUpdate = false;
                        // An empty stored number is filled without asking. A different one is
                        // replaced only after the user agrees, and an identical one is left
                        // unchanged.
                        if (!string.IsNullOrEmpty(policyNumber))
                        {
                            if (policyNumber != filter.PolicyNumber)
                            {
                                shouldUpdate = DDialog.MsgYesNo(string.Format("Es ist bereits eine Versicherungsnummer für {0}, {1} hinterlegt.\nSoll diese überschrieben werden?", filter.Surname, filter.Forename));
                            }
                        }
                        else
                        {
                            shouldUpdate = true;
                        }

                        if (shouldUpdate)
                        {
                            // Single quotes in the number are doubled for the SQL literal. The idx
                            // comes straight from the loaded row.
                            var query = $"UPDATE fper SET strRVN='{filter.PolicyNumber.Replace("'", "''")}' WHERE idx={row["idx"]}";
                            queries.Add(query);
                        }
                    }
                }

                // The updates run only after every prompt has been answered.
                foreach (var query in queries)
                {
                    con.ExecuteNonQuery(query);
                }
            }

            // A transaction needs an open connection, so the connection is opened here before the
            // notes are written back and committed.
            eveConn.Open();
            using (var transaction = eveConn.BeginTransaction())
            {
                eveDataAdapter.UpdateCommand.Transaction = transaction;
                eveDataAdapter.Update(eveTable);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Tries four filters from strictest to loosest: company, names and birthday; company and
        /// names; names and birthday; names only. The first filter with any match returns all its
        /// rows. Example: with a known company and a mismatched birthday, the second filter finds
        /// the same-named employees of that company.
        /// </summary>
        private DataRow[] FindEmployees(EmployeeFilter employeeInfo, DataView employeeView, Dictionary<string, int> companyIds)
        {
            var result = new List<DataRow>();

            var queries = new[]
            {
                "gfir_idx={0} AND strNachname='{1}' AND strVorname='{2}' AND dtGebdat=#{3}#",
                "gfir_idx={0} AND strNachname='{1}' AND strVorname='{2}'",
                "strNachname='{1}' AND strVorname='{2}' AND dtGebdat=#{3}#",
                "strNachname='{1}' AND strVorname='{2}'"
            };

            var surname = employeeInfo.Surname.Replace("'", "''");
            var forename = employeeInfo.Forename.Replace("'", "''");
            var birthday = !employeeInfo.Birthday.HasValue ? string.Empty : employeeInfo.Birthday.Value.ToString("MM/dd/yyyy");

            // An unknown company number leaves this null, which skips both filters that use
            // gfir_idx.
            var companyId = !companyIds.ContainsKey(employeeInfo.CompanyId) ? (int?)null : companyIds[employeeInfo.CompanyId];

            foreach (var q in queries)
            {
                if (q.Contains("gfir_idx") && !companyId.HasValue)
                {
                    continue;
                }

                // Fills the placeholders in order: company idx, then the quote-escaped surname and
                // forename, then the birthday text.
                var query = string.Format(q, companyId, surname, forename, birthday);
                employeeView.RowFilter = query;
                if (employeeView.Count == 0)
                {
                    continue;
                }

                foreach (DataRowView row in employeeView)
                {
                    result.Add(row.Row);
                }

                break;
            }

            return result.ToArray();
        }

        private string GetEveDbConnectionString()
        {
            return Common.DbUtil.DatabaseHelper.ConnectionString;
        }

        private DbProviderFactory GetEveDbFactory()
        {
            return Common.DbUtil.DatabaseHelper.GetProvider();
        }

        /// <summary>
        /// Reapplies the current page and radio choice, so enabling that depends on the "nw" module
        /// follows a newly activated license.
        /// </summary>
        private void ActivateDbType()
        {
            ActivateDbType(this.SelectedDatabaseType);
        }

        /// <summary>
        /// First brings the radio button and inner tab in line with the type. Setting an
        /// already-checked radio raises no CheckedChanged, so the calls from the radio handlers
        /// stop here. Then the fields are enabled for that type and license.
        /// </summary>
        private void ActivateDbType(DDatabaseType dbType)
        {
            switch (dbType)
            {
                case DDatabaseType.Embedded:
                    this.DbTypeEmbedded.Checked = true;
                    this.tcDbType.SelectedIndex = 0;
                    break;
                case DDatabaseType.Firebird:
                    this.DbTypeServer.Checked = true;
                    this.tcDbType.SelectedIndex = 0;
                    break;
                case DDatabaseType.SqlServerNetwork:
                    this.rbtnSqlServerNetwork.Checked = true;
                    this.tcDbType.SelectedIndex = 1;
                    break;
                case DDatabaseType.SqlServerLocalDb:
                    this.rbtnSqlServerLocalDb.Checked = true;
                    this.tcDbType.SelectedIndex = 1;
                    break;
            }

            bool network = _licenseQuery.HasModule("nw");

            switch (dbType)
            {
                case DDatabaseType.Embedded:
                case DDatabaseType.Firebird:
                    // Example: Embedded with "nw" disables the server fields, enables reset,
                    // compress and locked backup, and makes the path editable with browse and move
                    // enabled. Firebird reverses this and makes the path read-only.
                    DbServerName.Enabled = DbUserName.Enabled = DbUserPwd.Enabled = dbType == DDatabaseType.Firebird;
                    btnResetDb.Enabled = btnCompressDb.Enabled = chkAllowLockedDbBackup.Enabled = dbType == DDatabaseType.Embedded;
                    var embedded = dbType == DDatabaseType.Embedded;
                    var enableDbPath = embedded && network;
                    dbdir.ReadOnly = !enableDbPath;
                    btnDbdir.Enabled = btnMoveDb.Enabled = enableDbPath;
                    break;
                case DDatabaseType.SqlServerNetwork:
                case DDatabaseType.SqlServerLocalDb:
                    // The network variant enables server and credentials but keeps reset, compress
                    // and locked backup off. LocalDb with "nw" makes the SQL path editable and
                    // enables the shared browse and move buttons.
                    this.txtSqlServerServer.Enabled = this.txtSqlServerUid.Enabled = this.txtSqlServerPwd.Enabled = dbType == DDatabaseType.SqlServerNetwork;
                    this.btnResetDb.Enabled = false;
                    this.btnCompressDb.Enabled = this.chkAllowLockedDbBackup.Enabled = dbType == DDatabaseType.SqlServerLocalDb;
                    var enableSqlDbPath = dbType == DDatabaseType.SqlServerLocalDb && network;
                    this.txtSqlServerDbPath.ReadOnly = !enableSqlDbPath;
                    this.btnDbdir.Enabled = this.btnMoveDb.Enabled = enableSqlDbPath;
                    break;
            }
        }

        /// <summary>
        /// Index 0 is the Firebird page, where the network radio means Firebird and otherwise
        /// Embedded; any other index picks a SQL Server variant from its radio.
        /// </summary>
        private DDatabaseType SelectedDatabaseType
        {
            get
            {
                return this.tcDbType.SelectedIndex == 0
                    ? this.DbTypeServer.Checked ? DDatabaseType.Firebird : DDatabaseType.Embedded
                    : this.rbtnSqlServerNetwork.Checked ? DDatabaseType.SqlServerNetwork : DDatabaseType.SqlServerLocalDb;
            }
        }

        private void DbTypeServer_CheckedChanged(object sender, EventArgs e)
        {
            // Both radios of a pair raise CheckedChanged on one click. Example: clicking Netzwerk
            // makes this handler and the Einzelplatz handler both ask for Firebird, so
            // ActivateDbType runs twice with the same type.
            ActivateDbType(this.DbTypeServer.Checked ? DDatabaseType.Firebird : DDatabaseType.Embedded);
        }

        private void DbTypeEmbedded_CheckedChanged(object sender, EventArgs e)
        {
            ActivateDbType(!this.DbTypeEmbedded.Checked ? DDatabaseType.Firebird : DDatabaseType.Embedded);
        }

        private void btnSearchSqlServerDbPath_Click(object sender, EventArgs e)
        {
            var fileDlg = new FolderBrowserDialog { SelectedPath = this.txtSqlServerDbPath.Text };
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                // The added separator keeps the LocalDb folder in the same form as dbdir before
                // SaveCfg stores it.
                this.txtSqlServerDbPath.Text = DFile.AddDirSeparator(fileDlg.SelectedPath);
            }
        }

        private void rbtnSqlServerNetwork_CheckedChanged(object sender, EventArgs e)
        {
            ActivateDbType(this.rbtnSqlServerNetwork.Checked ? DDatabaseType.SqlServerNetwork : DDatabaseType.SqlServerLocalDb);
        }

        private void rbtnSqlServerLocalDb_CheckedChanged(object sender, EventArgs e)
        {
            ActivateDbType(!this.rbtnSqlServerLocalDb.Checked ? DDatabaseType.SqlServerNetwork : DDatabaseType.SqlServerLocalDb);
        }

        /// <summary>
        /// Runs on every change of the server text. It connects to the typed host on a fixed port,
        /// reads one block of at most 16 KB as ASCII and turns its lines into the alias list. The
        /// current alias text is appended as the last entry and selected.
        /// </summary>
        private async void DbServerName_TextChanged(object sender, EventArgs e)
        {
            using (var client = new TcpClient())
            {
                try
                {
                    await client.ConnectAsync(DbServerName.Text, 7253);
                }
                catch (SocketException)
                {
                    // When the host cannot be reached, the list is unbound but the typed alias
                    // text is restored, so the alias stays as entered.
                    var aliases = DbAliases.Text;
                    DbAliases.DataSource = null;
                    DbAliases.Text = aliases;

                    return;
                }

                var buffer = new byte[1024 * 16];
                var received = client.GetStream().Read(buffer, 0, buffer.Length);
                var aliasResult = Encoding.ASCII.GetString(buffer, 0, received);
                // Removes one trailing newline and then trims carriage returns per line. Example:
                // "a\r\nb\n" gives {"a","b"}, then {"a","b",current}.
                if (aliasResult.Length > 0 && aliasResult[aliasResult.Length - 1] == '\n')
                    aliasResult = aliasResult.Substring(0, aliasResult.Length - 1);
                var aliasLines =
                    aliasResult.Split(new[] {'\n'})
                               .Select(x => x.TrimEnd(new[] {'\r'}))
                               .ToArray();

                Array.Resize(ref aliasLines, aliasLines.Length + 1);

                var currentText = DbAliases.Text;
                aliasLines[aliasLines.Length - 1] = currentText;

                DbAliases.DataSource = aliasLines;

                var i = 0;
                // Selects the first entry equal to the current text, which may be a server entry
                // before the appended copy.
                foreach (var item in DbAliases.Items)
                {
                    if ((string)item == currentText)
                    {
                        DbAliases.SelectedIndex = i;
                        return;
                    }

                    i++;
                }
            }
        }

        private void DbServerName_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Missing stored sizes mean the defaults. The slider value is 10 * size / default with
        /// integer division. Example: width 1350 gives 15, which is 150 %. The track bars only
        /// accept 10 to 20, so this holds for widths 900 to 1889 and heights 650 to 1364.
        /// </summary>
        private void LoadWorkspaceSize()
        {
            var width = DConfiguration.SysWorkspaceWidth ?? DefaultUiWidth;
            var height = DConfiguration.SysWorkspaceHeight ?? DefaultUiHeight;
            track_uiScaleX.Value = 10 * width / DefaultUiWidth;
            // Called by hand to refresh the percentage and pixel label for the value just set.
            track_uiScaleX_Scroll(this, EventArgs.Empty);

            track_uiScaleY.Value = 10 * height / DefaultUiHeight;
            track_uiScaleY_Scroll(this, EventArgs.Empty);
        }

        private Tuple<int, int> GetWorkspaceWidthInfo()
        {
            var uiScaleXp = track_uiScaleX.Value * 10;
            // Example: slider 13 gives 130 % and 900 * 130 / 100 = 1170 px.
            var uiScaleXTargetPixels = DefaultUiWidth * uiScaleXp / 100;

            return Tuple.Create(uiScaleXp, uiScaleXTargetPixels);
        }

        private int? GetWorkspaceWidth()
        {
            var pixels = GetWorkspaceWidthInfo().Item2;

            // A width equal to the default comes back as null, so SaveCfg stores no override.
            return pixels == DefaultUiWidth ? (int?)null : pixels;
        }

        private void track_uiScaleX_Scroll(object sender, EventArgs e)
        {
            var widthInfo = GetWorkspaceWidthInfo();
            var uiScaleXp = widthInfo.Item1;
            var uiScaleXTargetPixels = widthInfo.Item2;

            lbl_uiScaleX.Text = $"{uiScaleXp}%\n({uiScaleXTargetPixels}px)";
        }

        private Tuple<int, int> GetWorkspaceHeightInfo()
        {
            var uiScaleYp = track_uiScaleY.Value * 10;
            // Example: slider 14 gives 140 % and 650 * 140 / 100 = 910 px.
            var uiScaleYTargetPixels = DefaultUiHeight * uiScaleYp / 100;

            return Tuple.Create(uiScaleYp, uiScaleYTargetPixels);
        }

        private int? GetWorkspaceHeight()
        {
            var pixels = GetWorkspaceHeightInfo().Item2;

            return pixels == DefaultUiHeight ? (int?)null : pixels;
        }

        private void track_uiScaleY_Scroll(object sender, EventArgs e)
        {
            var heightInfo = GetWorkspaceHeightInfo();
            var uiScaleYp = heightInfo.Item1;
            var uiScaleYTargetPixels = heightInfo.Item2;

            lbl_uiScaleY.Text = $"{uiScaleYp}%\n({uiScaleYTargetPixels}px)";
        }

        private const int DefaultUiWidth = 900;
        private const int DefaultUiHeight = 650;

        /// <summary>
        /// Logs in, then activates online with clearOldLicenses set. The check therefore starts
        /// from an empty list instead of the stored licenses. On failure the old query stays and
        /// the UI is not refreshed.
        /// </summary>
        private async void btnLogin_Click(object sender, EventArgs e)
        {
            if (!await Login())
            {
                return;
            }

            try
            {
                _licenseQuery = await OnlineActivation(clearOldLicenses: true);
            }
            catch (Exception ex)
            {
                using (var dlg = new TaskDialog
                {
                    MainInstruction = "Fehler bei der Lizenz-Aktualisierung",
                    Content = ex.Message,
                    ExpandedInformation = ex.ToString(),
                    MainIcon = TaskDialogIcon.Error,
                    WindowTitle = "Lizenz-Aktualisierungsfehler",
                    Buttons = { new TaskDialogButton(ButtonType.Ok) }
                })
                {
                    dlg.ShowDialog(this);
                }
                return;
            }

            DOffice.UpdateMenu(_licenseQuery.IsActive);
            label20.Text = GetModuleInfo();
            ActivateDbType();
        }

        private void ShowActivationResult(
            LicenseActivationResult activationResult,
            int oldLicenseCount,
            IReadOnlyCollection<LicenseManager.Models.ActivationStatus> removedLicenseStatuses)
        {
            var sb = new StringBuilder();
            // The removal summary applies only when there were licenses before, none are active
            // now, and statuses were returned. Online activation from an empty list has an old
            // count of 0 and never reaches it.
            if (oldLicenseCount != 0 && activationResult.ActiveLicenses.Count == 0 && removedLicenseStatuses != null)
            {
                // A lookup returns an empty sequence for a missing status, so an absent status
                // counts as 0. Example: two expired and one invalid give a header for three
                // licenses and two detail lines.
                var lookup = removedLicenseStatuses.ToLookup(x => x);
                var expiredLicenseCount = lookup[LicenseManager.Models.ActivationStatus.Expired].Count();
                var inactiveLicenseCount = lookup[LicenseManager.Models.ActivationStatus.Inactive].Count();
                var invalidLicenseCount = lookup[LicenseManager.Models.ActivationStatus.Invalid].Count();
                var formatter = new Jeffijoe.MessageFormat.MessageFormatter(true, "de");
                // German plural rules choose between the singular text and "# Lizenzen" for the
                // given count.
                sb.AppendLine(formatter.FormatMessage("{licenses, plural, one {eine Lizenz ist} other {# Lizenzen sind}} nicht mehr verwendbar:", new { licenses = removedLicenseStatuses.Count }));
                if (expiredLicenseCount != 0)
                {
                    sb.AppendLine(formatter.FormatMessage(@"- {count, plural, one {eine Lizenz ist} other {# Lizenzen sind}} abgelaufen", new { count = expiredLicenseCount }));
                }
                if (inactiveLicenseCount != 0)
                {
                    sb.AppendLine(formatter.FormatMessage(@"- {count, plural, one {eine Lizenz ist} other {# Lizenzen sind}} deaktiviert worden", new { count = inactiveLicenseCount }));
                }
                if (invalidLicenseCount != 0)
                {
                    sb.AppendLine(formatter.FormatMessage(@"- {count, plural, one {eine Lizenz ist} other {# Lizenzen sind}} ungültig", new { count = invalidLicenseCount }));
                }
            }
            else if (activationResult.IsChanged)
            {
                var formatter = new Jeffijoe.MessageFormat.MessageFormatter(true, "de");
                sb.AppendLine(@"Folgende Lizenz-Änderungen wurden ausgeführt:");
                if (activationResult.LicensesToReplace.Count != 0)
                {
                    sb.AppendLine(formatter.FormatMessage(@"- {count, plural, one {eine Lizenz wurde} other {# Lizenzen wurden}} aktualisiert", new { count = activationResult.LicensesToReplace.Count }));
                }

                if (activationResult.LicensesToActivate.Count != 0)
                {
                    sb.AppendLine(formatter.FormatMessage(@"- {count, plural, one {eine Lizenz wurde} other {# Lizenzen wurden}} aktiviert", new { count = activationResult.LicensesToActivate.Count }));
                }

                if (activationResult.LicensesToDeactivate.Count != 0)
                {
                    sb.AppendLine(formatter.FormatMessage(@"- {count, plural, one {eine Lizenz wurde} other {# Lizenzen wurden}} deaktiviert", new { count = activationResult.LicensesToDeactivate.Count }));
                }
            }
            else
            {
                sb.AppendLine(@"Es konnten keine aktualisierten oder neuen Lizenzen gefunden werden.");
            }

            using (var dlg = new TaskDialog
            {
                MainInstruction = @"Ergebnis der Lizenz-Aktualisierung",
                Content = sb.ToString(),
                MainIcon = TaskDialogIcon.Information,
                WindowTitle = @"Lizenz-Aktualisierung",
                Buttons = { new TaskDialogButton(ButtonType.Ok) }
            })
            {
                dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// Logs in with the stored credentials and validates and updates the activations, with no
        /// way to cancel. It always saves the active licenses and stamps LicenseLastQuery, shows
        /// the summary and returns a query over the new set. Exceptions reach the caller.
        /// </summary>
        private async Task<LicenseQuery> OnlineActivation(bool clearOldLicenses)
        {
            var ct = CancellationToken.None;
            using (var manager = new LicenseManagement(_machineInfo))
            {
                var credential = DConfiguration.SysCustomerCredentials;
                await manager.LoginAsync(credential, ct);

                var licenses = clearOldLicenses
                    ? new List<Portable.Licensing.License>()
                    : LicenseStore.Load().ToList();
                var oldLicenseCount = licenses.Count;
                var removedLicenseStatuses = await manager.ValidateActivationsAsync(licenses, ct);
                var result = await manager.UpdateActivationsAsync(licenses, ct);
                var activeLicenses = result.ActiveLicenses;

                LicenseStore.Save(activeLicenses);
                DConfiguration.LicenseLastQuery = DateTime.Now;

                this.ShowActivationResult(result, oldLicenseCount, removedLicenseStatuses);

                return new LicenseQuery(activeLicenses);
            }
        }

        /// <summary>
        /// Without stored credentials the user picks cancel, registration, login or a license file.
        /// Choosing login but failing it leaves credentials null, so the code falls through to file
        /// activation. An online failure offers the file route as fallback.
        /// </summary>
        private async void btnActivateLicense_Click(object sender, EventArgs e)
        {
            var credentials = DConfiguration.SysCustomerCredentials;
            if (credentials == null)
            {
                var cancelButton = new TaskDialogButton(ButtonType.Cancel);
                var loginButton =
                    new TaskDialogButton("Anmeldedaten eingeben (Aktivierung)")
                        {
                            CommandLinkNote = "Ich habe meine Anmeldedaten vorliegen und möchte sie jetzt eingeben. "
                                              + "Durch die Eingabe meiner Anmeldedaten wird meine Lizenz freigeschaltet (aktiviert)."
                        };
                var registerButton =
                    new TaskDialogButton("Neu registrieren (Demoversion)")
                        {
                            CommandLinkNote = "Ich habe keine QUANEDEX Anmeldedaten und bin kein Kunde. Ich möchte mich jetzt als Demo-Kunde unverbindlich registrieren."
                        };
                var offlineActivationButton =
                    new TaskDialogButton("Lizenz-Datei einlesen")
                        {
                            CommandLinkNote = "Ich habe eine Lizenz-Datei vom QUANEDEX Support-Center heruntergeladen und möchte diese jetzt einlesen."
                        };

                using (var dlg = new TaskDialog
                {
                    MainInstruction = "Keine Anmeldedaten hinterlegt",
                    Content =
                        "Es wurden keine hinterlegten Anmeldedaten gefunden. Sie können sich jetzt entweder "
                        + "anmelden, registrieren oder eine Offline-Aktivierung vornehmen.",
                    MainIcon = TaskDialogIcon.Information,
                    WindowTitle = "Fehlende Anmeldedaten",
                    ButtonStyle = TaskDialogButtonStyle.CommandLinks,
                    Buttons =
                        {
                            cancelButton,
                            loginButton,
                            registerButton,
                            offlineActivationButton,
                        }
                })
                {
                    var result = dlg.ShowDialog(this);
                    // A null result means the dialog was closed without pressing a button.
                    if (result == null || result == cancelButton)
                    {
                        return;
                    }

                    if (result == registerButton)
                    {
                        // Opens the registration page in the default browser; no activation
                        // follows.
                        Process.Start("https://license.example/IdServer/register");
                        return;
                    }


                    if (result == loginButton)
                    {
                        if (await Login())
                        {
                            credentials = DConfiguration.SysCustomerCredentials;
                        }
                    }
                }
            }

            if (credentials == null)
            {
                _licenseQuery = await OfflineActivation();
            }
            else
            {
                try
                {
                    _licenseQuery = await OnlineActivation(clearOldLicenses: false);
                }
                catch (Exception ex)
                {
                    var aggregate = ex as AggregateException;
                    // Unwraps one level of AggregateException, so the message shows the real
                    // cause.
                    if (aggregate != null) { ex = aggregate.InnerException; }
                    var offlineButton = new TaskDialogButton(ButtonType.Yes);
                    using (var dlg = new TaskDialog
                    {
                        MainInstruction = "Fehler bei der Lizenz-Aktualisierung",
                        Content = $"Bei der Lizenz-Aktualisierung trat der Fehler '{ex.Message}' auf. Wollen Sie statt dessen eine Offline-Aktivierung ausführen?",
                        ExpandedInformation = ex.ToString(),
                        MainIcon = TaskDialogIcon.Error,
                        WindowTitle = "Lizenz-Aktualisierungsfehler",
                        Buttons = { offlineButton, new TaskDialogButton(ButtonType.No) }
                    })
                    {
                        if (dlg.ShowDialog(this) != offlineButton)
                        {
                            return;
                        }
                    }

                    _licenseQuery = await OfflineActivation();
                }
            }

            // Runs after every path that reaches it, so the menu, module text and database fields
            // follow the new query.
            DOffice.UpdateMenu(_licenseQuery.IsActive);
            label20.Text = GetModuleInfo();
            ActivateDbType();
        }

        /// <summary>
        /// Cancelling the file dialog returns the current query unchanged. Otherwise it loads the
        /// license file, validates the stored licenses, merges the file into them and saves only
        /// when something changed. Unlike online activation, it does not stamp LicenseLastQuery.
        /// </summary>
        private async Task<LicenseQuery> OfflineActivation()
        {
            var dlg = new System.Windows.Forms.OpenFileDialog
            {
                CheckFileExists = true,
                DefaultExt = ".do-lic",
                Filter = "QUANEDEX Office-Lizenzdateien|*.do-lic",
                Title = "QUANEDEX Office-Lizenzdatei einlesen",
            };
            using (dlg)
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return _licenseQuery;
                }

                using (var input = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read))
                {
                    var license = Portable.Licensing.License.Load(input);
                    using (var manager = new LicenseManagement(_machineInfo))
                    {
                        var currentLicenses = LicenseStore.Load().ToList();
                        var oldLicenseCount = currentLicenses.Count;
                        var removedLicenses = await manager.ValidateActivationsAsync(currentLicenses, CancellationToken.None);
                        var activationResult = await manager.UpdateActivationsAsync(currentLicenses, new[] { license });
                        var activeLicenses = activationResult.ActiveLicenses;
                        if (activationResult.IsChanged)
                        {
                            LicenseStore.Save(activeLicenses);
                        }

                        this.ShowActivationResult(activationResult, oldLicenseCount, removedLicenses);

                        return new LicenseQuery(activeLicenses);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the Windows credential dialog with saved credentials prefilled and checks the
        /// entered pair against the license service. On success it stores the login name and secure
        /// password, confirms the credential so it can be saved, and shows the name. Cancel or any
        /// failure returns false.
        /// </summary>
        private async Task<bool> Login()
        {
            var pwdlg = new CredentialDialog
            {
                Target = "QUANEDEX Lohnabzug",
                ShowUIForSavedCredentials = true,
                ShowSaveCheckBox = true,
                IsSaveChecked = true,
                MainInstruction = "Anmeldedaten für QUANEDEX Lohnabzug",
                WindowTitle = "QUANEDEX Lohnabzug Konfigurator",
            };
            using (pwdlg)
            {
                if (pwdlg.ShowDialog(this) != DialogResult.OK)
                {
                    return false;
                }

                try
                {
                    using (var client = new LicenseClient())
                    {
                        await client.LoginAsync(pwdlg.Credentials, CancellationToken.None);
                        DConfiguration.SysCustomerLogin = pwdlg.Credentials.UserName;
                        DConfiguration.SysCustomerPassword = pwdlg.Credentials.SecurePassword;
                        pwdlg.ConfirmCredentials(true);
                        this.customerLoginName.Text = pwdlg.Credentials.UserName;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    var aggregate = ex as AggregateException;
                    if (aggregate != null) { ex = aggregate.InnerException; }
                    // Wrong credentials get a fixed message without details. Any other error shows
                    // its message and full text.
                    var invalidCredentialsException = ex as InvalidCredentialException;
                    using (var dlg = new TaskDialog
                    {
                        MainInstruction =
                            invalidCredentialsException != null
                                ? "Ungültige Anmeldedaten\r\nDer Benutzername und/oder das Kennwort sind fehlerhaft."
                                : "Fehler bei der Anmeldung",
                        MainIcon = TaskDialogIcon.Error,
                        WindowTitle = Resources.ApplicationErrorTitle,
                        Buttons = { new TaskDialogButton(ButtonType.Ok) }
                    })
                    {
                        if (invalidCredentialsException == null)
                        {
                            dlg.Content = ex.Message;
                            dlg.ExpandedInformation = ex.ToString();
                        }
                        dlg.ShowDialog(this);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True until the end of the constructor, so handlers can tell loading apart from user
        /// changes.
        /// </summary>
        private bool _initializing = true;
        /// <summary>
        /// Field initialisers run before the constructor body, so the constructor can call Load on
        /// this instance.
        /// </summary>
        private readonly UpdateTaskConfig _updateTaskConfig = new UpdateTaskConfig();
        private static readonly string RegDbPath =
            @"HKEY_LOCAL_MACHINE\Software\Quanedex\Install\dbpath";

        /// <summary>
        /// The index order must match the six items of both interval combo boxes; a reordered item
        /// list would save the wrong interval.
        /// </summary>
        private static readonly Dictionary<int, CheckInterval> _indexToInterval =
            new Dictionary<int, CheckInterval>()
            {
                {0, CheckInterval.Manual},
                {1, CheckInterval.Monthly},
                {2, CheckInterval.Weekly},
                {3, CheckInterval.Daily},
                {4, CheckInterval.Hourly},
                {5, CheckInterval.Custom},
            };

        /// <summary>
        /// The inverse map for SetCheckInterval. ToDictionary throws if two indices ever map to the
        /// same interval.
        /// </summary>
        private static readonly Dictionary<CheckInterval, int> _intervalToIndex =
                            _indexToInterval.ToDictionary(x => x.Value, x => x.Key);

        private void chkSendUsingHttp_CheckedChanged(object sender, EventArgs e)
        {
            // Warns only when the box is checked by the user after loading; unchecking shows
            // nothing.
            if (this.chkSendUsingHttp.Checked && !_initializing)
            {
                MessageBox.Show(
                    Resources.HttpTransferWarning,
                    Resources.HttpTransferWarningTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
            }
        }

        private void chkUseComputerName_CheckedChanged(object sender, EventArgs e)
        {
            // The hardware ID follows the checkbox at once, and later activations use this
            // instance.
            _machineInfo =
                new MachineInformation(this.chkUseComputerName.Checked);
            MachineHardwareId.Text = _machineInfo.ToString();
        }

        private void DiagnosedatenButton_Click(object sender, EventArgs e)
        {
            new DiagnosticsCollector().ShowDialog();
        }

        private static void RepairRegistry()
        {
            // Requires an administrator because the values go under HKEY_LOCAL_MACHINE.
            if (!new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
            {
                throw new NotSupportedException("Sie müssen ein Administrator sein um Registry-Werte zu setzen.");
            }

            var installDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (installDir == null)
            {
                throw new Exception("Der Installationspfad konnte nicht ermittelt werden.");
            }

            // The running assembly must sit in a folder named "Start"; its parent becomes the
            // install path. Example: "C:\App\Start" gives "C:\App".
            if (Path.GetFileName(installDir) != "Start")
            {
                throw new Exception("Der Installationspfad ist ungültig.");
            }

            var realInstallDir = Path.GetDirectoryName(installDir);
            
            var startExe = Path.Combine(installDir, "Start.exe");
            if (!File.Exists(startExe))
            {
                throw new Exception("Die Start.exe wurde nicht im Anwendungsordner gefunden.");
            }

            var versionInfo = FileVersionInfo.GetVersionInfo(startExe);
            if (versionInfo.FileMajorPart < 29)
            {
                throw new Exception("Die Dateiinfo der Start.exe ist ungültig.");
            }

            var appversion = string.Format(
                "{0:D2}.{1:D2}.{2:D2}.{3:D2}",
                versionInfo.FileMajorPart,
                versionInfo.FileMinorPart,
                versionInfo.FileBuildPart,
                versionInfo.FilePrivatePart);

            var appversionShort = string.Format(
                "{0:D2}.{1:D2}.{2:D2}",
                versionInfo.FileMajorPart,
                versionInfo.FileMinorPart,
                versionInfo.FileBuildPart);

            // A 64-bit process writes to the WOW6432Node path explicitly. A 32-bit process uses
            // the plain path, which Windows redirects to that same node on 64-bit systems.
            var wowNode = Environment.Is64BitProcess ? @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node" : @"HKEY_LOCAL_MACHINE\SOFTWARE";
            var root = $@"{wowNode}\Dataline\Install";

            Registry.SetValue(root, "AppVersion", appversionShort);
            Registry.SetValue(root, "InstallPath", realInstallDir);
            Registry.SetValue(root, "Patchlevel", appversion);
            Registry.SetValue(root, "UpdateChannel", "release-24");

            MessageBox.Show("Die Registrierungsschlüssel wurden erfolgreich repariert.");
        }

        private void btnDeleteCertExceptions_Click(object sender, EventArgs e)
        {
            // Takes effect at once, without waiting for OK or Apply.
            DConfiguration.SysCertExceptionFingerprints = null;
            MessageBox.Show("Die Ausnahmen für unbekannte Zertifikate wurden zurückgesetzt.",
                "Konfigurator", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Holds the fields of one imported row that FindEmployees matches against fper, plus the
        /// number to write.
        /// </summary>
        private class EmployeeFilter
        {
            public string Forename { get; set; }

            public string Surname { get; set; }

            public string CompanyId { get; set; }

            public DateTime? Birthday { get; set; }

            public string PolicyNumber { get; set; }

            public DataRow Row { get; set; }
        }
    }
}
