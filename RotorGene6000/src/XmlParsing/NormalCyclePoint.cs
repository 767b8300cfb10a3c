/*
 * Describes one step within a Cycle: eight nullable integer settings and an optional AcquireTo
 * block listing channels. ReadXml copies the integers from same-named children and hands an
 * AcquireTo child, when present, to an AcquireTo object. WriteXml writes the integers in the same
 * fixed order and appends an AcquireTo element only when that object exists.
 */
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class NormalCyclePoint
    {
        public int? Temperature { get; set; }
        public int? RemainFor { get; set; }
        public int? AcquirePeriod { get; set; }
        public int? RotorSpeed { get; set; }
        public int? TouchdownDegrees { get; set; }
        public int? TouchdownCycles { get; set; }
        public int? LongRangeTime { get; set; }
        public int? LongRangeCycles { get; set; }
        public AcquireTo AcquireTo { get; set; }

        public void ReadXml(XContainer normalCyclePoint)
        {
            if (normalCyclePoint == null)
                return;

            Temperature = normalCyclePoint.GetElementIntValue("Temperature");
            RemainFor = normalCyclePoint.GetElementIntValue("RemainFor");
            AcquirePeriod = normalCyclePoint.GetElementIntValue("AcquirePeriod");
            RotorSpeed = normalCyclePoint.GetElementIntValue("RotorSpeed");
            TouchdownDegrees = normalCyclePoint.GetElementIntValue("TouchdownDegrees");
            TouchdownCycles = normalCyclePoint.GetElementIntValue("TouchdownCycles");
            LongRangeTime = normalCyclePoint.GetElementIntValue("LongRangeTime");
            LongRangeCycles = normalCyclePoint.GetElementIntValue("LongRangeCycles");
            var acTo = normalCyclePoint.GetElementByName("AcquireTo");
            // When the AcquireTo child is absent, the existing AcquireTo property is left
            // untouched, so a value from an earlier read or assignment survives.
            if (acTo != null)
            {
                // An existing AcquireTo is reused rather than replaced, which works for repeated
                // reads because AcquireTo.ReadXml clears its channel list before refilling it.
                if (AcquireTo == null)
                    AcquireTo = new AcquireTo();
                AcquireTo.ReadXml(acTo);
            }
        }

        public void WriteXml(XContainer normalCyclePoint)
        {
            if (normalCyclePoint == null)
                return;

            normalCyclePoint.Add(new XElement("Temperature", Temperature));
            normalCyclePoint.Add(new XElement("RemainFor", RemainFor));
            normalCyclePoint.Add(new XElement("AcquirePeriod", AcquirePeriod));
            normalCyclePoint.Add(new XElement("RotorSpeed", RotorSpeed));
            normalCyclePoint.Add(new XElement("TouchdownDegrees", TouchdownDegrees));
            normalCyclePoint.Add(new XElement("TouchdownCycles", TouchdownCycles));
            normalCyclePoint.Add(new XElement("LongRangeTime", LongRangeTime));
            normalCyclePoint.Add(new XElement("LongRangeCycles", LongRangeCycles));

            // Skipping the element when AcquireTo is null means a step read without one is written
            // back without one too.
            if (AcquireTo != null)
            {
                var acTo = new XElement("AcquireTo");
                normalCyclePoint.Add(acTo);
                AcquireTo.WriteXml(acTo);
            }
        }
    }
}
