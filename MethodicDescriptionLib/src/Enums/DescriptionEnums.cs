using System.ComponentModel;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Methodic status; stored in the database as int, in this order (E_MethodicStatusConverter
    /// gives the labels).
    /// </summary>
    [TypeConverter(typeof(E_MethodicStatusTypeConverter))]
    public enum E_MethodicStatus
    {
        Draft,
        Complete,
        AtPublication,
        Analysing,
        Publicate,
        Repair,
        Publicated,
        Archive
    }

    /// <summary>
    /// Reagent type (E_ReagentTypeTypeConverter gives the labels).
    /// </summary>
    [TypeConverter(typeof(E_ReagentTypeTypeConverter))]
    public enum E_ReagentType
    {
        Control,
        Calibrator
    }

    /// <summary>
    /// Reagent constraint, stored as int; the code names no member but starts at the zero value.
    /// </summary>
    public enum E_ReagentConstraint
    {
        Default
    }

    /// <summary>
    /// Graph component kind (E_GraphComponentTypeTypeConverter gives the labels).
    /// </summary>
    [TypeConverter(typeof(E_GraphComponentTypeTypeConverter))]
    public enum E_GraphComponentType
    {
        Point,
        Line,
        Polygone,
        Points
    }

    /// <summary>
    /// Line dash of a graph component, stored as int; the code names no member but starts at the
    /// zero value.
    /// </summary>
    public enum E_GraphDashType
    {
        Default
    }

    /// <summary>
    /// Line thickness of a graph component, stored as int; the code names no member but starts at
    /// the zero value.
    /// </summary>
    public enum E_GraphThicknessType
    {
        Default
    }

    /// <summary>
    /// Source of a graph's values (E_GraphSourceTypeTypeConverter gives the labels).
    /// </summary>
    [TypeConverter(typeof(E_GraphSourceTypeTypeConverter))]
    public enum E_GraphSourceType
    {
        Device,
        ResultCalculationFunction,
        SerieValues
    }

    /// <summary>
    /// System type of a biomaterial, stored as int (Biomaterial.SystemType, whose zero value the
    /// data layer calls Undetermined).
    /// </summary>
    public enum E_BiomaterialSystemType
    {
        Undetermined
    }
}
