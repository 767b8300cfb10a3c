namespace CalculationLib
{
    /// <summary> Функция расчёта методики (подключаемый модуль) </summary>
    public interface ICalculator
    {
        /// <summary> Возвращает результаты расчёта по запуску </summary>
        ResultContext Calculate(CalculationContext context);
    }
}
