/*
 * Main window of the database backup tool. It offers local backup and restore to a chosen file,
 * and online backup, restore and delete against a backup server. It also lets the user set the
 * backup password. Every long operation goes through `ExecuteWithProgress`, which runs the work
 * off the UI thread behind a modal dialog and returns its final task status and exception. While
 * an operation runs, `_currentBackupStuff` holds its backup object, and cancellation and window
 * closing consult its `CanClose` flag. The single `_backupConnection` is shared by all online
 * actions. `UpdateTransferButtons` enables controls from the licence module and that connection's
 * open state.
 */
using Microsoft.Win32;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Quanedex.Common;
using Ookii.Dialogs.Wpf;
using Quanedex.LicenseInformation;
using Quanedex.Start.Utilities.Licenses;
using Newtonsoft.Json;
using Quanedex.Common.Backup;
using Quanedex.Tools.DbBackup.BackupSteps;
using Quanedex.Tools.DbBackup.Properties;

namespace Quanedex.Tools.DbBackup {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow {
        /// <summary>
        /// Created once in the constructor and shared by connect, list, delete and every online
        /// `BackupStuff`. Its `State` decides which online buttons are enabled.
        /// </summary>
        private readonly IBackupStorage _backupConnection;
        /// <summary>
        /// Only assigned in `BaseWindow_Loaded`. Anything reading `HatOnlineDatensicherung` must
        /// run after that event.
        /// </summary>
        private LicenseQuery _licenseQuery;
        /// <summary>
        /// Non-null while a backup or restore is running. The progress dialog's cancel handler and
        /// `BaseWindow_Closing` read its `CanClose` to decide whether the user may interrupt.
        /// </summary>
        private BackupStuff _currentBackupStuff;

        public MainWindow()
        {
            InitializeComponent();
            _backupConnection = new QuanedexBackupStorage(new BackupConfiguration());
        }

        /// <summary>
        /// True when the licence contains the "od" module. This switches the window between
        /// connect-and-use mode and order-the-service mode.
        /// </summary>
        private bool HatOnlineDatensicherung
        {
            get { return _licenseQuery.HasModule("od"); }
        }

        #region MainWindow

        /// <summary>
        /// The licence query is built before `UpdateTransferButtons`, because that method reads it.
        /// Both password boxes start from the stored password, so accepting them unchanged keeps
        /// it.
        /// </summary>
        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _licenseQuery = new LicenseQuery();
            UpdateTransferButtons();
            TextPwSet.Password = DConfiguration.SysDbPwd;
            TextPwAccept.Password = DConfiguration.SysDbPwd;
        }

