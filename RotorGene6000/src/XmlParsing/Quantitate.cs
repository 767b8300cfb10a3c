/*
 * Holds one analysis's quantitation settings as nullable values and maps each to and from a child
 * element of the same name. ReadXml pulls every field through LinqSerilizationUtils, and WriteXml
 * adds them back in the same fixed order. The nested NormalisationSettings reads and writes its
 * own child element. Boolean flags are read against Utils true and false markers and written
 * through Utils.ConvertBoolToRotorGene3000String. The parameterless WriteXml wraps everything in a
 * Quantitate root that ReadXml can take back in.
 */
using System.Xml.Linq;

using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    /// <summary>
    /// quantitation settings of an analysis
    /// </summary>
    public class Quantitate
    {
        private long? id;
        /// <summary>
        /// reaction id
        /// </summary>
        public long? ID { get { return id; } set { id = value; } }

        private double? threshold;
        /// <summary>
        /// threshold value
        /// </summary>
        public double? Threshold { get { return threshold; } set { threshold = value; } }

        private double? leftThreshold;
        /// <summary>
        /// left threshold value
        /// </summary>
        public double? LeftThreshold { get { return leftThreshold; } set { leftThreshold = value; } }

        private int? scaleMode;
        /// <summary>
        /// scale mode
        /// </summary>
        public int? ScaleMode { get { return scaleMode; } set { scaleMode = value; } }

        private string rawChannelRef;
        /// <summary>
        /// reference to a RawChannels.RawChannel node
        /// </summary>
        public string RawChannelRef { get { return rawChannelRef; } set { rawChannelRef = value; } }

        private int? page;
        /// <summary>
        /// page
        /// </summary>
        public int? Page { get { return page; } set { page = value; } }

        private bool? bestFitFixed;
        /// <summary>
        /// best fit fixed flag
        /// </summary>
        public bool? BestFitFixed { get { return bestFitFixed; } set { bestFitFixed = value; } }

        private bool? invertSignal;
        /// <summary>
        /// indicating whether to invert the signal
        /// </summary>
        public bool? InvertSignal { get { return invertSignal; } set { invertSignal = value; } }

        private string templateFilename;
        /// <summary>
        /// path of the template file
        /// </summary>
        public string TemplateFilename { get { return templateFilename; } set { templateFilename = value; } }

        private string templateBaseFilename;
        /// <summary>
        /// template file name, may be empty
        /// </summary>
        public string TemplateBaseFilename { get { return templateBaseFilename; } set { templateBaseFilename = value; } }

        private NormalisationSettings normalisationSettings;
        /// <summary>
        /// normalisation settings
        /// </summary>
        public NormalisationSettings NormalisationSettings { get { return normalisationSettings; } set { normalisationSettings = value; } }

        /// <summary>
        /// A null container returns at once and leaves earlier values in place. Otherwise every
        /// field is overwritten, and what an absent element yields is decided by the
        /// LinqSerilizationUtils getter.
        /// </summary>
        public void ReadXml(XContainer quantitate)
        {
            if (quantitate == null)
                return;
            ID = LinqSerilizationUtils.GetElementLongValue(quantitate, "ID");
            Threshold = LinqSerilizationUtils.GetElementDoubleValue(quantitate, "Threshold");
            LeftThreshold = LinqSerilizationUtils.GetElementDoubleValue(quantitate, "LeftThreshold");
            ScaleMode = LinqSerilizationUtils.GetElementIntValue(quantitate, "ScaleMode");
            RawChannelRef = LinqSerilizationUtils.GetElementStringValue(quantitate, "RawChannelRef");
            Page = LinqSerilizationUtils.GetElementIntValue(quantitate, "Page");
            // Flags are matched against Utils.TrueValue and Utils.FalseValue rather than parsed as
            // standard XML booleans.
            BestFitFixed = LinqSerilizationUtils.GetElementBoolValue(quantitate, "BestFitFixed", Utils.TrueValue, Utils.FalseValue);
            InvertSignal = LinqSerilizationUtils.GetElementBoolValue(quantitate, "InvertSignal", Utils.TrueValue, Utils.FalseValue);
            TemplateFilename = LinqSerilizationUtils.GetElementStringValue(quantitate, "TemplateFilename");
            TemplateBaseFilename = LinqSerilizationUtils.GetElementStringValue(quantitate, "TemplateBaseFilename");
            // A fresh instance replaces any previous one before reading, so after a non-null
            // container this property is never null, even when the NormalisationSettings element
            // is absent.
            NormalisationSettings = new NormalisationSettings();
            NormalisationSettings.ReadXml(LinqSerilizationUtils.GetElementByName(quantitate, "NormalisationSettings"));
        }

        /// <summary>
        /// Appends to the container without clearing it, so two calls on the same container write
        /// every child twice. A null value still produces an element: for example, a null Threshold
        /// becomes an empty Threshold element.
        /// </summary>
        public void WriteXml(XContainer quantitate)
        {
            if (quantitate == null)
                return;
            quantitate.Add(new XElement("ID", ID));
            quantitate.Add(new XElement("Threshold", Threshold));
            quantitate.Add(new XElement("LeftThreshold", LeftThreshold));
            quantitate.Add(new XElement("ScaleMode", ScaleMode));
            quantitate.Add(new XElement("RawChannelRef", RawChannelRef));
            quantitate.Add(new XElement("Page", Page));
            quantitate.Add(new XElement("BestFitFixed", Utils.ConvertBoolToRotorGene3000String(BestFitFixed)));
            quantitate.Add(new XElement("InvertSignal", Utils.ConvertBoolToRotorGene3000String(InvertSignal)));
            quantitate.Add(new XElement("TemplateFilename", TemplateFilename));
            quantitate.Add(new XElement("TemplateBaseFilename", TemplateBaseFilename));
            // A null NormalisationSettings omits its element entirely instead of writing an empty
            // one.
            if (NormalisationSettings != null)
            {
                XElement normalisationSettings = new XElement("NormalisationSettings");
                // The element is attached first and then filled in place by the nested WriteXml.
                quantitate.Add(normalisationSettings);
                NormalisationSettings.WriteXml(normalisationSettings);
            }
        }

        /// <summary>
        /// Builds a standalone Quantitate root, which CalculationSettings.ToString turns into text.
        /// </summary>
        public XElement WriteXml()
        {
            XElement quantitate = new XElement("Quantitate");
            WriteXml(quantitate);
            return quantitate;
        }
    }
}
