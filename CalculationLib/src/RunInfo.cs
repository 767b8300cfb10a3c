using System.Collections.Generic;
using System.Windows.Media;

namespace CalculationLib
{
    /// <summary> Тип точки (пробирки) запуска </summary>
    public enum E_PointType
    {
        Sample,
        Control,
        NegativeControl
    }

    /// <summary> Один запуск ПЦР: его точки, значения всего запуска и калибровочные позиции каналов </summary>
    public class RunInfo
    {
        private readonly List<PointInfo> points = new List<PointInfo>();
        private readonly Dictionary<string, object> runValues = new Dictionary<string, object>();
        private readonly Dictionary<string, int> calibrationPositions = new Dictionary<string, int>();

        /// <summary> Точки (пробирки) запуска </summary>
        public List<PointInfo> Points { get { return points; } }

        /// <summary> Значения, измеренные для всего запуска </summary>
        public Dictionary<string, object> RunValues { get { return runValues; } }

        /// <summary> Канал -> позиция калибровочной пробирки </summary>
        public Dictionary<string, int> CalibrationPositions { get { return calibrationPositions; } }
    }

    /// <summary> Одна точка (пробирка, образец) запуска </summary>
    public class PointInfo
    {
        /// <summary> Позиция пробирки </summary>
        public int Position { get; set; }

        public string Name { get; set; }

        public E_PointType PointType { get; set; }

        public Color Color { get; set; }

        /// <summary> Значения, измеренные для точки </summary>
        public PointContext PointResults { get; set; }
    }

    /// <summary> Значения одной точки, по каналам </summary>
    public class PointContext
    {
        private readonly Dictionary<string, ChannelContext> channels = new Dictionary<string, ChannelContext>();

        /// <summary> Имя канала -> значения канала </summary>
        public Dictionary<string, ChannelContext> Channels { get { return channels; } }
    }

    /// <summary> Значения одной точки в одном канале </summary>
    public class ChannelContext
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary> Обозначение измеряемой величины -> значение (double или double[]) </summary>
        public Dictionary<string, object> Values { get { return values; } }

        public bool IsError { get; set; }
    }
}
