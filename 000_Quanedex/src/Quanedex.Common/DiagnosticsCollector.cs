using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Quanedex.Common
{
    /// <summary>
    /// Sammelt Diagnosedaten (System, Installation, Einstellungen ohne Kennwörter, Dateien des Datenbankverzeichnisses),
    /// zeigt sie an und speichert sie in eine Datei für den Support.
    /// </summary>
    public class DiagnosticsCollector : Form
    {
        private readonly TextBox _text;

        public DiagnosticsCollector()
        {
            Text = "Diagnosedaten - " + DOffice.Product;
            Width = 640;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            _text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = Collect() };
            var save = new Button { Text = "Speichern...", Dock = DockStyle.Bottom };
            save.Click += (s, e) =>
            {
                using (var dlg = new SaveFileDialog { FileName = "Diagnosedaten.txt", Filter = "Textdateien|*.txt" })
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        SaveTo(dlg.FileName);
                        DDialog.MsgInfo($"Die Diagnosedaten wurden in {dlg.FileName} gespeichert.");
                    }
                }
            };
            Controls.Add(_text);
            Controls.Add(save);
        }

        public static string Collect()
        {
            var text = new StringBuilder();
            text.AppendLine($"Erstellt: {DateTime.Now:O}");
            text.AppendLine($"Betriebssystem: {Environment.OSVersion}, 64 Bit: {Environment.Is64BitOperatingSystem}");
            text.AppendLine($"Laufzeit: {Environment.Version}, Rechner: {Environment.MachineName}, Prozessoren: {Environment.ProcessorCount}");
            text.AppendLine($"Installationsverzeichnis: {DConfiguration.SysInstallDir}");
            text.AppendLine($"Konfigurationsverzeichnis: {DConfiguration.SysConfigDir}");
            text.AppendLine($"Datenbankverzeichnis: {DConfiguration.SysDbDir}");
            text.AppendLine();
            text.AppendLine("Einstellungen:");
            foreach (var setting in DConfigurationDb.GetCurrentSettings().OrderBy(x => x.Key))
            {
                var secret = setting.Key.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0 || setting.Key.EndsWith("Pwd");
                text.AppendLine($"  {setting.Key} = {(secret ? "***" : setting.Value)}");
            }

            text.AppendLine();
            text.AppendLine("Dateien im Datenbankverzeichnis:");
            var files = new DFileCollection();
            files.AddFiles(DConfiguration.SysDbDir, true);
            foreach (var file in files)
            {
                text.AppendLine($"  {file} ({DFormat.ToFileSize(new FileInfo(file).Length)})");
            }

            return text.ToString();
        }

        public void SaveTo(string fileName)
        {
            File.WriteAllText(fileName, _text.Text, Encoding.UTF8);
        }
    }
}
