// Stand-in for the FastReport renderer (plain stand-in): the base of the exports of a prepared report.
using System.Diagnostics;
using System.Windows.Forms;

namespace FastReport.Export
{
    public abstract class ExportBase
    {
        private Report _report;

        public bool OpenAfterExport { get; set; }

        public bool ShowProgress { get; set; }

        protected abstract string FileFilter { get; }

        public void SetReport(Report report)
        {
            _report = report;
        }

        /// <summary>Asks for the file and exports the report into it.</summary>
        public void Export(Report report)
        {
            using (var dialog = new SaveFileDialog { Filter = FileFilter })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Export(report ?? _report, dialog.FileName);
                }
            }
        }

        internal void Export(Report report, string fileName)
        {
            Write(report, fileName);
            if (OpenAfterExport)
            {
                Process.Start(fileName);
            }
        }

        protected abstract void Write(Report report, string fileName);
    }
}
