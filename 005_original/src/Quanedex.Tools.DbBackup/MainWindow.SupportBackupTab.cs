/*
 * Sends a database backup to support under a case number the user types in. The click handler
 * checks the preconditions, then asks `ExecuteWithProgress` to run the work in the background
 * behind a progress dialog. That work opens a support storage connection for the case number and
 * writes an offline backup to a timestamped file in the temp folder. It then runs extra steps that
 * upload the file with metadata and clear `_currentBackupStuff`. The handler reads the returned
 * status and shows an error, stays silent on cancel, or confirms success.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Quanedex.Common;
using Quanedex.Tools.DbBackup.BackupSteps;
using Ookii.Dialogs.Wpf;
using Microsoft.Win32;
using Quanedex.Common.Backup;

namespace Quanedex.Tools.DbBackup {
    public partial class MainWindow {
        /// <summary>
        /// Stops early when `DynDbsExistMsg` returns false, when no customer credentials can be
        /// obtained, or when the case number is left empty or only whitespace.
        /// </summary>
        private void ButtSendBackup_Click(object sender, RoutedEventArgs e) {
            if (!DOffice.DynDbsExistMsg()) {
                return;
            }
            if (!EnsureCredentialsAvailable()) {
                return;
            }
            string id = DDialog.InputBox("Bitte tragen Sie hier die vom Support mitgeteilte Vorgangsnummer ein:", 100);
            if (string.IsNullOrWhiteSpace(id)) {
                return;
            }
            // All spaces are removed, so an entry such as "12 34" is sent and used as "1234".
            id = id.Replace(" ", string.Empty);

            // The name uses the current local time down to the second. Two uploads started within
            // the same second would get the same temp path.
            string uploadFileName = string.Format("{0:yyyyMMdd_HHmmss}.tar.bz", DateTime.Now);
            var tmpfile = Path.Combine(Path.GetTempPath(), "QUANEDEX Office", "Backup", uploadFileName);
            var res = ExecuteWithProgress("Support-Upload", "Daten-Upload an den Support", null, 
                                                async (progressCtl, ct) => {
                                                    await progressCtl.SetMarquee(true);
                                                    await Task.Yield();
                                                    // The support connection is opened before the backup
                                                    // starts. A connection failure therefore faults the
                                                    // task before any backup file is written.
                                                    var connection = new QuanedexSupportStorage(new BackupConfiguration(), id);
                                                    await connection.OpenAsync(CancellationToken.None);
                                                    // No backup storage is passed here, unlike the local
                                                    // and online handlers, because the upload goes
                                                    // through the support connection captured by the
                                                    // step below.
                                                    _currentBackupStuff = new BackupStuff(Dispatcher, null, progressCtl, null);
                                                    // The backup is written with an empty password. It
                                                    // passes true in the slot that the local backup
                                                    // handler fills from its `safeBackup` check. The
                                                    // callback appends steps that run after the backup
                                                    // file exists.
                                                    await _currentBackupStuff.OfflineDatabaseBackupAsync(tmpfile, string.Empty, backupSteps => {
                                                            backupSteps.Add(new ExecuteUserCode("Upload der Datensicherung", true,
                                                                                               async (b, progress, cancellationToken) => {
                                                                                                    var fi = new FileInfo(tmpfile);

                                                                                                    // Progress is set up as one file whose total size is
                                                                                                    // the temp file's length in bytes, so
                                                                                                    // `TransferProgress` can report the bytes uploaded
                                                                                                    // against it.
                                                                                                    progress.Init(1, fi.Length);
                                                                                                    progress.ProcessingFile(new Uri(uploadFileName, UriKind.Relative));
                                                                                                    // Uploads under the "Service-Upload" label. The
                                                                                                    // metadata tags the file with the case number, the
                                                                                                    // stored customer login and the current version
                                                                                                    // string.
                                                                                                    await connection.UploadAsync(fi.FullName, "Service-Upload", new OnlineBackupHelper.TransferProgress(progress), mdc => {
                                                                                                                             mdc.Add("uploaded-by-customer", "true");
                                                                                                                             mdc.Add("service-id", id);
                                                                                                                             mdc.Add("customer-id", DConfiguration.SysCustomerLogin);
                                                                                                                             mdc.Add("patchlevel", DApplicationVersion.GetCurrentVersionString());
                                                                                                                         }, cancellationToken);
                                                                                                    progress.FileProcessed(null);
                                                                                                }) { Cost = new BackupStepCost(1d, BackupStepUnitType.Star) });
                                                            // The last step clears `_currentBackupStuff` once
                                                            // the earlier steps are done. From then on the
                                                            // dialog's cancel handler and the window's Closing
                                                            // check no longer consult `CanClose`.
                                                            backupSteps.Add(new ExecuteUserCode("", true, (step, progress, cancellationToken) => {
                                                                                     _currentBackupStuff = null;
                                                                                    return Task.FromResult(0);
                                                                                }));
                                                    }, true, ct);
                                                }
            );
            // Cleared again after the dialog closes, because a fault or cancel can end the run
            // before the clearing step is reached.
            _currentBackupStuff = null;
            if (res.Item1 == TaskStatus.Faulted) {
                ShowException("Fehler beim Support-Upload", res.Item2);
                return;
            }
            if (res.Item1 == TaskStatus.Canceled) {
                return;
            }
            ShowMessage("Die Daten wurden an den Support gesandt.");
        }
    }
}
