/*
 * Reads and writes an auto-gain block made of a temperature, a mode and any number of
 * AutoGainChannel children, each of which handles its own fields. Reading delegates each
 * AutoGainChannel element to a new object, and writing creates one element per list entry and has
 * that entry fill it.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class AutoGain
    {
        public AutoGain()
        {
            AutoGainChannels = new List<AutoGainChannel>();
        }

        public int? Temperature { get; set; }
        public int? Mode { get; set; }
        public List<AutoGainChannel> AutoGainChannels { get; private set; }

        public void ReadXml(XContainer autoGain)
        {
            if (autoGain == null)
                return;

            Temperature = autoGain.GetElementIntValue("Temperature");
            Mode = autoGain.GetElementIntValue("Mode");

            // The list is not cleared first, so calling ReadXml twice on one object appends a
            // second set of channels.
            var autoGains = autoGain.GetElementsByName("AutoGainChannel");
            foreach (var agc in autoGains)
            {
                AutoGainChannel autoGC = new AutoGainChannel();
                autoGC.ReadXml(agc);
                AutoGainChannels.Add(autoGC);
            }
        }

        public void WriteXml(XContainer autoGain)
        {
            if (autoGain == null)
                return;

            autoGain.Add(new XElement("Temperature", Temperature));
            autoGain.Add(new XElement("Mode", Mode));
            foreach (var agc in AutoGainChannels)
            {
                var ag = new XElement("AutoGainChannel");
                // The new element has no parent, so Add attaches this instance rather than a copy,
                // and the children written into it afterwards still end up in the output.
                autoGain.Add(ag);
                agc.WriteXml(ag);
            }
        }
    }
}
