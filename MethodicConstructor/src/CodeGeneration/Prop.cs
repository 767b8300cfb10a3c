/*
 * Builds a property description for code generation from several kinds of methodic descriptions,
 * holding a name, a type name and a comment. Each description-based constructor copies Designation
 * as the name and maps E_ValueType to a type name string. Plain values become "Double" for numeric
 * and "String" for string or enum, while tests map to result type names. Any other value type
 * throws ArgumentOutOfRangeException, so a new E_ValueType member needs a case in each switch
 * here.
 */
using System;
using DeviceDriverLib;
using MethodicDescriptionLib;

namespace MethodicConstructor.CodeGeneration
{
  public class Prop
  {
    public String PropName;
    public String PropType;
    public String PropComment;

    public Prop(String propName, String propType, String propComment)
    {
      this.PropName = propName;
      this.PropType = propType;
      this.PropComment = propComment;
    }

    /// <summary>
    /// Numeric maps to "Double"; String and Enum map to "String".
    /// </summary>
    public Prop(ConfigurableParameterDescription cParam)
    {
      this.PropName = cParam.Designation;
      switch (cParam.ParameterType)
      {
        case E_ValueType.Numeric:
          this.PropType = "Double";
          break;
        case E_ValueType.String:
        case E_ValueType.Enum:
          this.PropType = "String";
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      this.PropComment = cParam.Name1;
    }

    /// <summary>
    /// Tests map to result wrapper type names rather than raw value types, and take their comment
    /// from Name1.
    /// </summary>
    public Prop(TestDescription test)
    {
      this.PropName = test.Designation;
      switch (test.TestType)
      {
        case E_ValueType.Numeric:
          this.PropType = "DigitalTestResult";
          break;
        case E_ValueType.String:
          this.PropType = "StringTestResult";
          break;
        // Enum tests leave PropType unset here; the generator sets it to "<Designation>TestResult".
        case E_ValueType.Enum:
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      this.PropComment = test.Name1;
    }

    public Prop(DeviceMeasuredValueDescription deviceValue)
    {
      this.PropName = deviceValue.Designation;
      switch (deviceValue.ValueType)
      {
        case E_ValueType.Numeric:
          this.PropType = "Double";
          break;
        case E_ValueType.String:
        case E_ValueType.Enum:
          this.PropType = "String";
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      // Array-valued measurements get "()" appended to the mapped type, so a numeric array yields
      // "Double()" and a string or enum array yields "String()".
      if (deviceValue.ValueDimension == E_ValueDimension.Array)
      {
        this.PropType = String.Format("{0}()", this.PropType);
      }
      // Measured values take the comment from Name, while the other description kinds here use
      // Name1 or a built text.
      this.PropComment = deviceValue.Name;
    }

    public Prop(ResultCalculationFunctionResultDescription additionalResult)
    {
      this.PropName = additionalResult.Designation;
      switch (additionalResult.ParameterType)
      {
        case E_ValueType.Numeric:
          this.PropType = "Double";
          break;
        case E_ValueType.String:
        case E_ValueType.Enum:
          this.PropType = "String";
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      // The comment is built from the designation, so designation "K1" gives "Additional result
      // K1".
      this.PropComment = String.Format("Additional result {0}", additionalResult.Designation);
    }
  }
}
