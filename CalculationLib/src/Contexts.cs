using System.Collections.Generic;

namespace CalculationLib
{
    /// <summary> Пол пациента </summary>
    public enum E_Sex
    {
    }

    /// <summary> Состояние запуска по итогам расчёта </summary>
    public enum E_RunStatus
    {
    }

    /// <summary> Исходные данные функции расчёта методики </summary>
    public class CalculationContext
    {
        private readonly Dictionary<string, object> serieValues = new Dictionary<string, object>();
        private readonly Dictionary<string, object> constantValues = new Dictionary<string, object>();
        private readonly Dictionary<string, object> runData = new Dictionary<string, object>();
        private readonly RunContext sourceMeasuredValues = new RunContext();
        private readonly RunContext processedMeasuredValues = new RunContext();
        private readonly RunContext filteredMeasuredValues = new RunContext();

        /// <summary> Обозначение параметра серии -> значение </summary>
        public Dictionary<string, object> SerieValues { get { return serieValues; } }

        /// <summary> Обозначение постоянного параметра -> значение </summary>
        public Dictionary<string, object> ConstantValues { get { return constantValues; } }

        /// <summary> Обозначение величины, измеренной для всего запуска -> значение </summary>
        public Dictionary<string, object> RunData { get { return runData; } }

        /// <summary> Значения, измеренные прибором </summary>
        public RunContext SourceMeasuredValues { get { return sourceMeasuredValues; } }

        /// <summary> Значения после обработки </summary>
        public RunContext ProcessedMeasuredValues { get { return processedMeasuredValues; } }

        /// <summary> Значения после фильтрации </summary>
        public RunContext FilteredMeasuredValues { get { return filteredMeasuredValues; } }
    }

    /// <summary> Все измерения одного образца или реагента по его реакционным смесям </summary>
    public class MeasureContext
    {
        private readonly Dictionary<string, PointContext> points = new Dictionary<string, PointContext>();

        /// <summary> Обозначение биоматериала </summary>
        public string Biomaterial { get; set; }

        /// <summary> Возраст пациента </summary>
        public double Age { get; set; }

        /// <summary> Пол пациента </summary>
        public E_Sex Sex { get; set; }

        /// <summary> Обозначение реакционной смеси -> значения точки </summary>
        public Dictionary<string, PointContext> Points { get { return points; } }
    }

    /// <summary> Запуск, сгруппированный по смыслу методики: образцы и реагенты </summary>
    public class RunContext
    {
        private readonly List<MeasureContext> samples = new List<MeasureContext>();
        private readonly Dictionary<string, MeasureContext> reagentValues = new Dictionary<string, MeasureContext>();
        private readonly Dictionary<string, MeasureContext> oldCalibratorValues = new Dictionary<string, MeasureContext>();

        public List<MeasureContext> Samples { get { return samples; } }

        /// <summary> Обозначение реагента -> измерения </summary>
        public Dictionary<string, MeasureContext> ReagentValues { get { return reagentValues; } }

        /// <summary> Обозначение калибратора -> его измерения из прежнего запуска </summary>
        public Dictionary<string, MeasureContext> OldCalibratorValues { get { return oldCalibratorValues; } }
    }

    /// <summary> Дополнительные результаты функции расчёта </summary>
    public class AdditionalResultsContext
    {
        private readonly Dictionary<string, object> additionalResults = new Dictionary<string, object>();
        private readonly Dictionary<string, AdditionalResultForMix> additionalMixResults = new Dictionary<string, AdditionalResultForMix>();
        private readonly Dictionary<string, AdditionalResultForChannel> additionalChannelResults = new Dictionary<string, AdditionalResultForChannel>();

        public Dictionary<string, object> AdditionalResults { get { return additionalResults; } }

        /// <summary> Обозначение смеси -> результаты </summary>
        public Dictionary<string, AdditionalResultForMix> AdditionalMixResults { get { return additionalMixResults; } }

        /// <summary> Имя канала -> результаты </summary>
        public Dictionary<string, AdditionalResultForChannel> AdditionalChannelResults { get { return additionalChannelResults; } }
    }

    /// <summary> Дополнительные результаты для смеси </summary>
    public class AdditionalResultForMix
    {
        private readonly Dictionary<string, object> resultsForMix = new Dictionary<string, object>();
        private readonly Dictionary<string, AdditionalResultForChannel> channelResults = new Dictionary<string, AdditionalResultForChannel>();

        public Dictionary<string, object> ResultsForMix { get { return resultsForMix; } }

        public Dictionary<string, AdditionalResultForChannel> ChannelResults { get { return channelResults; } }
    }

    /// <summary> Дополнительные результаты для канала </summary>
    public class AdditionalResultForChannel
    {
        private readonly Dictionary<string, object> results = new Dictionary<string, object>();

        public Dictionary<string, object> Results { get { return results; } }
    }

    /// <summary> Результат расчёта по запуску </summary>
    public class ResultContext : AdditionalResultsContext
    {
        private readonly List<EndResult> samplesResults = new List<EndResult>();
        private readonly Dictionary<string, EndResult> reagentResults = new Dictionary<string, EndResult>();
        private readonly Dictionary<string, GraphContext> graphs = new Dictionary<string, GraphContext>();

        public E_RunStatus RunStatus { get; set; }

        /// <summary> Комментарий к запуску на основном языке </summary>
        public string ErrorMessage1 { get; set; }

        /// <summary> Комментарий к запуску на дополнительном языке </summary>
        public string ErrorMessage2 { get; set; }

        /// <summary> Результаты образцов, в порядке RunContext.Samples </summary>
        public List<EndResult> SamplesResults { get { return samplesResults; } }

        /// <summary> Обозначение реагента -> результаты </summary>
        public Dictionary<string, EndResult> ReagentResults { get { return reagentResults; } }

        /// <summary> Обозначение графика -> его компоненты </summary>
        public Dictionary<string, GraphContext> Graphs { get { return graphs; } }
    }

    /// <summary> Компоненты одного графика </summary>
    public class GraphContext
    {
        private readonly Dictionary<string, object> components = new Dictionary<string, object>();

        /// <summary> Обозначение компонента -> компонент (из CalculationLib.GraphComponents) </summary>
        public Dictionary<string, object> Components { get { return components; } }
    }

    /// <summary> Конечные результаты одного образца или реагента </summary>
    public class EndResult : AdditionalResultsContext
    {
        private readonly Dictionary<string, TestResult> testResults = new Dictionary<string, TestResult>();

        /// <summary> Обозначение теста -> результат </summary>
        public Dictionary<string, TestResult> TestResults { get { return testResults; } }
    }

    /// <summary> Результат теста </summary>
    public class TestResult
    {
        public bool IsError { get; set; }

        /// <summary> Сообщение об ошибке, как его задаёт функция расчёта </summary>
        public string ErrorMessage { get; set; }

        public string ErrorMessage1 { get; set; }

        public string ErrorMessage2 { get; set; }
    }

    /// <summary> Числовой результат теста </summary>
    public class DigitalTestResult : TestResult
    {
        public double Result { get; set; }
    }

    /// <summary> Строковый результат теста на двух языках </summary>
    public class StringTestResult : TestResult
    {
        public string Result1 { get; set; }

        public string Result2 { get; set; }
    }

    /// <summary> Результат теста - обозначение допустимого значения </summary>
    public class EnumTestResult : TestResult
    {
        public string Result { get; set; }
    }
}
