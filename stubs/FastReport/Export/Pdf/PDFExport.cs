// Stand-in for the FastReport renderer (plain stand-in): PDFExport writes the prepared report's text lines into a PDF
// file, 60 lines a page, in Helvetica (WinAnsi).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace FastReport.Export.Pdf
{
    public class PDFExport : ExportBase
    {
        private const int LinesPerPage = 60;

        public string Title { get; set; }

        public bool AllowCopy { get; set; }

        public bool AllowModify { get; set; }

        public bool AllowPrint { get; set; }

        public bool AllowOpenAfter { get; set; }

        public bool Compressed { get; set; }

        protected override string FileFilter => "PDF-Datei|*.pdf";

        protected override void Write(Report report, string fileName)
        {
            var lines = report.PreparedPages;
            var pageCount = System.Math.Max(1, (lines.Count + LinesPerPage - 1) / LinesPerPage);
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                $"<< /Type /Pages /Kids [{string.Join(" ", Enumerable.Range(0, pageCount).Select(i => $"{4 + 2 * i} 0 R"))}] /Count {pageCount} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            for (var i = 0; i < pageCount; i++)
            {
                var text = new StringBuilder("BT /F1 10 Tf 40 800 Td 12 TL");
                foreach (var line in lines.Skip(i * LinesPerPage).Take(LinesPerPage))
                {
                    text.Append(" (").Append(line.Replace(@"\", @"\\").Replace("(", @"\(").Replace(")", @"\)")).Append(") '");
                }

                text.Append(" ET");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + 2 * i} 0 R >>");
                objects.Add($"<< /Length {Encoding.GetEncoding(1252).GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream");
            }

            var encoding = Encoding.GetEncoding(1252);
            using (var output = new MemoryStream())
            {
                var offsets = new List<long>();
                void Write(string value)
                {
                    var bytes = encoding.GetBytes(value);
                    output.Write(bytes, 0, bytes.Length);
                }

                Write("%PDF-1.4\n");
                for (var i = 0; i < objects.Count; i++)
                {
                    offsets.Add(output.Position);
                    Write($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
                }

                var xref = output.Position;
                Write($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
                foreach (var offset in offsets)
                {
                    Write($"{offset:D10} 00000 n \n");
                }

                Write($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R /Info << /Title ({Title}) >> >>\nstartxref\n{xref}\n%%EOF\n");
                File.WriteAllBytes(fileName, output.ToArray());
            }
        }
    }
}
