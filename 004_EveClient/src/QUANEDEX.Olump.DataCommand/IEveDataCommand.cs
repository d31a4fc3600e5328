namespace QUANEDEX.Olump.DataCommand
{
    /// <summary>
    /// Ein Befehl, den eine Datenansicht (<see cref="DataViews.IEveDataView.Execute"/>) für die ausgewählten Datensätze
    /// ausführt; die Ansicht erkennt ihn an seinem Typ.
    /// </summary>
    public interface IEveDataCommand
    {
    }
}
