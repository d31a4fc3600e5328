using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.Win32;
using Quanedex.Common;
using Quanedex.Common.Backup;
using Quanedex.Common.DbUtil;
using Quanedex.Common.FbUtils;
using Quanedex.LicenseInformation;
using Quanedex.Tools.DbBackup;
using Quanedex.Tools.DbBackup.BackupSteps;
using Xunit;

namespace Program.Tests
{
    [Collection(nameof(Installation))]
    public class BackupTests
    {
        /// <summary>
        /// Lets <see cref="BackupStuff"/> put together the steps of a job and runs them as its executor does: the executor
        /// awaits WPF's DispatcherOperation, which Mono's WindowsBase lacks.
        /// </summary>
        private static async Task RunSteps(Func<BackupStuff, Action<List<IBackupStep>>, Task> job, IBackupStorage storage = null)
        {
            List<IBackupStep> steps = null;
            var executor = await Record.ExceptionAsync(() => job(new BackupStuff(null, storage, new ProgressControls()), list => steps = list));
            Assert.IsType<MissingMethodException>(executor);
            IBackupStep last = null;
            foreach (var step in steps)
            {
                step.PrepareExecute(last);
                await step.ExecuteAsync(new BackupProgress(), CancellationToken.None);
                last = step;
            }
        }

        /// <summary>The customer row of the database and the Kasten database beside it, as <see cref="Data"/> reads them.</summary>
        private const string Original = "Bäckerei Müller|Kasten Bäckerei Müller";

        private static void CreateData()
        {
            FbUtil.CreateDatabase();
            Execute("CREATE TABLE KUNDE (NAME VARCHAR(40))", "INSERT INTO KUNDE VALUES ('Bäckerei Müller')");
            File.WriteAllText(Path.Combine(DConfiguration.SysDbDir, "lohn000001.mdb"), "Kasten Bäckerei Müller");
        }

