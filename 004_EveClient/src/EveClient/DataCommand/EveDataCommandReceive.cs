/*
 * Pairs one received data item with the receive-query information object.
 */
namespace QUANEDEX.Olump.DataCommand
{
    public class EveDataCommandReceive : IEveDataCommand
    {
        public EveDataCommandQueryReceiveInformation Info { get; set; }
        public object DataItem { get; set; }
    }
}
