/*
 * Bundles a FastReport report with flags for preview, outgoing and designer display, and the
 * single item to print.
 */
namespace QUANEDEX.Olump.DataCommand
{
    public class EveDataCommandPrint : IEveDataCommand
    {
        public FastReport.Report Report { get; set; }
        public bool Preview { get; set; }
        public bool Outgoing { get; set; }
        public bool ShowDesigner { get; set; }
        public object DataItem { get; set; }
    }
}
