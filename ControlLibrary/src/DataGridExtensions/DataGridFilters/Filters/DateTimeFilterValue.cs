using System;

namespace ControlLibrary.DataGridExtensions.DataGridFilters.Filters.DateTimeFilter
{
    /// <summary> Фильтр по диапазону дат (границы включаются; null - граница не задана) </summary>
    public class DateTimeFilterValue : BasicFilterValue
    {
        public DateTime? MinValue { get; set; }

        public DateTime? MaxValue { get; set; }
    }
}
