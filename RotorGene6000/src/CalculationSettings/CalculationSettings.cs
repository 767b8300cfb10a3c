/*
 * Parses quantitation settings from an XML string through the inherited Quantitate reader and
 * turns them back into XML text with its writer.
 */
using System;
using System.Xml.Linq;
using CommonLib;
using RotorGene6000.XmlParsing;
using Utilities.XmlParsing;

namespace RotorGene6000.CalculationSettings
{
    public class CalculationSettings : RotorGene6000.XmlParsing.Quantitate
    {
        public CalculationSettings(string settingsString)
        {
            try
            {
                if (!string.IsNullOrEmpty(settingsString))
                    this.ReadXml(XElement.Parse(settingsString));
                // A null or empty string skips ReadXml, which would otherwise have created this
                // object, so a default instance is supplied here.
                if (this.NormalisationSettings == null)
                    this.NormalisationSettings = new NormalisationSettings();
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        public override string ToString()
        {
            return this.WriteXml().ToString();
        }
    }
}
