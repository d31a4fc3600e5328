// Stand-in for the FastReport renderer (plain stand-in): the settings of preview, designer and preparing.
using System.Drawing;

namespace FastReport.Utils
{
    public static class Config
    {
        public static PreviewSettings PreviewSettings { get; } = new PreviewSettings();

        public static DesignerSettings DesignerSettings { get; } = new DesignerSettings();

        public static ReportSettings ReportSettings { get; } = new ReportSettings();

        public static bool UseOffice2007Form { get; set; }
    }

    public class PreviewSettings
    {
        public PreviewButtons Buttons { get; set; } = PreviewButtons.All;

        public Icon Icon { get; set; }
    }

    public class DesignerSettings
    {
        public bool ShowInTaskbar { get; set; }

        public Icon Icon { get; set; }
    }

    public class ReportSettings
    {
        public bool ShowProgress { get; set; }
    }
}
