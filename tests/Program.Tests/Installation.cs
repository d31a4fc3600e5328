using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
        private const string InstallKey = @"Software\Quanedex\Install";
        private static readonly string[] Names = { "InstallPath", "configpath", "dbpath" };
        private readonly object[] _saved = new object[Names.Length];

        public Installation()
        {
            Root = Path.Combine(Path.GetTempPath(), "quanedex-tests-" + Guid.NewGuid().ToString("N"));
            using (var key = Registry.LocalMachine.CreateSubKey(InstallKey))
            {
                for (var i = 0; i < Names.Length; i++)
                {
                    _saved[i] = key.GetValue(Names[i]);
                    var dir = Path.Combine(Root, Names[i]) + Path.DirectorySeparatorChar;
                    Directory.CreateDirectory(dir);
                    key.SetValue(Names[i], dir);
                }

                // Mono keeps registry keys in memory per application domain: write them out for the domains and programs the tests start.
                key.Flush();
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
        /// A port of 127.0.0.1 that is free now.
        /// </summary>
        public static int FreePort()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        /// <summary>
        /// Starts the stand-in server on a free port of 127.0.0.1 (with further arguments) and returns its process once it listens.
        /// </summary>
        public static Process StartStandInServer(out int port, string arguments = "")
        {
            port = FreePort();
            var server = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(BinDir, "StandInServer.exe")}\" --port {port} {arguments}")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            Assert.StartsWith("listening", server.StandardOutput.ReadLine());
            return server;
        }

        /// <summary>
        /// Runs an action in a new application domain: the Konfigurator registers WPF metadata once per domain, and
        /// a new domain reads the registry afresh.
        /// </summary>
        public static void Isolated(CrossAppDomainDelegate action)
        {
            var domain = AppDomain.CreateDomain("Konfigurator-" + Guid.NewGuid().ToString("N"), null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                var failure = runner.Run(action);
                if (failure != null)
                {
                    Assert.Fail(failure);
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private sealed class Runner : MarshalByRefObject
        {
            public string Run(CrossAppDomainDelegate action)
            {
                try
                {
                    action();
                    return null;
                }
                catch (Exception e)
                {
                    return e.ToString();
                }
            }
        }

        public void Dispose()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(InstallKey))
            {
                key.DeleteSubKeyTree("Proxy", false);
                key.DeleteSubKeyTree("Ocx", false);
                key.DeleteValue("LicenseServerUrl", false);
                key.DeleteValue("BackupServerUrl", false);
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

                key.Flush();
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
