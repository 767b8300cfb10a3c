using System.Collections.Generic;
using System.ComponentModel;

namespace Utilities.DataVirtualization
{
    /// <summary> Поставщик элементов без указания их типа </summary>
    public interface IBasicItemsProvider
    {
        /// <summary> Общее количество элементов </summary>
        int FetchCount();
    }

    /// <summary> Поставщик, умеющий сортировать по имени свойства </summary>
    public interface IBasicSortableItemsProvider : IBasicItemsProvider
    {
        /// <summary> Имя свойства, по которому сортируется выборка </summary>
        string UntypedSortField { get; set; }

        /// <summary> Направление сортировки (null - без сортировки) </summary>
        ListSortDirection? SortDirection { get; set; }
    }

    /// <summary> Поставщик, исключающий из выборки элементы с заданными Id </summary>
    public interface IMinusItemsProvider : IBasicItemsProvider
    {
        /// <summary> Id исключаемых элементов </summary>
        List<long?> MinusItems { get; set; }
    }
}
