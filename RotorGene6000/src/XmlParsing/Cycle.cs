/*
 * Represents a repeated cycle: a repeat count and an ordered list of NormalCyclePoint steps.
 * ReadXml builds one NormalCyclePoint per matching child and lets it parse its own fields.
 * WriteXml emits the RepeatCount element first, then one NormalCyclePoint element per step in list
 * order.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class Cycle
    {
        public Cycle()
        {
            NormalCyclePoints = new List<NormalCyclePoint>();
        }

        public int? RepeatCount { get; set; }
        public List<NormalCyclePoint> NormalCyclePoints { get; private set; }

        public void ReadXml(XContainer cycle)
        {
            if (cycle == null)
                return;
            RepeatCount = cycle.GetElementIntValue("RepeatCount");
            // Points are appended to any already in the list, so the object should be fresh or
            // emptied before a read.
            var normalCyclePoints = cycle.GetElementsByName("NormalCyclePoint");
            foreach (var xElement in normalCyclePoints)
            {
                NormalCyclePoint normalCyclePoint = new NormalCyclePoint();
                normalCyclePoint.ReadXml(xElement);
                NormalCyclePoints.Add(normalCyclePoint);
            }
        }

        public void WriteXml(XContainer cycle)
        {
            if (cycle == null)
                return;

            cycle.Add(new XElement("RepeatCount", RepeatCount));
            foreach (var normalCyclePoint in NormalCyclePoints)
            {
                var normCP = new XElement("NormalCyclePoint");
                cycle.Add(normCP);
                normalCyclePoint.WriteXml(normCP);
            }
        }
    }
}
