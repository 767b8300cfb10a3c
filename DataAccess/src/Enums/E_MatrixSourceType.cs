/*
 * Three matrix source kinds with fixed integer values, converted by a custom TypeConverter.
 */
using System.ComponentModel;

namespace DataAccess.Enums {
  [TypeConverter(typeof(E_MatrixSourceTypeTypeConverter))]
  public enum E_MatrixSourceType {
    Device = 0,
    CalculationFunction = 1,
    MethodicResult = 2
  }
}