        private void ButtCloseMask_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows a modal task dialog with a Cancel button and starts `asyncAction` on the thread
        /// pool once the dialog exists. It blocks until the work ends and returns its final status,
        /// plus the task's `AggregateException` when it faulted. The dialog only closes after a
        /// continuation has set `status` and clicked Cancel programmatically. A user click requests
        /// cancellation but leaves the dialog open until the work actually stops.
        /// </summary>
        private Tuple<TaskStatus, Exception> ExecuteWithProgress(string windowTitle, string mainInstruction, string content, Func<ProgressControls, CancellationToken, Task> asyncAction) {
            CancellationTokenSource cts = new CancellationTokenSource();
            Task task = null;
            TaskStatus? status = null;
            Exception taskException = null;
            var tdlg = new TaskDialog {
                AllowDialogCancellation = true,
                ButtonStyle = TaskDialogButtonStyle.Standard,
                ProgressBarMinimum = 0,
                ProgressBarMaximum = 100,
                ProgressBarStyle = ProgressBarStyle.ProgressBar,
                ProgressBarState = ProgressBarState.Normal,
                MainInstruction = mainInstruction,
                WindowTitle = windowTitle,
                CenterParent = true,
            };
            if (!string.IsNullOrEmpty(content)) {
                tdlg.Content = content;
            }
            TaskDialogButton cancelButton = new TaskDialogButton(ButtonType.Cancel);
            tdlg.Buttons.Add(cancelButton);

            // Runs for user clicks and for the programmatic clicks from the continuations.
            // Cancellation is requested only when no backup is running or the running one allows
            // closing.
            tdlg.ButtonClicked += (s, args) => {
                if ((_currentBackupStuff == null) || _currentBackupStuff.CanClose) {
                    if (!cts.IsCancellationRequested) {
                        cts.Cancel();
                    }
                }
                // While `status` is still null the work has not finished, so the click is
                // swallowed and the dialog stays up. Without this the dialog would close with no
                // status, and `status.Value` below would throw.
                if (status == null) {
                    args.Cancel = true;
                }
            };
            // The work starts in `Created` rather than before `ShowDialog`, so the dialog exists
            // when the progress controls first update it.
            tdlg.Created += (s, args) => {
                var progressControls = new OokiiProgressControls(Dispatcher, tdlg);
                // `Task.Run` with an async delegate returns the unwrapped task. Its Canceled and
                // Faulted states therefore reflect the action itself.
                task = Task.Run(() => asyncAction(progressControls, cts.Token));
                // Exactly one of the three continuations runs, depending on how the task ended.
                // Each one records the outcome and then closes the dialog by clicking Cancel on
                // the UI thread.
                task.ContinueWith(t => {
                    if (!status.HasValue) {
                        status = TaskStatus.RanToCompletion;
                    }
                    Dispatcher.Invoke(() => {
                                          cancelButton.Click();
                                      });
                }, TaskContinuationOptions.OnlyOnRanToCompletion);
                task.ContinueWith(t => {
                    status = TaskStatus.Canceled;
                    Dispatcher.Invoke(() => {
                                          cancelButton.Click();
                                      });
                }, TaskContinuationOptions.OnlyOnCanceled);
                // `t.Exception` is the task's `AggregateException`. Callers either unwrap it (as
                // `ButtSrvConnect_Click` does) or show it whole.
                task.ContinueWith(t => {
                    taskException = t.Exception;
                    status = TaskStatus.Faulted;
                    Dispatcher.Invoke(() => {
                                          cancelButton.Click();
                                      });
                }, TaskContinuationOptions.OnlyOnFaulted);
            };
            // Blocks until a continuation has set `status` and clicked Cancel, so the assert below
            // holds on every normal path.
            tdlg.ShowDialog(this);
            System.Diagnostics.Debug.Assert(status != null);
            return Tuple.Create(status.Value, taskException);
        }

        /// <summary>
        /// Restores a local backup file. The chosen folder is remembered as the backup directory
        /// before the restore runs, even if the restore later fails or is cancelled.
        /// </summary>
        private void ButtRestoreDatabase_Click(object sender, RoutedEventArgs e) {
            var dlg = new OpenFileDialog {
                Filter = "Datensicherungen (*.tar.bz)|*.tar.bz;*.tar.bze",
                Title = "Datenbank wiederherstellen",
            };
            var sysBackupDir = DConfiguration.SysBackupDir;
            if (Directory.Exists(sysBackupDir)) {
                dlg.InitialDirectory = sysBackupDir;
            }

            if (dlg.ShowDialog(this) != true) {
                return;
            }
            DConfiguration.SysBackupDir = Path.GetDirectoryName(dlg.FileName);
            // Abfrage des Benutzers wenn Dynamics-DB local verwendet wird
            if (!DOffice.CanWriteDynDbsMsg()) {
                DOffice.CloseOffice();
            }

			// The restore runs behind the progress dialog. Its final appended step clears
			// `_currentBackupStuff`, so cancel and close are no longer gated once the restore
			// steps are done.
			var res = ExecuteWithProgress("Wiederherstellung der Datensicherung", "Die Datensicherung wird wiederhergestellt...", "Vorbereitung der Wiederherstellung der Datensicherung", async (progressCtl, ct) => {
                _currentBackupStuff = new BackupStuff(Dispatcher, _backupConnection, progressCtl, null);
                await _currentBackupStuff.OfflineDatabaseRestoreAsync(dlg.FileName, backupSteps => {
                    backupSteps.Add(new ExecuteUserCode(string.Empty, true, (step, progress, cancellationToken) => {

                                            _currentBackupStuff = null;
                                            return Task.FromResult(0);
                                        }));
                }, ct);
            });
            _currentBackupStuff = null;
            if (res.Item1 == TaskStatus.Faulted) {
                ShowException("Fehler bei der Wiederherstellung", res.Item2);
                return;
            }
            if (res.Item1 == TaskStatus.Canceled) {
                return;
            }
            // `RestartOfficeMsg` returns non-null for both Yes and No, so the window closes in
            // either case. It stays open only when the question dialog is dismissed without a
            // choice.
            var rm = RestartOfficeMsg("Die Datensicherung wurde wiederhergestellt.");
            if (rm != null) {
                Close();
                return;
            }
        }

