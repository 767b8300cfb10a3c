using System.Collections.Generic;

namespace CalculationLib.FilterFunctions
{
    /// <summary> Функция фильтрации значений точки (подключаемый модуль) </summary>
    public interface IFilterFunction
    {
        /// <summary> Возвращает отфильтрованные значения точки </summary>
        PointContext CheckValue(PointContext srcPointContext, PointContext processedPointContext, Dictionary<string, double> parameterValues);
    }
}
