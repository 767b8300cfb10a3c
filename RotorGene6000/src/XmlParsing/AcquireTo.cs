/*
 * Maps an AcquireTo element to an optional ID and a list of ChannelTypeRef strings, and back
 * again; ReadXml fills the object from the element's children, and WriteXml appends the same
 * children to an element the caller has already created.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class AcquireTo
    {
        public AcquireTo()
        {
            ChannelTypeRefs = new List<string>();
        }
        public long? ID { get; set; }
        public List<string> ChannelTypeRefs { get; set; }

        public void ReadXml(XContainer acquireTo)
        {
            if (acquireTo == null)
                return;

            ID = acquireTo.GetElementLongValue("ID");
            // Clearing first makes a repeated read replace the list rather than extend it, and it
            // also means ReadXml expects ChannelTypeRefs to be non-null, since its setter is
            // public.
            ChannelTypeRefs.Clear();
            var refs = acquireTo.GetElementsByName("ChannelTypeRef");
            foreach (var element in refs)
            {
                ChannelTypeRefs.Add(element.Value);
            }
        }

        public void WriteXml(XContainer acquireTo)
        {
            if (acquireTo == null)
                return;

            // A null ID still produces an element, written empty as <ID />.
            acquireTo.Add(new XElement("ID", ID));

            if (ChannelTypeRefs != null)
            {
                foreach (var reference in ChannelTypeRefs)
                {
                    acquireTo.Add(new XElement("ChannelTypeRef", reference));
                }
            }
        }
    }
}