        /// <summary>
        /// Collapses a doubled backup suffix to a single one, ignoring case. For example,
        /// "a.tar.bz.tar.bze" becomes "a.tar.bze" and "a.tar.bz.tar.bz" becomes "a.tar.bz". No key
        /// is a suffix of another, so at most one entry can match. Names without a doubled suffix
        /// are returned unchanged.
        /// </summary>
        private string NormalizeFileNameExtensions(string fileName)
        {
            var dict = new Dictionary<string, string> {
                                                          { ".tar.bze.tar.bz", ".tar.bze" },
                                                          { ".tar.bz.tar.bz", ".tar.bz" },
                                                          { ".tar.bz.tar.bze", ".tar.bze" }
                                                      };

            foreach (var kvp in dict) {
                if (fileName.EndsWith(kvp.Key, StringComparison.OrdinalIgnoreCase)) {
                    return fileName.Substring(0, fileName.Length - kvp.Key.Length) + kvp.Value;
                }
            }
            return fileName;
        }

        /// <summary>
        /// Writes a local backup to a file the user picks. The suggested name combines today's date
        /// as ddMMyy and the current version string with its dots removed.
        /// </summary>
        private void ButtBackupDatabase_Click(object sender, RoutedEventArgs e)
        {
            // Prepare init dir and filename for save dialog
            var defaultName = string.Format("Datenbanksicherung_{0:ddMMyy}_{1}",
                                            DateTime.Today,
                                            DApplicationVersion.GetCurrentVersionString().Replace(".", string.Empty));

            var dlg = new SaveFileDialog {
                                             Filter = "Datensicherungen (*.tar.bz)|*.tar.bz;*.tar.bze",
                                             AddExtension = false,
                                             Title = "Datenbank sichern",
                                             FileName = defaultName
                                         };

            var sysBackupDir = DConfiguration.SysBackupDir;
            if (Directory.Exists(sysBackupDir)) {
                dlg.InitialDirectory = sysBackupDir;
            }

            if (dlg.ShowDialog(this) != true) {
                return;
            }
            // `AddExtension` is false, so the dialog does not append an extension. Only a doubled
            // suffix typed by the user is repaired here.
            string fileName = NormalizeFileNameExtensions(dlg.FileName);
            DConfiguration.SysBackupDir = Path.GetDirectoryName(fileName);
            // When locked-database backups are allowed, by configuration or by the app flag, the
            // office application is left running. Otherwise, for an embedded database,
            // `CloseOffice` is called when `CanWriteDynDbsMsg` returns false. The same flag is
            // passed on to the backup.
            bool safeBackup = DConfiguration.SysDbAllowLockedDbBackup || App.AllowBackupOfLockedDatabases;
            if (!safeBackup && DConfiguration.SysDbType == DDatabaseType.Embedded) {
                if (!DOffice.CanWriteDynDbsMsg()) {
                    DOffice.CloseOffice();
                }
            }

            var res = ExecuteWithProgress("Sicherung der Daten", "Die Daten werden gesichert...", "Vorbereitung der Datensicherung", async (progressCtl, ct) => {
                _currentBackupStuff = new BackupStuff(Dispatcher, _backupConnection, progressCtl, null);
                await _currentBackupStuff.OfflineDatabaseBackupAsync(fileName, DConfiguration.SysDbPwd, backupSteps => {
                    backupSteps.Add(new ExecuteUserCode(string.Empty, true, (step, progress, cancellationToken) => {
                                            _currentBackupStuff = null;
                                            return Task.FromResult(0);
                                        }));
                }, safeBackup, ct);
            });
            _currentBackupStuff = null;
            if (res.Item1 == TaskStatus.Faulted) {
                ShowException("Fehler bei der Datensicherung", res.Item2);
                return;
            }
            if (res.Item1 == TaskStatus.Canceled) {
                return;
            }
            ShowMessage("Die Daten wurden erfolgreich gesichert.");
        }
        #endregion

