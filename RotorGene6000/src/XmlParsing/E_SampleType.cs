namespace RotorGene6000.XmlParsing
{
    /// <summary>
    /// Type of a sample (tube) as the experiment file stores it, as an integer.
    /// Empty (0) is the default: unused tubes are written as Empty.
    /// </summary>
    public enum E_SampleType
    {
        Empty = 0,
        Sample = 1,
        PositiveControl = 2
    }
}
