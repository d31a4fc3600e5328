namespace QUANEDEX.Olump.Data.Classes.Record
{
    /// <summary>
    /// Ein Meldesatz, aufbereitet für den Ausdruck.
    /// </summary>
    public interface IRecord
    {
    }
}
