/*
 * Gathers a SharedData block, a list of hold cycles and a list of cycles into one profile. ReadXml
 * delegates SharedData, each HoldCycle element and each Cycle element to new objects, and WriteXml
 * reverses that by creating each child element and having the matching object fill it.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class Profile
    {
        public Profile()
        {
            Cycles = new List<Cycle>();
            HoldCycles = new List<HoldCycle>();
        }

        public SharedData SharedData { get; set; }

        public List<HoldCycle> HoldCycles { get; private set; }
        public List<Cycle> Cycles { get; private set; }

        public void ReadXml(XContainer profile)
        {
            if (profile == null)
                return;
            // SharedData is always replaced by a new object; if the lookup gives null, its ReadXml
            // returns at once, leaving an empty SharedData that WriteXml will still emit.
            SharedData = new SharedData();
            SharedData.ReadXml(profile.GetElementByName("SharedData"));

            // Hold cycles and cycles go into separate lists, so on write all HoldCycle elements
            // come before all Cycle elements, whatever their interleaving on input.
            var holdCycles = profile.GetElementsByName("HoldCycle");
            foreach (var holdCycle in holdCycles)
            {
                HoldCycle holdC = new HoldCycle();
                holdC.ReadXml(holdCycle);
                HoldCycles.Add(holdC);
            }

            var cycles = profile.GetElementsByName("Cycle");
            foreach (var cycle in cycles)
            {
                Cycle cyc = new Cycle();
                cyc.ReadXml(cycle);
                Cycles.Add(cyc);
            }
        }

        public void WriteXml(XContainer profile)
        {
            if (profile == null)
                return;

            if (SharedData != null)
            {
                var sharedData = new XElement("SharedData");
                profile.Add(sharedData);
                SharedData.WriteXml(sharedData);
            }

            foreach (var holdCycle in HoldCycles)
            {
                var holdC = new XElement("HoldCycle");
                profile.Add(holdC);
                holdCycle.WriteXml(holdC);
            }

            foreach (var cycle in Cycles)
            {
                var cyc = new XElement("Cycle");
                profile.Add(cyc);
                cycle.WriteXml(cyc);
            }
        }
    }
}
