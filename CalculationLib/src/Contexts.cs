using System.Collections.Generic;

namespace CalculationLib
{
    /// <summary> Все измерения одного образца или реагента по его реакционным смесям </summary>
    public class MeasureContext
    {
        private readonly Dictionary<string, PointContext> points = new Dictionary<string, PointContext>();

        /// <summary> Обозначение биоматериала </summary>
        public string Biomaterial { get; set; }

        /// <summary> Обозначение реакционной смеси -> значения точки </summary>
        public Dictionary<string, PointContext> Points { get { return points; } }
    }

    /// <summary> Запуск, сгруппированный по смыслу методики: образцы и реагенты </summary>
    public class RunContext
    {
        private readonly List<MeasureContext> samples = new List<MeasureContext>();
        private readonly Dictionary<string, MeasureContext> reagentValues = new Dictionary<string, MeasureContext>();

        public List<MeasureContext> Samples { get { return samples; } }

        /// <summary> Обозначение реагента -> измерения </summary>
        public Dictionary<string, MeasureContext> ReagentValues { get { return reagentValues; } }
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

        /// <summary> Результаты образцов, в порядке RunContext.Samples </summary>
        public List<EndResult> SamplesResults { get { return samplesResults; } }

        /// <summary> Обозначение реагента -> результаты </summary>
        public Dictionary<string, EndResult> ReagentResults { get { return reagentResults; } }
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
