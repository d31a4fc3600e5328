// Stand-in for the FastReport renderer (plain stand-in): one page of a report, its data bands, its watermark.
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;

namespace FastReport
{
    public class ReportPage
    {
        internal ReportPage(string name, IList<XElement> bands)
        {
            Name = name;
            Bands = bands;
        }

        public string Name { get; }

        internal IList<XElement> Bands { get; }

        public Watermark Watermark { get; } = new Watermark();
    }

    public class Watermark
    {
        public bool Enabled { get; set; }

        public string Text { get; set; }

        public bool ShowTextOnTop { get; set; }

        public Font Font { get; set; } = SystemFonts.DefaultFont;

        public SolidFill TextFill { get; set; }
    }

    public class SolidFill
    {
        public SolidFill(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }
}