        private static void Execute(params string[] statements)
        {
            using (var connection = new FbConnection(DatabaseHelper.ConnectionString))
            {
                connection.Open();
                foreach (var statement in statements)
                {
                    using (var command = new FbCommand(statement, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        private static string Data()
        {
            using (var connection = new FbConnection(DatabaseHelper.ConnectionString))
            using (var command = new FbCommand("SELECT LIST(NAME, ',') FROM KUNDE", connection))
            {
                connection.Open();
                return command.ExecuteScalar() + "|" + File.ReadAllText(Path.Combine(DConfiguration.SysDbDir, "lohn000001.mdb"));
            }
        }

        [Fact]
        public void Start_arguments_ask_for_the_window_or_a_backup_or_restore_of_a_file()
        {
            var info = StartupArguments.Parse(new string[0], out var allowLocked);
            Assert.Equal(BackupAction.Interactive, info.Action);
            Assert.False(allowLocked);

            info = StartupArguments.Parse(new[] { "--backup=/daten/sicherung.tar.bz", "--allow-locked" }, out allowLocked);
            Assert.Equal(BackupAction.Backup, info.Action);
            Assert.Equal("/daten/sicherung.tar.bz", info.BackupFileName);
            Assert.True(allowLocked);
            Assert.Equal(BackupAction.Restore, StartupArguments.Parse(new[] { "--restore=a.tar.bze" }, out allowLocked).Action);
        }

        [Fact]
        public async Task Local_backup_copies_the_closed_databases_and_restore_gives_them_back()
        {
            CreateData();
            var target = Path.Combine(DConfiguration.SysDbDir, "..", "Sicherung", "Datenbanksicherung");
            await RunSteps((stuff, steps) => stuff.OfflineDatabaseBackupAsync(target, string.Empty, steps, false, CancellationToken.None));

            Execute("DELETE FROM KUNDE", "INSERT INTO KUNDE VALUES ('Fremd')");
            File.Delete(Path.Combine(DConfiguration.SysDbDir, "lohn000001.mdb"));
            await RunSteps((stuff, steps) => stuff.OfflineDatabaseRestoreAsync(target + ".tar.bz", steps, CancellationToken.None));
            Assert.Equal(Original, Data());
        }

        [Fact]
        public async Task Local_backup_allowing_a_locked_database_goes_through_a_firebird_backup_is_encrypted_and_restores()
        {
            CreateData();
            DConfiguration.SysDbPwd = "Geheimnis";
            var target = Path.Combine(DConfiguration.SysDbDir, "..", "Sicherung", "Datenbanksicherung.tar.bz");
            await RunSteps((stuff, steps) => stuff.OfflineDatabaseBackupAsync(target, DConfiguration.SysDbPwd, list =>
            {
                Assert.Equal(new[] { typeof(FixDatabase), typeof(ServerBackup), typeof(Compress) }, list.Select(x => x.GetType()));
                steps(list);
            }, true, CancellationToken.None));

            Execute("DELETE FROM KUNDE", "INSERT INTO KUNDE VALUES ('Fremd')");
            await RunSteps((stuff, steps) => stuff.OfflineDatabaseRestoreAsync(target + "e", steps, CancellationToken.None));
            Assert.Equal(Original, Data());
        }

        [Fact]
        public async Task After_the_password_is_changed_new_backups_use_it_and_older_ones_no_longer_open()
        {
            CreateData();
            DConfiguration.SysDbPwd = "alt";
            var target = Path.Combine(DConfiguration.SysDbDir, "..", "Sicherung", "Sicherung");
            await RunSteps((stuff, steps) => stuff.OfflineDatabaseBackupAsync(target + "-alt", DConfiguration.SysDbPwd, steps, false, CancellationToken.None));

            DConfiguration.SysDbPwd = "neu";
            await RunSteps((stuff, steps) => stuff.OfflineDatabaseBackupAsync(target + "-neu", DConfiguration.SysDbPwd, steps, false, CancellationToken.None));
            Execute("DELETE FROM KUNDE");
            await Assert.ThrowsAsync<CryptographicException>(
                () => RunSteps((stuff, steps) => stuff.OfflineDatabaseRestoreAsync(target + "-alt.tar.bze", steps, CancellationToken.None)));
            await RunSteps((stuff, steps) => stuff.OfflineDatabaseRestoreAsync(target + "-neu.tar.bze", steps, CancellationToken.None));
            Assert.Equal(Original, Data());
        }

        [Fact]
        public async Task Online_backup_is_listed_restored_and_deleted_in_the_backup_store_of_the_customer()
        {
            // Without the licence module "od" the window offers the order page instead of connecting; the storage runs directly.
            Assert.False(new LicenseQuery().HasModule("od"));
            CreateData();
            DConfiguration.SysDbPwd = string.Empty;
            DConfiguration.SysCustomerLogin = "kunde";
            DConfiguration.SysCustomerPassword = new NetworkCredential(string.Empty, "geheim").SecurePassword;
            using (var server = Installation.StartStandInServer(out var port))
            {
                try
                {
                    Registry.SetValue(DConfiguration.InstallKey, "BackupServerUrl", $"http://127.0.0.1:{port}/");
                    var storage = new QuanedexBackupStorage(new BackupConfiguration());
                    await storage.OpenAsync(CancellationToken.None);
                    await RunSteps((stuff, steps) => stuff.OnlineDatabaseBackupAsync("Monatsabschluss", true, steps, CancellationToken.None), storage);
                    var entry = Assert.Single(await storage.GetEntriesAsync(CancellationToken.None));
                    Assert.Equal("Monatsabschluss", entry.Description);
                    Assert.EndsWith(".tar.bze", entry.FileName);

                    Execute("DELETE FROM KUNDE");
                    await RunSteps((stuff, steps) => stuff.OnlineDatabaseRestoreAsync(entry, steps, CancellationToken.None), storage);
                    Assert.Equal(Original, Data());

                    await storage.RemoveAsync(entry, CancellationToken.None);
                    Assert.Empty(await storage.GetEntriesAsync(CancellationToken.None));
                    storage.Close();
                }
                finally
                {
                    server.Kill();
                }
            }
        }
    }
}
