/*
 * Holds one raw channel's axis settings, labels, list of Reading objects and visibility flags, and
 * copies them to and from XML. ReadXml fills the scalar properties from named child elements and
 * builds a Reading for each Reading element. WriteXml appends the elements back in the same order,
 * nesting each Reading's values inside its own element. The list is created once in the
 * constructor and is changed in place rather than replaced.
 */
using Utilities.XmlParsing;
using System.Collections.Generic;
using System.Xml.Linq;

namespace RotorGene6000.XmlParsing
{
  public class RawChannel
  {
    public RawChannel()
    {
      // Created here so ReadXml and WriteXml can use Readings without a null check.
      Readings = new List<Reading>();
    }

    public string Name { get; set; }
    public int? StartX { get; set; }
    public int? StepX { get; set; }
    public int? MinXPoints { get; set; }
    public string XAxisLabel { get; set; }
    public string YAxisLabel { get; set; }
    public string ExternalSource { get; set; }
    public List<Reading> Readings { get; private set; }
    public bool? UserChannel { get; set; }
    public bool? Hidden { get; set; }
    public string ChannelTypeRef { get; set; }

    public void ReadXml(XContainer rawChannel)
    {
      if (rawChannel == null)
        return;
      Name = rawChannel.GetElementStringValue("Name");
      StartX = rawChannel.GetElementIntValue("StartX");
      StepX = rawChannel.GetElementIntValue("StepX");
      MinXPoints = rawChannel.GetElementIntValue("MinXPoints");
      XAxisLabel = rawChannel.GetElementStringValue("XAxisLabel");
      YAxisLabel = rawChannel.GetElementStringValue("YAxisLabel");
      ExternalSource = rawChannel.GetElementStringValue("ExternalSource");

      // Readings is not cleared first, so a second ReadXml on the same object appends to the
      // readings already held.
      IEnumerable<XElement> readings = rawChannel.GetElementsByName("Reading");
      Reading currentReading;
      foreach (XElement reading in readings)
      {
        currentReading = new Reading();
        currentReading.ReadXml(reading);
        Readings.Add(currentReading);
      }
      UserChannel = rawChannel.GetElementBoolValue("UserChannel", Utils.TrueValue, Utils.FalseValue);
      Hidden = rawChannel.GetElementBoolValue("Hidden", Utils.TrueValue, Utils.FalseValue);
      ChannelTypeRef = rawChannel.GetElementStringValue("ChannelTypeRef");
    }

    public void WriteXml(XContainer rawChannel)
    {
      if (rawChannel == null)
        return;
      rawChannel.Add(new XElement("Name", Name));
      rawChannel.Add(new XElement("StartX", StartX));
      rawChannel.Add(new XElement("StepX", StepX));
      rawChannel.Add(new XElement("MinXPoints", MinXPoints));
      rawChannel.Add(new XElement("XAxisLabel", XAxisLabel));
      rawChannel.Add(new XElement("YAxisLabel", YAxisLabel));
      rawChannel.Add(new XElement("ExternalSource", ExternalSource));
      foreach (Reading reading in Readings)
      {
        // The element is attached to the parent before Reading.WriteXml fills it; both hold the
        // same reference, so the text added afterwards still lands in the output.
        XElement readingInstance = new XElement("Reading");
        rawChannel.Add(readingInstance);
        reading.WriteXml(readingInstance);
      }
      rawChannel.Add(new XElement("UserChannel", Utils.ConvertBoolToRotorGene3000String(UserChannel)));
      rawChannel.Add(new XElement("Hidden", Utils.ConvertBoolToRotorGene3000String(Hidden)));
      rawChannel.Add(new XElement("ChannelTypeRef", ChannelTypeRef));
    }
  }
}
