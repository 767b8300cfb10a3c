/*
 * Holds a calibrate-before setting and an OptoDenatCalibrator, reading both from one SharedData
 * element and writing both back to it.
 */
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class SharedData
    {
        public int? CalibrateBefore { get; set; }
        public OptoDenatCalibrator OptoDenatCalibrator { get; set; }

        public void ReadXml(XContainer sharedData)
        {
            if (sharedData == null)
                return;

            CalibrateBefore = sharedData.GetElementIntValue("CalibrateBefore");

            // A new calibrator is created on every read even when its element is missing, in which
            // case all its values stay null.
            OptoDenatCalibrator = new OptoDenatCalibrator();
            OptoDenatCalibrator.ReadXml(sharedData.GetElementByName("OptoDenatCalibrator"));
        }

        public void WriteXml(XContainer sharedData)
        {
            if (sharedData == null)
                return;

            sharedData.Add(new XElement("CalibrateBefore", CalibrateBefore));
            // The OptoDenatCalibrator element is written even when the property is null, and is
            // then left empty.
            var optoDenatCalibrator = new XElement("OptoDenatCalibrator");
            sharedData.Add(optoDenatCalibrator);
            OptoDenatCalibrator?.WriteXml(optoDenatCalibrator);
        }
    }
}
