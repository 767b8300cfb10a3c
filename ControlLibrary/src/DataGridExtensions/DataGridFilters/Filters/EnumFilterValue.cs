using System.Collections.Generic;

namespace ControlLibrary.DataGridExtensions.DataGridFilters.Filters.EnumFilter
{
    /// <summary> Фильтр по значениям перечисления (пустой список - все значения) </summary>
    public class EnumFilterValue : BasicFilterValue
    {
        private readonly List<object> items = new List<object>();

        /// <summary> Выбранные значения перечисления </summary>
        public List<object> Items
        {
            get { return items; }
        }
    }
}
