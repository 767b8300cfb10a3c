/*
 * Plain data holders that describe an enum by its name and list of values, each value pairing a
 * name with a comment text.
 */
using System;
using System.Collections.Generic;

namespace MethodicConstructor.CodeGeneration
{
  public class EnumDescr
  {
    public String EnumName;
    public List<EnumValue> EnumValues;
  }

  public class EnumValue
  {
    public String ValName;
    public String ValComment;

    public EnumValue() { }

    public EnumValue(String valName, String valComment)
    {
      this.ValComment = valComment;
      this.ValName = valName;
    }
  }
}
