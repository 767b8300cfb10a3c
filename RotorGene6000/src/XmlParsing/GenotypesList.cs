/*
 * Unlike its sibling classes, this one receives the parent of a Genotypes wrapper element rather
 * than the wrapper itself. ReadXml looks up the Genotypes child and then its Genotype children,
 * and WriteXml creates the wrapper before filling it with one Genotype element per list entry.
 * Each Genotype parses and writes its own content.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class GenotypesList
    {
        public GenotypesList()
        {
            Genotypes = new List<Genotype>();
        }
        public List<Genotype> Genotypes { get; private set; }

        public void ReadXml(XContainer genotypes)
        {
            if (genotypes == null)
                return;

            var genotypesElement = genotypes.GetElementByName("Genotypes");
            var genList = genotypesElement.GetElementsByName("Genotype");
            // Entries are appended, so a second read adds to the genotypes from the first.
            foreach (var genot in genList)
            {
                Genotype genotype = new Genotype();
                genotype.ReadXml(genot);
                Genotypes.Add(genotype);
            }
        }

        public void WriteXml(XContainer genotypes)
        {
            if (genotypes == null)
                return;

            var genotypesElement = new XElement("Genotypes");
            genotypes.Add(genotypesElement);
            foreach (var genotype in Genotypes)
            {
                var geno = new XElement("Genotype");
                genotypesElement.Add(geno);
                genotype.WriteXml(geno);
            }
        }
    }
}
