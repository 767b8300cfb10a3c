using System.Collections.Generic;

namespace CalculationLib
{
    /// <summary> Как заново обработать сохранённый запуск, по каналам </summary>
    public class RunIntermediateProcessingSettings
    {
        private readonly List<ChannelIntermediateProcessingSettings> channelSettings = new List<ChannelIntermediateProcessingSettings>();

        public List<ChannelIntermediateProcessingSettings> ChannelSettings { get { return channelSettings; } }
    }

    /// <summary> Настройки обработки одного канала </summary>
    public class ChannelIntermediateProcessingSettings
    {
        private readonly List<PointsIntermediateProcessingSettings> pointsSettings = new List<PointsIntermediateProcessingSettings>();

        public string ChannelName { get; set; }

        public List<PointsIntermediateProcessingSettings> PointsSettings { get { return pointsSettings; } }
    }

    /// <summary> Группа пробирок и настройки анализа, которые к ней применяются </summary>
    public class PointsIntermediateProcessingSettings
    {
        private readonly List<int> positions = new List<int>();

        /// <summary> Строка настроек расчёта прибора </summary>
        public string CalculationSettings { get; set; }

        /// <summary> Позиции пробирок </summary>
        public List<int> Positions { get { return positions; } }
    }
}
