namespace ControlLibrary.DataGridExtensions.DataGridFilters.Filters
{
    /// <summary> Значение фильтра столбца таблицы </summary>
    public abstract class BasicFilterValue
    {
        /// <summary> Имя свойства (столбца), по которому фильтруется выборка </summary>
        public string PropertyName { get; set; }
    }
}
