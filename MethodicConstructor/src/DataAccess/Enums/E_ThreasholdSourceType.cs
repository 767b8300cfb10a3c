/*
 * Defines three threshold source kinds with fixed integer codes and attaches a custom type
 * converter to the enum.
 */
using System.ComponentModel;

namespace DataAccess.Enums
{
  [TypeConverterAttribute(typeof(E_ThreasholdSourceTypeTypeConverter))]
  public enum E_ThreasholdSourceType : int
  {
    StaticValue = 0,
    ReagentsSerie = 1,
    CalculationFunction = 2
  }
}
