/*
 * Holds one auto-gain channel setting as six nullable integers plus a channel type reference
 * string, and maps them one-to-one onto child elements of the same names. ReadXml and WriteXml
 * list the fields in the same order, so a written element has its children in that order, and any
 * null value is written as an empty element rather than left out.
 */
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class AutoGainChannel
    {
        public int? TubePosition { get; set; }
        public int? MaxReading { get; set; }
        public int? MinReading { get; set; }
        public string ChannelTypeRef { get; set; }
        public int? CalibrationMode { get; set; }
        public int? MinGain { get; set; }
        public int? MaxGain { get; set; }

        public void ReadXml(XContainer autoGainChannel)
        {
            // A null container leaves every property as it was, and nothing is reset.
            if (autoGainChannel == null)
                return;

            TubePosition = autoGainChannel.GetElementIntValue("TubePosition");
            MaxReading = autoGainChannel.GetElementIntValue("MaxReading");
            MinReading = autoGainChannel.GetElementIntValue("MinReading");
            ChannelTypeRef = autoGainChannel.GetElementStringValue("ChannelTypeRef");
            CalibrationMode = autoGainChannel.GetElementIntValue("CalibrationMode");
            MinGain = autoGainChannel.GetElementIntValue("MinGain");
            MaxGain = autoGainChannel.GetElementIntValue("MaxGain");
        }

        public void WriteXml(XContainer autoGainChannel)
        {
            if (autoGainChannel == null)
                return;

            autoGainChannel.Add(new XElement("TubePosition", TubePosition));
            autoGainChannel.Add(new XElement("MaxReading", MaxReading));
            autoGainChannel.Add(new XElement("MinReading", MinReading));
            // The channel reference is kept as a single raw string here, while AcquireTo keeps
            // such references as a list.
            autoGainChannel.Add(new XElement("ChannelTypeRef", ChannelTypeRef));
            autoGainChannel.Add(new XElement("CalibrationMode", CalibrationMode));
            autoGainChannel.Add(new XElement("MinGain", MinGain));
            autoGainChannel.Add(new XElement("MaxGain", MaxGain));
        }
    }
}
