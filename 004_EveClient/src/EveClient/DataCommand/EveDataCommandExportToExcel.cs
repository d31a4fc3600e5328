/*
 * Carries only the target file name for an export command.
 */
namespace QUANEDEX.Olump.DataCommand
{
    public class EveDataCommandExportToExcel : IEveDataCommand
    {
        public string FileName { get; set; }
    }
}
