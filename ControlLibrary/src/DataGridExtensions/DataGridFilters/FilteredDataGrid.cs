/*
 * Adds provider-side sorting, header text filters and row dragging to a data grid. Every column
 * header gets a template with a caption and a text box. The grid catches each TextChanged from
 * those boxes and stores a Contains filter keyed by the column's SortMemberPath. When ItemsSource
 * is an IVirtualizingCollection, the sort field, the sort direction and the filter list go to its
 * provider, and the collection is refreshed. Otherwise the base sort or an Items.Filter predicate
 * does the work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using ControlLibrary.DataGridExtensions.DataGridFilters.CollectionFilters;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters.TextFilter;
using Utilities.DataVirtualization;
using Utilities.Helpers;

namespace ControlLibrary.DataGridExtensions.DataGridFilters
{
    /// <summary>
    /// Таблица над VirtualizingCollection: сортировка по столбцу и текстовые фильтры в заголовках
    /// передаются поставщику элементов коллекции (IBasicSortableItemsProvider, IFilteredItemsProvider),
    /// после чего коллекция перечитывается; другие коллекции сортируются и фильтруются своим представлением. Выделенные строки можно перетаскивать (DragDropDataGridSelectorData).
    /// </summary>
    public class FilteredDataGrid : Microsoft.Windows.Controls.DataGrid
    {
        /// <summary>
        /// Header template: the header value in a TextBlock, above an unnamed TextBox that is
        /// reached only through the TextChanged event.
        /// </summary>
        private const string FilterHeaderTemplate =
            @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""><StackPanel><TextBlock Text=""{Binding}"" /><TextBox MinWidth=""40"" /></StackPanel></DataTemplate>";

        /// <summary>
        /// Keyed by SortMemberPath, so each column has at most one filter; empty text removes the
        /// entry.
        /// </summary>
        private readonly Dictionary<string, TextFilterValue> filters = new Dictionary<string, TextFilterValue>();
        /// <summary>
        /// Where the left button went down on a selected row, relative to the grid; null when no
        /// drag can start.
        /// </summary>
        private Point? dragStart;

        public FilteredDataGrid()
        {
            Style headerStyle = new Style(typeof(DataGridColumnHeader));
            headerStyle.Setters.Add(new Setter(ContentControl.ContentTemplateProperty,
                                               System.Windows.Markup.XamlReader.Parse(FilterHeaderTemplate)));
            ColumnHeaderStyle = headerStyle;
            // TextChanged bubbles, so this one handler receives changes from every text box in the
            // grid; boxes outside headers are dropped later.
            AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent,
                       new TextChangedEventHandler(OnFilterTextChanged));
        }

        /// <summary>
        /// Null when ItemsSource is not a virtualizing collection, which sends sorting and
        /// filtering to the built-in view paths.
        /// </summary>
        private IVirtualizingCollection Collection
        {
            get { return ItemsSource as IVirtualizingCollection; }
        }

        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            IBasicSortableItemsProvider provider = Collection == null ? null : Collection.Provider as IBasicSortableItemsProvider;
            if (provider == null)
            {
                base.OnSorting(eventArgs);
                return;
            }
            DataGridColumn column = eventArgs.Column;
            // An ascending column turns descending; a descending or unsorted column turns
            // ascending.
            ListSortDirection direction = column.SortDirection == ListSortDirection.Ascending
                                              ? ListSortDirection.Descending
                                              : ListSortDirection.Ascending;
            // The provider holds a single sort field, so only one column keeps a sort arrow.
            foreach (DataGridColumn other in Columns)
                other.SortDirection = null;
            column.SortDirection = direction;
            provider.UntypedSortField = column.SortMemberPath;
            provider.SortDirection = direction;
            // Refresh reloads items through the provider in the new order; Handled stops the base
            // class from also sorting the loaded items.
            Collection.Refresh();
            eventArgs.Handled = true;
        }

        private void OnFilterTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox box = e.OriginalSource as TextBox;
            DataGridColumnHeader header = VisualHelper.GetVisualParent<DataGridColumnHeader>(box);
            // Without a SortMemberPath there is no property to filter on.
            if (header == null || header.Column == null || string.IsNullOrEmpty(header.Column.SortMemberPath))
                return;
            string propertyName = header.Column.SortMemberPath;
            if (box.Text.Length == 0)
                filters.Remove(propertyName);
            else
                filters[propertyName] = new TextFilterValue { PropertyName = propertyName, Text = box.Text, Mode = TextFilterMode.Contains };
            e.Handled = true;

            IFilteredItemsProvider provider = Collection == null ? null : Collection.Provider as IFilteredItemsProvider;
            if (provider != null)
            {
                // The provider always gets every active filter, e.g. typing "ab" under Name while
                // Code holds "7" sends two entries.
                provider.FilterData = filters.Values.Cast<BasicFilterValue>().ToList();
                Collection.Refresh();
            }
            else
            {
                // Обычная коллекция фильтруется её представлением
                Items.Filter = filters.Count == 0 ? null : (Predicate<object>)MatchesFilters;
            }
        }

        /// <summary>
        /// All filters must match: the property must exist, be non-null, and its ToString must
        /// contain the text ignoring case, so "ab" matches "CAB".
        /// </summary>
        private bool MatchesFilters(object item)
        {
            foreach (TextFilterValue filter in filters.Values)
            {
                PropertyInfo property = item.GetType().GetProperty(filter.PropertyName);
                object value = property == null ? null : property.GetValue(item, null);
                if (value == null || value.ToString().IndexOf(filter.Text, StringComparison.CurrentCultureIgnoreCase) < 0)
                    return false;
            }
            return true;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            Microsoft.Windows.Controls.DataGridRow row =
                VisualHelper.GetVisualParent<Microsoft.Windows.Controls.DataGridRow>(e.OriginalSource as DependencyObject);
            // A press on an unselected or editing row only selects or edits; starting a drag needs
            // a press on an already selected row.
            dragStart = row != null && row.IsSelected && !row.IsEditing ? e.GetPosition(this) : (Point?)null;
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (dragStart == null || e.LeftButton != MouseButtonState.Pressed)
                return;
            Vector moved = e.GetPosition(this) - dragStart.Value;
            if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;
            // Cleared first, so one press starts at most one drag.
            dragStart = null;
            // Copied so that a change of selection during the drag leaves the payload unchanged.
            IList dragged = new ArrayList(SelectedItems);
            DataObject data = new DataObject(typeof(DragDropDataGridSelectorData), new DragDropDataGridSelectorData(dragged));
            DragDrop.DoDragDrop(this, data, DragDropEffects.Move | DragDropEffects.Copy);
        }
    }
}
