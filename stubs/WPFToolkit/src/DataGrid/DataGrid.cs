// Stand-in for the WPF Toolkit DataGrid (Microsoft.Windows.Controls, assembly WPFToolkit):
// hands on to the DataGrid of WPF 4 (System.Windows.Controls).
using System;
using System.Windows;

namespace Microsoft.Windows.Controls
{
    /// <summary> Таблица WPF Toolkit: таблица WPF 4, строки которой - DataGridRow этой сборки </summary>
    public class DataGrid : System.Windows.Controls.DataGrid
    {
        /// <summary> Конец правки ячейки (аргументы - тип этой сборки) </summary>
        public new event EventHandler<DataGridCellEditEndingEventArgs> CellEditEnding;

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DataGridRow();
        }

        protected override void OnCellEditEnding(System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            EventHandler<DataGridCellEditEndingEventArgs> handler = CellEditEnding;
            if (handler != null)
            {
                DataGridCellEditEndingEventArgs args = new DataGridCellEditEndingEventArgs(e);
                handler(this, args);
                e.Cancel = args.Cancel;
            }
        }
    }

    /// <summary> Строка таблицы </summary>
    public class DataGridRow : System.Windows.Controls.DataGridRow
    {
    }

    /// <summary> Аргументы конца правки ячейки </summary>
    public class DataGridCellEditEndingEventArgs : System.Windows.Controls.DataGridCellEditEndingEventArgs
    {
        public DataGridCellEditEndingEventArgs(System.Windows.Controls.DataGridCellEditEndingEventArgs e)
            : base(e.Column, e.Row, e.EditingElement, e.EditAction)
        {
            Cancel = e.Cancel;
        }
    }

    public class DataGridTextColumn : System.Windows.Controls.DataGridTextColumn
    {
    }

    public class DataGridComboBoxColumn : System.Windows.Controls.DataGridComboBoxColumn
    {
    }

    public class DataGridCheckBoxColumn : System.Windows.Controls.DataGridCheckBoxColumn
    {
    }

    public class DataGridTemplateColumn : System.Windows.Controls.DataGridTemplateColumn
    {
    }
}
