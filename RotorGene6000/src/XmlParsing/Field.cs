/*
 * Copies one field's name, value, type, group and expand flag between an XML container and
 * properties, reading and writing the same element names in the same order.
 */
using Utilities.XmlParsing;
using System.Xml.Linq;

namespace RotorGene6000.XmlParsing
{
  public class Field
  {
    public string Name { get; set; }
    public string Value { get; set; }
    public int? Type { get; set; }
    public string Group { get; set; }
    public bool? ExpandParent { get; set; }

    public void ReadXml(XContainer field)
    {
      if (field == null)
        return;
      Name = field.GetElementStringValue("Name");
      Value = field.GetElementStringValue("Value");
      Type = field.GetElementIntValue("Type");
      Group = field.GetElementStringValue("Group");
      ExpandParent = field.GetElementBoolValue("ExpandParent", Utils.TrueValue, Utils.FalseValue);
    }

    public void WriteXml(XContainer field)
    {
      if (field == null)
        return;
      // All five elements are appended every time, including those whose property is null, which
      // come out empty; ExpandParent goes through the Utils bool conversion.
      field.Add(new XElement("Name", Name));
      field.Add(new XElement("Value", Value));
      field.Add(new XElement("Type", Type));
      field.Add(new XElement("Group", Group));
      field.Add(new XElement("ExpandParent", Utils.ConvertBoolToRotorGene3000String(ExpandParent)));
    }
  }
}
