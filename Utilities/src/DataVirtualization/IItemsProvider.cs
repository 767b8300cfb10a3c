using System.Collections.Generic;

namespace Utilities.DataVirtualization
{
    /// <summary> Поставщик элементов для постраничной загрузки </summary>
    public interface IItemsProvider<T>
    {
        /// <summary> Общее количество элементов </summary>
        int FetchCount();

        /// <summary> Элементы выборки, начиная с startIndex, не более count </summary>
        IList<T> FetchRange(int startIndex, int count);
    }
}
