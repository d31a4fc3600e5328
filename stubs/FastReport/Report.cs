// Stand-in for the FastReport renderer (plain stand-in, no layout engine): a report is the .frx file's pages, each with
// the data bands it names; preparing lists every row of the registered data those bands name, with its values, as text
// lines, and under each row the rows of the bands nested in its band (a list property of the row, or an object as one
// row, named by the last part of their data source, e.g. Meldungen.Messages); these lines are previewed, printed or
// exported.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using FastReport.Export;

namespace FastReport
{
    public class Report : Component
    {
        private readonly List<string> _prepared = new List<string>();
        private XDocument _definition;

        public ReportDictionary Dictionary { get; } = new ReportDictionary();

        public List<ReportPage> Pages { get; } = new List<ReportPage>();

        /// <summary>The text lines of the prepared pages.</summary>
        public IReadOnlyList<string> PreparedPages => _prepared;

        public bool Aborted { get; private set; }

        public void RegisterData(IEnumerable data, string name)
        {
            Dictionary.RegisterData(data, name);
        }

        public void Load(string fileName)
        {
            _definition = XDocument.Load(fileName);
            Pages.Clear();
            Pages.AddRange(_definition.Descendants("ReportPage").Select(x => new ReportPage(
                (string)x.Attribute("Name"),
                x.Elements("DataBand").ToList())));
        }

        public bool Prepare()
        {
            return Prepare(false);
        }

        public bool Prepare(bool append)
        {
            if (!append)
            {
                _prepared.Clear();
            }

            foreach (var page in Pages)
            {
                _prepared.Add(page.Watermark.Enabled ? $"{page.Name} ({page.Watermark.Text})" : page.Name);
                foreach (var band in page.Bands)
                {
                    Prepare(band, Dictionary.Find((string)band.Attribute("DataSource")));
                }
            }

            return _prepared.Count != 0;
        }

        private void Prepare(XElement band, IEnumerable rows)
        {
            foreach (var row in rows ?? new object[0])
            {
                _prepared.AddRange(row.GetType().GetProperties().Where(x => x.GetIndexParameters().Length == 0)
                    .Select(x => $"{x.Name}: {Value(x, row)}"));
                _prepared.Add(string.Empty);
                foreach (var nested in band.Elements("DataBand"))
                {
                    var value = row.GetType().GetProperty(((string)nested.Attribute("DataSource")).Split('.').Last())?.GetValue(row);
                    Prepare(nested, value as IEnumerable ?? (value == null ? null : new[] { value }));
                }
            }
        }

        private static object Value(System.Reflection.PropertyInfo property, object row)
        {
            try
            {
                return property.GetValue(row);
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                return ex.InnerException?.Message;
            }
        }

        public void ShowPrepared()
        {
            ShowPrepared(true);
        }

        public void ShowPrepared(bool modal)
        {
            var form = new Form { Text = "Vorschau", Width = 700, Height = 800, ShowIcon = Utils.Config.PreviewSettings.Icon != null, Icon = Utils.Config.PreviewSettings.Icon };
            form.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = string.Join(Environment.NewLine, _prepared) });
            if (modal)
            {
                form.ShowDialog();
            }
            else
            {
                form.Show();
            }
        }

        /// <summary>There is no designer here: shows the report's definition.</summary>
        public void Design()
        {
            Design(true);
        }

        public void Design(bool modal)
        {
            MessageBox.Show(_definition?.ToString() ?? string.Empty, "Bericht");
        }

        public bool ShowPrintDialog(out PrinterSettings settings)
        {
            using (var dialog = new PrintDialog())
            {
                settings = dialog.PrinterSettings;
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }

        public void PrintPrepared()
        {
            PrintPrepared(new PrinterSettings());
        }

        public void PrintPrepared(PrinterSettings settings)
        {
            var line = 0;
            using (var document = new PrintDocument { PrinterSettings = settings })
            using (var font = new Font(FontFamily.GenericMonospace, 9))
            {
                document.PrintPage += (s, e) =>
                {
                    for (var y = e.MarginBounds.Top; line < _prepared.Count && y + font.Height <= e.MarginBounds.Bottom; y += font.Height)
                    {
                        e.Graphics.DrawString(_prepared[line++], font, Brushes.Black, e.MarginBounds.Left, y);
                    }

                    e.HasMorePages = line < _prepared.Count;
                };
                Aborted = false;
                try
                {
                    document.Print();
                }
                catch (InvalidPrinterException)
                {
                    Aborted = true;
                    throw;
                }
            }
        }

        public void Export(ExportBase export, string fileName)
        {
            export.Export(this, fileName);
        }
    }
}
