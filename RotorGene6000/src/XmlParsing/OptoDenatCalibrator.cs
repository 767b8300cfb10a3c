/*
 * Carries five nullable integers (tube position, start and end temperature, hold time and
 * temperature offset) and copies them to and from child elements of the same names in a fixed
 * order.
 */
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class OptoDenatCalibrator
    {
        public int? TubePosition { get; set; }
        public int? StartTemp { get; set; }
        public int? EndTemp { get; set; }
        public int? HoldFor { get; set; }
        public int? TempOffset { get; set; }

        public void ReadXml(XContainer optoDenatCalibrator)
        {
            // SharedData passes the result of its OptoDenatCalibrator lookup straight in, so a
            // null here returns at once and leaves all five values null on a fresh object.
            if (optoDenatCalibrator == null)
                return;

            TubePosition = optoDenatCalibrator.GetElementIntValue("TubePosition");
            StartTemp = optoDenatCalibrator.GetElementIntValue("StartTemp");
            EndTemp = optoDenatCalibrator.GetElementIntValue("EndTemp");
            HoldFor = optoDenatCalibrator.GetElementIntValue("HoldFor");
            TempOffset = optoDenatCalibrator.GetElementIntValue("TempOffset");
        }

        public void WriteXml(XContainer optoDenatCalibrator)
        {
            if (optoDenatCalibrator == null)
                return;

            optoDenatCalibrator.Add(new XElement("TubePosition", TubePosition));
            optoDenatCalibrator.Add(new XElement("StartTemp", StartTemp));
            optoDenatCalibrator.Add(new XElement("EndTemp", EndTemp));
            optoDenatCalibrator.Add(new XElement("HoldFor", HoldFor));
            optoDenatCalibrator.Add(new XElement("TempOffset", TempOffset));
        }
    }
}
