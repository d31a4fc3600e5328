using System;
using System.IO;
using Portable.Licensing;
using Quanedex.Common;
using Quanedex.Common.Update.Scheduler;
using Quanedex.LicenseInformation;
using Quanedex.Start.Utilities.Licenses;
using Xunit;

namespace Program.Tests
{
    [Collection(nameof(Installation))]
    public class RuleTests
    {
        private static License Licence(string id, int quantity)
        {
            return License.Load($"<License><Id>{id}</Id><Type>Standard</Type><Quantity>{quantity}</Quantity></License>");
        }

        [Fact]
        public void Licences_are_queried_again_after_the_interval_or_when_the_clock_went_back()
        {
            var interval = new LicenseQueryInterval();
            var now = new DateTime(2026, 12, 10, 9, 0, 0);
            Assert.True(interval.IsQueryRequired(now, DLicenseQueryInterval.Daily, null));
            Assert.False(interval.IsQueryRequired(now, DLicenseQueryInterval.Daily, now.AddHours(-8)));
            Assert.True(interval.IsQueryRequired(now, DLicenseQueryInterval.Daily, now.AddHours(-10)));
            Assert.False(interval.IsQueryRequired(now, DLicenseQueryInterval.Weekly, now.AddDays(-6)));
            Assert.True(interval.IsQueryRequired(now, DLicenseQueryInterval.Weekly, now.AddDays(-7)));
            Assert.True(interval.IsQueryRequired(now, DLicenseQueryInterval.Monthly, now.AddDays(1)));
            Assert.False(interval.IsQueryRequired(now, DLicenseQueryInterval.Never, null));
        }

        [Fact]
        public void An_activation_result_tells_activated_replaced_and_deactivated_licences_apart()
        {
            const string a = "00000000-0000-0000-0000-00000000000a", b = "00000000-0000-0000-0000-00000000000b", c = "00000000-0000-0000-0000-00000000000c";
            var result = new LicenseActivationResult(new[] { Licence(a, 1), Licence(b, 1) }, new[] { Licence(b, 2), Licence(c, 1) });
            Assert.Equal(new Guid(c), Assert.Single(result.LicensesToActivate).Id);
            Assert.Equal(new Guid(b), Assert.Single(result.LicensesToReplace).Id);
            Assert.Equal(new Guid(a), Assert.Single(result.LicensesToDeactivate).Id);
            Assert.True(result.IsChanged);
            Assert.False(new LicenseActivationResult(new[] { Licence(a, 1) }, new[] { Licence(a, 1) }).IsChanged);
        }

        [Fact]
        public void Stored_settings_convert_to_their_types()
        {
            Assert.Equal(DDatabaseType.Firebird, DConfiguration.ConvertToTargetType("firebird", typeof(DDatabaseType)));
            Assert.Equal(DDatabaseType.Firebird, DConfiguration.ConvertToTargetType("1", typeof(DDatabaseType)));
            Assert.Null(DConfiguration.ConvertToTargetType("", typeof(int?)));
            Assert.Equal(650, DConfiguration.ConvertToTargetType("650", typeof(int?)));
            var date = new DateTime(2026, 12, 10, 9, 30, 0, DateTimeKind.Local);
            Assert.Equal(date, DConfiguration.ConvertToTargetType(date.ToString("o"), typeof(DateTime?)));

            var tasks = new UpdateTaskConfig();
            tasks.Load();
            tasks.InfoCheckInterval = CheckInterval.Hourly;
            Assert.True(tasks.IsChanged);
            tasks.Save();
            var reloaded = new UpdateTaskConfig();
            reloaded.Load();
            Assert.Equal(CheckInterval.Hourly, reloaded.InfoCheckInterval);
            Assert.False(reloaded.IsChanged);
        }

        [Fact]
        public void Command_line_switches_numbers_and_sizes_are_read_and_shown_as_the_dialogs_expect()
        {
            var cmdLine = new DCmdLine(new[] { "/K", "--regrepair", "-sx" });
            Assert.True(cmdLine.ParamExists("k"));
            Assert.True(cmdLine.ParamExists("regrepair"));
            Assert.False(cmdLine.ParamExists("s"));

            Assert.Equal(1, DFormat.ToInt("abc", 1, 65535));
            Assert.Equal(65535, DFormat.ToInt("70000", 1, 65535));
            Assert.Equal("0 Bytes", DFormat.ToFileSize(0));
            Assert.Equal("1,5 KB", DFormat.ToFileSize(1536));
            Assert.Equal("5 MB", DFormat.ToFileSize(5 * 1024 * 1024));
        }

        [Fact]
        public void The_database_size_counts_each_file_once_also_under_windows_style_subfolders()
        {
            var dbDir = DConfiguration.SysDbDir;
            Directory.CreateDirectory(Path.Combine(dbDir, "Elster", "psa"));
            File.WriteAllBytes(Path.Combine(dbDir, "Elster", "psa", "psa.dat"), new byte[100]);
            File.WriteAllBytes(Path.Combine(dbDir, "test.fdb"), new byte[20]);
            var files = new DFileCollection();
            files.AddFiles(dbDir, "*.fdb");
            files.AddFiles(dbDir, "*.fdb");
            files.AddFiles(dbDir + @"Elster\psa", true);
            Assert.Equal(120, files.Filesize);
            File.Delete(Path.Combine(dbDir, "test.fdb"));
            Directory.Delete(Path.Combine(dbDir, "Elster", "psa"), true);
        }
    }
}