        #region MainWindow_Online

        /// <summary>
        /// Returns true at once when customer credentials are already stored. Otherwise it prompts
        /// for them and verifies them by logging in behind a progress dialog. It returns true only
        /// if that login ran to completion. A dismissed prompt, a failed login or a cancelled login
        /// each return false.
        /// </summary>
        private bool EnsureCredentialsAvailable() {
            var cred = DConfiguration.SysCustomerCredentials;
            if (cred != null) {
                return true;
            }
            using (var pwdlg = new CredentialDialog
                               {
                                   Target = "QUANEDEX Lohnabzug",
                                   ShowUIForSavedCredentials = true,
                                   ShowSaveCheckBox = true,
                                   IsSaveChecked = true,
                                   MainInstruction = "Anmeldedaten für QUANEDEX Lohnabzug",
                                   WindowTitle = "Anmeldung"
                               }) {
                if (!pwdlg.ShowDialog(this)) {
                    return false;
                }
                var res = ExecuteWithProgress("Anmeldung", "Anmeldedaten werden überprüft...", null, async (progressCtl, ct) => {
                                               await progressCtl.SetMarquee(true);
                                               await Task.Yield();
                                               using (var client = new LicenseClient()) {
                                                   await client.LoginAsync(pwdlg.Credentials, CancellationToken.None);
                                                   // Login and password are stored, and the credentials
                                                   // are confirmed to the dialog's save mechanism, only
                                                   // after `LoginAsync` has succeeded. A failed login
                                                   // therefore stores nothing.
                                                   DConfiguration.SysCustomerLogin = pwdlg.Credentials.UserName;
                                                   DConfiguration.SysCustomerPassword = pwdlg.Credentials.SecurePassword;
                                                   pwdlg.ConfirmCredentials(true);
                                                   cred = pwdlg.Credentials;
                                               }
                                           });

                if (res.Item1 == TaskStatus.Faulted) {
                    ShowException("Fehler bei der Anmeldung", res.Item2);
                    return false;
                }
                if (res.Item1 == TaskStatus.Canceled) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Connects to the backup server and fills the list of server backups in one background
        /// run. Cancellation is silent.
        /// </summary>
        private void ButtSrvConnect_Click(object sender, RoutedEventArgs e) {
            if (!EnsureCredentialsAvailable()) {
                return;
            }
            var res = ExecuteWithProgress("Anmeldung", "Anmeldung am Datensicherungsserver", null, async (progressCtl, ct) => {
                                               await progressCtl.SetMarquee(true);
                                               await Task.Yield();
                                               await ConnectAsync(ct);
                                               await UpdateBackupListAsync(ct);
                                           });
            if (res.Item1 == TaskStatus.Faulted) {
                // `Flatten().InnerException` reaches the first real exception inside the task's
                // `AggregateException`.
                var aggexc = res.Item2 as AggregateException;
                var exc = aggexc != null ? aggexc.Flatten().InnerException : res.Item2;
                var envexc = exc as MessageSecurityException;
                // When a security or protocol exception wraps a `WebException`, the `WebException`
                // overload of `ShowException` is chosen. It turns HTTP status codes such as 401
                // into a readable message.
                if (envexc != null) {
                    var wex = envexc.InnerException as WebException;
                    if (wex != null) {
                        ShowException("Fehler bei der Anmeldung", wex);
                        return;
                    }
                }
                var protexc = exc as ProtocolException;
                if (protexc != null) {
                    var protwex = protexc.InnerException as WebException;
                    if (protwex != null) {
                        ShowException("Fehler bei der Anmeldung", protwex);
                        return;
                    }
                }
                // All other errors show the unwrapped exception's own message.
                ShowException("Fehler bei der Anmeldung", exc);
            }
        }

        /// <summary>
        /// The same button opens the ordering website when the licence lacks the online module, and
        /// disconnects when the module is present.
        /// </summary>
        private void ButtSrvOrderBackup_Click(object sender, RoutedEventArgs e) {
            if (!HatOnlineDatensicherung) {
                DOffice.OpenOnlineBackupWebsite();
                return;
            }
            Disconnect();            
        }

        /// <summary>
        /// An empty comment aborts the online backup with a message; the prompt states a
        /// 50-character limit. The embedded-database check matches the local backup handler.
        /// </summary>
        private void ButtSrvBackup_Click(object sender, RoutedEventArgs e) {
            string comment = DDialog.InputBox("Bitte tragen Sie hier Ihren selbst gewählten Notiztext (maximal 50 Zeichen) ein.", 50);
            if (string.IsNullOrEmpty(comment)) {
                ShowMessage("Für die Online-Datensicherung muss ein Kommentar angegeben werden.", "Die Sicherung wird jetzt abgebrochen.");
                return;
            }
            bool safeBackup = DConfiguration.SysDbAllowLockedDbBackup || App.AllowBackupOfLockedDatabases;
            if (!safeBackup && DConfiguration.SysDbType == DDatabaseType.Embedded) {
                if (!DOffice.CanWriteDynDbsMsg()) {
                    DOffice.CloseOffice();
                }
            }

            var res = ExecuteWithProgress("Sicherung der Daten", "Die Daten werden in der Cloud gesichert...", "Vorbereitung der Datensicherung", async (progressCtl, ct) => {
                _currentBackupStuff = new BackupStuff(Dispatcher, _backupConnection, progressCtl, null);
                await _currentBackupStuff.OnlineDatabaseBackupAsync(comment, safeBackup, backupSteps => {
                    // Final step after the online backup: it refreshes the server list on the UI
                    // thread, then clears `_currentBackupStuff`.
                    backupSteps.Add(new ExecuteUserCode("Aktualisierung der Liste der Datensicherungen.", false, async (step, progress, cancellationToken) => {
                                                        await Dispatcher.InvokeAsync(() => UpdateBackupListAsync(ct));
                                                        _currentBackupStuff = null;
                                                    }));
                }, ct);
            });
            _currentBackupStuff = null;
            if (res.Item1 == TaskStatus.Faulted) {
                ShowException("Fehler bei der Datensicherung", res.Item2);
                return;
            }
            if (res.Item1 == TaskStatus.Canceled) {
                return;
            }
            ShowMessage("Die Daten wurden erfolgreich gesichert.");
        }

        /// <summary>
        /// Restores the backup selected in the server list. The office check runs before the
        /// selection check, so it is asked even when nothing is selected.
        /// </summary>
        private void ButtSrvRestore_Click(object sender, RoutedEventArgs e) {
            // Abfrage des Benutzers wenn Dynamics-DB local verwendet wird
            if (!DOffice.CanWriteDynDbsMsg()) {
                DOffice.CloseOffice();
            }

            // The list holds `OnlineBackupEntry` items, as added by `UpdateBackupListAsync`, so
            // the cast matches the list contents.
            var entry = (OnlineBackupEntry)ServerBackupList.SelectedItem;
            if (entry == null) {
                return;
            }

            System.Diagnostics.Debug.Assert(entry != null);
            var res = ExecuteWithProgress("Wiederherstellung der Datensicherung", "Die Datensicherung wird wiederhergestellt...", "Vorbereitung der Wiederherstellung der Datensicherung", async (progressCtl, ct) => {
                _currentBackupStuff = new BackupStuff(Dispatcher, _backupConnection, progressCtl, null);
                await _currentBackupStuff.OnlineDatabaseRestoreAsync(entry, backupSteps => {
                    backupSteps.Add(new ExecuteUserCode("", true, (step, progress, cancellationToken) => {
                                            _currentBackupStuff = null;
                                            return Task.FromResult(0);
                                        }));
                }, ct);
            });
            _currentBackupStuff = null;
            if (res.Item1 == TaskStatus.Faulted) {
                ShowException("Fehler bei der Wiederherstellung", res.Item2);
                return;
            }
            if (res.Item1 == TaskStatus.Canceled) {
                return;
            }
            ShowMessage("Die Daten wurden erfolgreich wiederhergestellt.");
        }

        /// <summary>
        /// Asks for confirmation using the entry's string form, deletes it on the server, then
        /// reloads the list. Only faults are reported; a completed or cancelled run shows nothing.
        /// </summary>
        private void ButtDelSrvRestore_Click(object sender, RoutedEventArgs e)
        {
            var entry = (OnlineBackupEntry)ServerBackupList.SelectedItem;

            var mr = MessageBox.Show(string.Format("Soll die Datensicherung \"{0}\" wirklich gelöscht werden?", entry), "Achtung!",
                                     MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (mr != MessageBoxResult.Yes) {
                return;
            }

            System.Diagnostics.Debug.Assert(entry != null);
            var res = ExecuteWithProgress("Löschen", "Löschen der Datensicherung", null, async (progressCtl, ct) => {
                                               await progressCtl.SetMarquee(true);
                                               await Task.Yield();
                                               await OnlineDatabaseRemoveAsync(entry, ct);
                                               await UpdateBackupListAsync(ct);
                                           });
            if (res.Item1 == TaskStatus.Faulted) {
                ShowException("Fehler beim Löschen", res.Item2);
            }
        }

        #endregion

        #region MainWindow_PasswordTab
        /// <summary>
        /// Stores the password only when both boxes match. An empty match clears it. A non-empty
        /// match warns that backups cannot be decrypted without it.
        /// </summary>
        private void ButtPwAccept_Click(object sender, RoutedEventArgs e) {
            if (TextPwSet.Password == TextPwAccept.Password) {
                DConfiguration.SysDbPwd = TextPwSet.Password;

                if (string.IsNullOrEmpty(TextPwSet.Password)) {
                    MessageBox.Show(this, "Das Passwort wurde gelöscht.", Properties.Resources.MsgTitleInfo, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                } else {
                    string msg = "Ihre Datensicherungen werden mit dem persönlich vergebenen Passwort zusätzlich gesichert. Bitte bewahren Sie dieses Passwort sorgfältig auf, da bei dessen Verlust die gesicherten Daten nicht entschlüsselt werden können.";
                    MessageBox.Show(this, msg, Properties.Resources.MsgTitleWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            } else {
                MessageBox.Show(this, "Die beiden eingegebenen Passwörter stimmen nicht überein. Bitte wiederholen Sie Ihre Eingabe.", Properties.Resources.MsgTitleWarning, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                // On a mismatch both boxes are reset to the stored password, so a later accept
                // keeps the old value.
                TextPwSet.Password = DConfiguration.SysDbPwd;
                TextPwAccept.Password = DConfiguration.SysDbPwd;
            }
        }
        #endregion

        /// <summary>
        /// Anzeige der Buttons bzgl Online-Funktionalität (Verbindung, Bestellen, ...)
        /// </summary>
        private void UpdateTransferButtons() {
            // With the online module, buttons follow the connection state and the list selection.
            // Without it, the shared button offers ordering and every other online control is
            // disabled.
            if (HatOnlineDatensicherung) {
				
                ButtSrvDisconnectOrOrderBackup.Content = "Trennen";
                ButtSrvDisconnectOrOrderBackup.IsEnabled = false;

                // Restore and delete need both an open connection and a selected entry. Connect is
                // only possible while disconnected. Local backup is disabled while a server
                // connection is open.
                bool isConnected = _backupConnection.State == System.Data.ConnectionState.Open;
                bool isSelected = ServerBackupList.SelectedItems.Count != 0;

                ButtSrvConnect.IsEnabled = !isConnected;
                ButtSrvRestore.IsEnabled = ButtDelSrvRestore.IsEnabled = isConnected && isSelected;
                ButtSrvDisconnectOrOrderBackup.IsEnabled = ButtSrvBackup.IsEnabled = ServerBackupList.IsEnabled = isConnected;
                LocalBackup.IsEnabled = !isConnected;

            } else {
                // The shared button stays enabled here, so it can open the ordering website.
                ButtSrvDisconnectOrOrderBackup.Content = "Online-Sicherung bestellen";
                ButtSrvDisconnectOrOrderBackup.IsEnabled = true;                

                ButtSrvConnect.IsEnabled
                    = ButtSrvBackup.IsEnabled = ButtSrvRestore.IsEnabled
                    = ButtDelSrvRestore.IsEnabled = ServerBackupList.IsEnabled = false;
            }
        }

        /// <summary>
        /// Called from background work, so the button update is marshalled to the UI thread after
        /// the connection opens.
        /// </summary>
        private async Task ConnectAsync(CancellationToken ct) {
            await _backupConnection.OpenAsync(ct);
            Dispatcher.Invoke(UpdateTransferButtons);
        }

        private void Disconnect() {
            _backupConnection.Close();
            ServerBackupList.Items.Clear();
            UpdateTransferButtons();
        }

        /// <summary>
        /// Runs off the UI thread. The list is cleared first, then refilled with the server entries
        /// ordered newest first by `Timestamp`, with both list changes done on the UI thread.
        /// </summary>
        private async Task UpdateBackupListAsync(CancellationToken ct) {
            Dispatcher.Invoke(() => {
                                          ServerBackupList.Items.Clear();
                                      });
            var entries = await _backupConnection.GetEntriesAsync(ct);
            Dispatcher.Invoke(() => {
                                          foreach (var entry in entries.OrderByDescending(x => x.Timestamp)) {
                                              ServerBackupList.Items.Add(entry);
                                          } 
                                      });
        }

        private void ServerBackupList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            UpdateTransferButtons();
        }

        private Task OnlineDatabaseRemoveAsync(OnlineBackupEntry onlineBackupEntry, CancellationToken ct) {
            return _backupConnection.RemoveAsync(onlineBackupEntry, ct);
        }

        /// <summary>
        /// Blocks closing the window while the running backup object reports that it cannot be
        /// interrupted.
        /// </summary>
        private void BaseWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if ((_currentBackupStuff != null) && !_currentBackupStuff.CanClose) {
                MessageBox.Show("Der aktuelle Vorgang darf nicht unterbrochen werden. Bitte gedulden Sie sich noch einen Augenblick.", "Warnung", MessageBoxButton.OK, MessageBoxImage.Warning);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Logs in with a fresh `BackupClient` and returns its upload info. The client is disposed
        /// once the result is returned or the call throws.
        /// </summary>
        private async Task<UploadInfo> GetBackupUploadInfo(CancellationToken ct) {
            using (var client = new BackupClient()) {
                await client.LoginAsync(ct);
                return await client.GetUploadInfoAsync(ct);
            }
        }

        /// <summary>
        /// Information dialog with an OK button. `content` is shown only when it is non-empty.
        /// </summary>
        private void ShowMessage(string mainInstruction, string content = null) {
            var td = new TaskDialog {
                AllowDialogCancellation = true,
                MainInstruction = mainInstruction,
                MainIcon = TaskDialogIcon.Information,
                WindowTitle = string.Format("{0} Datensicherung", DOffice.Product),
                ButtonStyle = TaskDialogButtonStyle.Standard
            };
            if (!string.IsNullOrEmpty(content)) {
                td.Content = content;
            }
            td.Buttons.Add(new TaskDialogButton(ButtonType.Ok));
            td.ShowDialog(this);
        }

        /// <summary>
        /// Asks whether to restart the office application, or start it when it is not running. Yes
        /// runs the matching action and returns true, No returns false, and a dismissed dialog
        /// returns null.
        /// </summary>
        private bool? RestartOfficeMsg(string text)
        {
            Action r;
            string msgtext;
            if (DOffice.IsOfficeStarted()) {
                msgtext = "Die durchgeführten Änderungen werden erst beim nächsten Start von " + DOffice.Product +
                          " wirksam. Soll " + DOffice.Product + " jetzt neu gestartet werden?";
            
                r = () => {
                        DOffice.CloseOffice();
                        DOffice.StartOffice();
                    };
            } else {
                msgtext = "Die durchgeführten Änderungen werden erst beim nächsten Start von " + DOffice.Product +
                          " wirksam. Soll " + DOffice.Product + " jetzt gestartet werden?";
            
                r = DOffice.StartOffice;
            }
            var td = new TaskDialog {
                                        AllowDialogCancellation = true,
                                        MainInstruction = text,
                                        MainIcon = TaskDialogIcon.Information,
                                        Content = msgtext,
                                        WindowTitle = string.Format("{0} Datensicherung", DOffice.Product),
                                        ButtonStyle = TaskDialogButtonStyle.Standard
                                    };
            td.Buttons.Add(new TaskDialogButton(ButtonType.Yes));
            td.Buttons.Add(new TaskDialogButton(ButtonType.No));

            var tb = td.ShowDialog(this);
            if (tb == null) {
                return null;
            }
            if (tb.ButtonType == ButtonType.Yes) {
                r();
                return true;
            }
            if (tb.ButtonType == ButtonType.No) {
                return false;
            }
            return null;
        }

        /// <summary>
        /// Chosen over the general overload only when the argument's static type is `WebException`.
        /// It maps 401 and 500 responses to fixed texts and falls back to the exception message
        /// otherwise, including when there is no response.
        /// </summary>
        private void ShowException(string mainInstruction, WebException ex) {
            var response = (HttpWebResponse)ex.Response;
            string content;
            if (response != null) {
                switch (response.StatusCode) {
                    case HttpStatusCode.Unauthorized:
                        content = "Ungültiger Benutzername oder ungültiges Passwort.";
                        break;

                    case HttpStatusCode.InternalServerError:
                        content = "Fehler bei der Verbindung mit dem Server. Die Anmeldung wurde vielleicht gesperrt.";
                        break;

                    default:
                        content = ex.Message;
                        break;
                }
            } else {
                content = ex.Message;
            }
            ShowException(mainInstruction, content, ex);
        }

        void ShowException(string mainInstruction, Exception ex) {
            ShowException(mainInstruction, ex.Message, ex);
        }

        /// <summary>
        /// Error dialog whose expandable details hold the full exception text, including the stack
        /// trace.
        /// </summary>
        void ShowException(string mainInstruction, string content, Exception ex) {
            var td = new TaskDialog {
                MainInstruction = mainInstruction,
                AllowDialogCancellation = true,
                ExpandedInformation = ex.ToString(),
                Content = content,
                WindowTitle = string.Format("{0} Datensicherung", DOffice.Product),
                MainIcon = TaskDialogIcon.Error,
                CenterParent = true
            };
            td.Buttons.Add(new TaskDialogButton(ButtonType.Ok));
            td.ShowDialog(this);
        }
    }
}
