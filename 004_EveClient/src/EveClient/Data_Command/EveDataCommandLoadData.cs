/*
 * Holds no data, so only its type tells the handler to load.
 */
namespace QUANEDEX.Olump.DataCommand
{
    public class EveDataCommandLoadData : IEveDataCommand
    {
    }
}
