using System.Collections.Generic;

namespace CalculationLib.MatrixAutoFill
{
    /// <summary> Значение порога: "+", "-", "?" </summary>
    public enum ThreasholdResultValue
    {
        POSITIVE,
        NEGATIVE,
        INCORRECT
    }

    /// <summary> Откуда взято значение источника </summary>
    public enum E_ValueSourceType
    {
        DEVICE,
        TEST,
        FUNCPARAM
    }

    /// <summary> Корректность результата </summary>
    public enum E_ResultCorrectnessType
    {
        CORRECT,
        INCORRECT
    }

    /// <summary> Значение источника строки матрицы </summary>
    public class SourceValue
    {
        public string StringValue { get; set; }

        public ThreasholdResultValue? Value { get; set; }

        /// <summary> Код значения перечисления </summary>
        public string EnumValue { get; set; }

        public E_ValueSourceType ValueSource { get; set; }

        /// <summary> Обозначение величины </summary>
        public string ValueName { get; set; }

        public string MixName { get; set; }

        public string ChannelName { get; set; }

        public bool IsVKO { get; set; }

        public string ChannelBinding { get; set; }
    }

    /// <summary> Значение, которое функция автозаполнения ставит в столбец результата </summary>
    public class ResultValue
    {
        public string Value1 { get; set; }

        public string Value2 { get; set; }

        public E_ResultCorrectnessType ResultType { get; set; }

        public string ErrorComment1 { get; set; }

        public string ErrorComment2 { get; set; }
    }

    /// <summary> Функция автозаполнения столбцов результата матрицы (подключаемый модуль) </summary>
    public interface IMatrixAutoFill
    {
        bool IsForEnumTest { get; }

        /// <summary> Коды значений перечисления, нужные функции </summary>
        IEnumerable<string> NeedValues { get; }

        ResultValue MakeValue(List<SourceValue> sources);
    }
}
