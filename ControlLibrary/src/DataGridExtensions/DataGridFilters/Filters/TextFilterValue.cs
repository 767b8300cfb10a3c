namespace ControlLibrary.DataGridExtensions.DataGridFilters.Filters.TextFilter
{
    /// <summary> Способ сравнения текста фильтра </summary>
    public enum TextFilterMode
    {
        StartsWith,
        EndsWith,
        Contains
    }

    /// <summary> Фильтр по тексту </summary>
    public class TextFilterValue : BasicFilterValue
    {
        /// <summary> Текст фильтра (null - фильтр не задан) </summary>
        public string Text { get; set; }

        /// <summary> Способ сравнения </summary>
        public TextFilterMode Mode { get; set; }
    }
}
