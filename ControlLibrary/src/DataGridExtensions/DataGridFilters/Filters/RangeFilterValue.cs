namespace ControlLibrary.DataGridExtensions.DataGridFilters.Filters.RangeFilter
{
    /// <summary> Фильтр по диапазону чисел (границы включаются; null - граница не задана) </summary>
    public class RangeFilterValue : BasicFilterValue
    {
        public object MinValue { get; set; }

        public object MaxValue { get; set; }
    }
}
