/*
 * Groups three Reading objects under the element names Tmp2, Tmp4 and TmpSample. Each Reading
 * parses and writes its own element, and this class only finds or creates the wrapper for each.
 */
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class Traces
    {
        public Reading Tmp2 { get; set; }
        public Reading Tmp4 { get; set; }
        public Reading TmpSample { get; set; }

        public void ReadXml(XContainer traces)
        {
            if (traces == null)
                return;

            // All three properties are replaced by fresh objects on every read, whether or not the
            // named child exists.
            Tmp2 = new Reading();
            Tmp2.ReadXml(traces.GetElementByName("Tmp2"));
            Tmp4 = new Reading();
            Tmp4.ReadXml(traces.GetElementByName("Tmp4"));
            TmpSample = new Reading();
            TmpSample.ReadXml(traces.GetElementByName("TmpSample"));
        }

        public void WriteXml(XContainer traces)
        {
            if (traces == null)
                return;

            // A null Reading is skipped, so its element is left out of the output rather than
            // written empty.
            if (Tmp2 != null)
            {
                var element = new XElement("Tmp2");
                traces.Add(element);
                Tmp2.WriteXml(element);
            }
            if (Tmp4 != null)
            {
                var element = new XElement("Tmp4");
                traces.Add(element);
                Tmp4.WriteXml(element);
            }
            if (TmpSample != null)
            {
                var element = new XElement("TmpSample");
                traces.Add(element);
                TmpSample.WriteXml(element);
            }
        }
    }
}
