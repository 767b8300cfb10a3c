/*
 * Maps a hold step to and from child elements of the same names: a denature flag plus temperature,
 * hold time and rotor speed.
 */
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class HoldCycle
    {
        public bool? IsDenature { get; set; }
        public int? Temperature { get; set; }
        public int? HoldFor { get; set; }
        public int? RotorSpeed { get; set; }

        public void ReadXml(XContainer holdCycle)
        {
            if (holdCycle == null)
                return;

            // The flag is parsed against the Utils true and false markers and written back through
            // a Utils converter, so round trips depend on those two agreeing.
            IsDenature = holdCycle.GetElementBoolValue("IsDenature", Utils.TrueValue, Utils.FalseValue);
            Temperature = holdCycle.GetElementIntValue("Temperature");
            HoldFor = holdCycle.GetElementIntValue("HoldFor");
            RotorSpeed = holdCycle.GetElementIntValue("RotorSpeed");
        }

        public void WriteXml(XContainer holdCycle)
        {
            if (holdCycle == null)
                return;

            holdCycle.Add(new XElement("IsDenature", Utils.ConvertBoolToRotorGene3000String(IsDenature)));
            // Null integers are written as empty elements.
            holdCycle.Add(new XElement("Temperature", Temperature));
            holdCycle.Add(new XElement("HoldFor", HoldFor));
            holdCycle.Add(new XElement("RotorSpeed", RotorSpeed));
        }
    }
}
