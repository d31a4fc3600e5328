/*
 * Pairs one data item with the send-query information object that applies to it.
 */
namespace QUANEDEX.Olump.DataCommand
{
    public class EveDataCommandSend : IEveDataCommand
    {
        public EveDataCommandQuerySendInformation Info { get; set; }
        public object DataItem { get; set; }
    }
}
