namespace CalculationLib.GraphComponents
{
    /// <summary> Точка графика </summary>
    public class GraphPoint
    {
    }

    /// <summary> Линия графика </summary>
    public class GraphLine
    {
    }

    /// <summary> Многоугольник графика </summary>
    public class GraphPolyline
    {
    }

    /// <summary> Набор точек графика </summary>
    public class GraphPoints
    {
    }
}
