using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Quanedex.Common;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// A fresh installation for the tests: install, configuration and database folders in a temp folder, named in the
    /// (Mono) registry as the README's first-run setup does; the previous registry values come back afterwards.
    /// </summary>
    public sealed class Installation : IDisposable
    {
        private static readonly string[] Names = { "InstallPath", "configpath", "dbpath" };
        private readonly object[] _saved = new object[Names.Length];

        public Installation()
        {
            Root = Path.Combine(Path.GetTempPath(), "quanedex-tests-" + Guid.NewGuid().ToString("N"));
            for (var i = 0; i < Names.Length; i++)
            {
                _saved[i] = Registry.GetValue(DConfiguration.InstallKey, Names[i], null);
                var dir = Path.Combine(Root, Names[i]) + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(dir);
                Registry.SetValue(DConfiguration.InstallKey, Names[i], dir);
            }
        }

        public string Root { get; }

        public static string BinDir => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Runs a program of the build under Mono and returns its exit code.
        /// </summary>
        public static int Run(string exe, string args, int timeoutMs = 60000)
        {
            using (var process = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(BinDir, exe)}\" {args}") { UseShellExecute = false }))
            {
                Assert.True(process.WaitForExit(timeoutMs), exe + " did not end");
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Runs an action in a new application domain: the Konfigurator registers WPF metadata once per domain.
        /// </summary>
        public static void Isolated(CrossAppDomainDelegate action)
        {
            var domain = AppDomain.CreateDomain("Konfigurator-" + Guid.NewGuid().ToString("N"), null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(action);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"Software\Quanedex\Install", true))
            {
                for (var i = 0; i < Names.Length; i++)
                {
                    if (_saved[i] == null)
                    {
                        key.DeleteValue(Names[i], false);
                    }
                    else
                    {
                        key.SetValue(Names[i], _saved[i]);
                    }
                }
            }

            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    [CollectionDefinition(nameof(Installation))]
    public sealed class InstallationCollection : ICollectionFixture<Installation>
    {
    }
}
