/*
 * Copies one channel type's settings between an XML container and nullable properties. ReadXml
 * pulls each named child element into a property, and WriteXml appends the same elements in the
 * same order. Hidden is matched against the Utils true and false strings on read and converted
 * back through Utils on write.
 */
using Utilities.XmlParsing;
using System.Xml.Linq;

namespace RotorGene6000.XmlParsing
{
  public class ChannelType
  {
    public string Name { get; set; }
    public int? Gain { get; set; }
    public int? Detector { get; set; }
    public int? Source { get; set; }
    public bool? Hidden { get; set; }
    public int? Type { get; set; }
    public string Key { get; set; }

    public void ReadXml(XContainer channelType)
    {
      if (channelType == null)
        return;
      Name = channelType.GetElementStringValue("Name");
      Gain = channelType.GetElementIntValue("Gain");
      Detector = channelType.GetElementIntValue("Detector");
      Source = channelType.GetElementIntValue("Source");
      Hidden = channelType.GetElementBoolValue("Hidden", Utils.TrueValue, Utils.FalseValue);
      Type = channelType.GetElementIntValue("Type");
      Key = channelType.GetElementStringValue("Key");
    }

    public void WriteXml(XContainer channelType)
    {
      if (channelType == null)
        return;
      // A null property still produces its element, written empty, because XElement treats null
      // content as no content.
      channelType.Add(new XElement("Name", Name));
      channelType.Add(new XElement("Gain", Gain));
      channelType.Add(new XElement("Detector", Detector));
      channelType.Add(new XElement("Source", Source));
      channelType.Add(new XElement("Hidden", Utils.ConvertBoolToRotorGene3000String(Hidden)));
      channelType.Add(new XElement("Type", Type));
      channelType.Add(new XElement("Key", Key));
    }
  }
}
