// Stand-in for the Infragistics WPF controls (compile-time only here): XamDataGrid, a read-only WPF data grid over its
// DataSource; the selection is kept as records and cells, the Delete key asks RecordsDeleting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter.Events;

namespace Infragistics.Windows.DataPresenter
{
    public class XamDataGrid : DataGrid
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource), typeof(IEnumerable), typeof(XamDataGrid), new PropertyMetadata((d, e) => ((XamDataGrid)d).ItemsSource = (IEnumerable)e.NewValue));

        public XamDataGrid()
        {
            IsReadOnly = true;
            SelectionChanged += (s, e) => OnSelectionChanged();
            SelectedCellsChanged += (s, e) => OnSelectionChanged();
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Delete && SelectedItems.Records.Count != 0)
                {
                    RecordsDeleting?.Invoke(this, new RecordsDeletingEventArgs(SelectedItems.Records.ToArray()));
                    e.Handled = true;
                }
            };
        }

        public event EventHandler<RecordsDeletingEventArgs> RecordsDeleting;

        public event EventHandler<SelectedItemsChangedEventArgs> SelectedItemsChanged;

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public ObservableCollection<FieldLayout> FieldLayouts { get; } = new ObservableCollection<FieldLayout>();

        public IEnumerable<DataRecord> Records => Items.Cast<object>().Select(x => new DataRecord(x));

        public new SelectedItemCollection SelectedItems { get; } = new SelectedItemCollection();

        private void OnSelectionChanged()
        {
            var rows = base.SelectedItems.Cast<object>().ToList();
            SelectedItems.Records = rows.Select(x => new DataRecord(x)).ToList();
            SelectedItems.Cells = SelectedCells.Where(x => !rows.Contains(x.Item)).Select(x => new Cell(new DataRecord(x.Item))).ToList();
            SelectedItemsChanged?.Invoke(this, new SelectedItemsChangedEventArgs());
        }
    }
}
