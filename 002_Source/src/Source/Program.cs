/*
 * Entry point that either applies command-line maintenance options or starts the configuration
 * window. Main first loads the settings and sets up certificate validation, then parses the
 * arguments with Mono.Options. If a registry value or OCX registration was requested, it applies
 * those without showing the UI; any error is shown in a message box and the process exits with
 * code 1. Otherwise it checks the OCX registration, possibly relaunching itself elevated with "-r"
 * and waiting for that child, and then runs the Config form with the original arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.Authentication;
using System.Threading;
using System.Windows.Forms;
using Quanedex.Common;
using Quanedex.Common.Initialization;
using Quanedex.LicenseInformation;
using Quanedex.Start.Utilities;
using Microsoft.Win32;
using Mono.Options;
using Environment = System.Environment;
using MessageBox = System.Windows.Forms.MessageBox;
using Path = System.IO.Path;
using Task = System.Threading.Tasks.Task;

namespace Quanedex
{
    // ----------------- Programmstart ---------------------

    static class Program
    {
        /// <summary>
        /// Holds the options parsed by Main; duplicate registry keys keep the last value given.
        /// </summary>
        private class OptionsInfo
        {
            public bool RegisterOcxControls = false;

            /// <summary>
            /// True only when neither option was given, which sends Main down the UI path.
            /// </summary>
            public bool IsEmpty => !RegisterOcxControls && SetRegistryValues.Count == 0;

            public Dictionary<string, string> SetRegistryValues = new Dictionary<string, string>();
        }

        [STAThread]
        private static void Main(string[] args)
        {
            // The settings cache is switched on before the first settings read.
            DConfigurationDb.UseSettingsCache = true;
            DConfigurationDb.GetCurrentSettings();

            Initialization.InitCertValidation();

            var optInfos = new OptionsInfo();
            // With the two-argument callback, Mono.Options splits "-x Path=Value" at its
            // separator, so the dictionary key is the full registry path and the value is the data
            // to write. A bare "-r" sets true, while "-r-" passes null and sets false.
            var optionSet = new OptionSet
            {
                { "x|sr|set-registry:", (k, v) => optInfos.SetRegistryValues[k] = v },
                { "r|roc|register-ocx-controls", x => optInfos.RegisterOcxControls = x != null }
            };

            // Unrecognised arguments are returned by Parse and discarded here, though Config still
            // receives the full args array.
            optionSet.Parse(args);

            if (!optInfos.IsEmpty)
            {
                try
                {
                    // Registry values are written first, so a failure there skips OCX
                    // registration.
                    SetRegistryValues(optInfos.SetRegistryValues);

                    if (optInfos.RegisterOcxControls)
                    {
                        RegisterOcxControls(true);
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    Environment.Exit(1);
                }
            }
            else
            {
                CheckOcxRegistry();

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Config(args));
            }
        }

        private static void CheckOcxRegistry()
        {
            var valid = OcxControlRegistration.ValidateRegistration();

            // Non-admins are asked first, with No as the default button, while admins relaunch
            // without a prompt. The "-r" child takes the maintenance path, registers the controls
            // and exits.
            if (valid == false)
            {
                if (!DSystem.IsAdmin())
                {
                    if (MessageBox.Show("Es müssen Einstellungen vorgenommen werden für die Administrator-Berechtigungen benötigt werden. Wollen Sie die Einstellungen jetzt als Administrator vornehmen?",
                            "Einstellungen als Administrator", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Exclamation,
                            MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        StartAsAdmin("-r");
                    }
                }
                else
                {
                    StartAsAdmin("-r");
                }
            }
        }

        internal static bool CanStartAsAdmin()
        {
            return CanStartAsAdmin("Für diese Aktion werden Administrator-Berechtigungen benötigt. Wollen Sie diese Aktion jetzt ausführen?");
        }

        internal static bool CanStartAsAdmin(string message)
        {
            // Short-circuits, so an administrator never sees the dialog.
            return DSystem.IsAdmin() || MessageBox.Show(
                       message,
                       "Aktion als Administrator ausführen",
                       MessageBoxButtons.YesNo,
                       MessageBoxIcon.Exclamation,
                       MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }

        internal static void StartAsAdmin(string args)
        {
            StartAsAdmin(Assembly.GetExecutingAssembly().Location, args);
        }

        internal static void StartAsAdmin(string app, string args)
        {
            using var proc = new Process();

            var info = new ProcessStartInfo(app);

            info.Arguments = args;

            // From Windows version 6.0 on, the "runas" verb with shell execute requests UAC
            // elevation; older versions start the process normally.
            if (Environment.OSVersion.Version >= new Version(6, 0))
            {
                info.UseShellExecute = true;
                info.Verb = "runas";
            }

            proc.StartInfo = info;
            proc.Start();
            // Blocks the caller until the launched process has exited.
            proc.WaitForExit();
        }

        private static void RegisterOcxControls(bool registerAllControls)
        {
            if (!DSystem.IsAdmin())
            {
                throw new NotSupportedException("Sie müssen ein Administrator sein um die OCX-Dateien zu registrieren.");
            }

            OcxControlRegistration.RegisterControls(registerAllControls);
        }

        internal static void SetRegistryValues(Dictionary<string, string> regValues)
        {
            try
            {
                foreach (var setValue in regValues)
                {
                    SetRegistryValue(setValue);
                }
            }
            catch (Exception e)
            {
                // Any failure is rethrown as NotSupportedException. Non-admins get only the
                // permission message, without the original error.
                if (!DSystem.IsAdmin())
                {
                    throw new NotSupportedException("Sie müssen ein Administrator sein um Registry-Werte zu setzen.");
                }
                else
                {
                    throw new NotSupportedException($"Fehler beim Setzen der Registry-Werte: {e.Message}", e);
                }
            }
        }

        internal static async Task UpdateLicenses(MachineInformation machineInfo, CancellationToken ct)
        {
            using var manager = new LicenseManagement(machineInfo);

            var licenses = LicenseStore.Load().ToList();

            try
            {
                // Invalid credentials are ignored so activations are still validated. Any other
                // exception propagates, and the licenses are then not saved.
                await manager.LoginAsync(ct);
            }
            catch (InvalidCredentialException)
            {
                // Ignore these errors
            }

            await manager.ValidateActivationsAsync(licenses, ct);
            LicenseStore.Save(licenses);
        }

        private static void SetRegistryValue(KeyValuePair<string, string> setValue)
        {
            // For "HKEY_CURRENT_USER\Software\App\Mode", regKey becomes
            // "HKEY_CURRENT_USER\Software\App" and regName "Mode". With no backslash, Math.Max
            // keeps the length at 0, so regKey is empty and regName is the whole key.
            var regKey = setValue.Key.Substring(0, Math.Max(0, setValue.Key.LastIndexOf('\\')));
            var regName = setValue.Key.Substring(setValue.Key.LastIndexOf('\\') + 1);

            var regValue = DConfiguration.ConvertToTargetType(setValue.Value, typeof(string));

            // Registry.SetValue creates a missing key. A path without a valid root key throws, and
            // SetRegistryValues converts that into its NotSupportedException.
            Registry.SetValue(regKey, regName, regValue);
        }
    }
}
