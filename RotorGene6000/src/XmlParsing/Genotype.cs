/*
 * Holds a genotype's name, short name and optional bin-bit count, and copies them between these
 * properties and XML elements; WriteXml adds elements under the same names that ReadXml looks up.
 */
using System.Xml.Linq;
using CommonLib;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class Genotype
    {
        /// <summary>
        ///     read - write
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     read - write
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        ///     read - write
        /// </summary>
        public int? BinBits { get; set; }

        public void ReadXml(XContainer genotype)
        {
            // A null container leaves all three properties unchanged.
            if (genotype == null)
                return;

            Name = genotype.GetElementStringValue("Name");
            ShortName = genotype.GetElementStringValue("ShortName");
            BinBits = genotype.GetElementIntValue("BinBits");
        }

        public void WriteXml(XContainer genotype)
        {
            if (genotype == null)
                return;
            genotype.Add(new XElement("Name", Name));
            genotype.Add(new XElement("ShortName", ShortName));
            // A null BinBits is written as an empty element, since LINQ to XML ignores null
            // content.
            genotype.Add(new XElement("BinBits", BinBits));
        }
    }
}
