using System.Collections.Generic;
using ControlLibrary.DataGridExtensions.DataGridFilters.Filters;

namespace ControlLibrary.DataGridExtensions.DataGridFilters.CollectionFilters
{
    /// <summary> Поставщик элементов, отбирающий их по значениям фильтров столбцов </summary>
    public interface IFilteredItemsProvider
    {
        /// <summary> Значения фильтров </summary>
        IEnumerable<BasicFilterValue> FilterData { get; set; }
    }
}
