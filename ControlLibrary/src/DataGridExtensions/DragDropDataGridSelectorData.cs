using System.Collections;

namespace ControlLibrary.DataGridExtensions
{
    /// <summary> Данные перетаскивания строк таблицы: перетаскиваемые элементы </summary>
    public class DragDropDataGridSelectorData
    {
        public DragDropDataGridSelectorData(IEnumerable dataObjects)
        {
            DataObjects = dataObjects;
        }

        /// <summary> Перетаскиваемые элементы (строки таблицы) </summary>
        public IEnumerable DataObjects { get; private set; }
    }
}
