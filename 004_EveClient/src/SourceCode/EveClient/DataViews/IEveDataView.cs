using Quanedex.Entities;

namespace QUANEDEX.Olump.DataViews
{
    public interface IEveDataView
    {
        // Ausführung von Befehlen im Kontext der View
        void Execute(DataCommand.IEveDataCommand command);

        // Einbindung des Ribbons
        Infragistics.Windows.Ribbon.RibbonTabItem GetRibbonTab();

        // Suchen von Controls im Ribbon anhand des Namen (x:Name)
        object FindRibbonControl(string name);

        System.Collections.Generic.IEnumerable<EveDataViewGroupFilter> GroupFilters { get; }

        EveDataViewGroupFilter ActiveFilter { get; set; }

        // Rückgabe der ausgewählten Datensätze
        System.Collections.Generic.IEnumerable<object> GetSelectedItems(bool allowNoneSelectedAsAllSelected = true);

        EveDataViewCapabilities Capabilities { get; }

        bool CanHandle(EveMeldeDatenVerfahrensKuerzel verfahren, bool deepSearch);

        EveDataViewOutlookGroupBehaviour GetOutlookGroupBehaviour(bool inFirstTab, EveDataViewGroupFilter filter);
    }
}
