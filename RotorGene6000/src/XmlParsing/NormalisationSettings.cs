/*
 * Holds the normalisation options as nullable values that a bound view can watch, and moves them
 * to and from XML. Each property setter stores its value and raises PropertyChanged with the
 * property's name, while ReadXml fills the backing fields directly, so loading raises no events.
 * Booleans travel as the Utils "True"/"False" strings, with empty text for null, and numbers
 * travel as plain element text. The parameterless WriteXml wraps the same output in a new
 * NormalisationSettings element.
 */
using System.ComponentModel;
using System.Xml.Linq;
using Utilities.MVVM;
using Utilities.XmlParsing;

namespace RotorGene6000.XmlParsing
{
    public class NormalisationSettings :INotifyPropertyChanged
    {
        /// <summary>
        /// All eight fields are nullable, so each can hold no value as well as false or zero;
        /// WriteXml writes such a value as empty text.
        /// </summary>
        private int? _algorithm;
        private bool? _normaliseDynamicTube;

        private bool? _normaliseEnabled;

        private int? _normaliseIgnoreFirst;

        private int? _normaliseMinimumReactionEfficiency;

        private bool? _normaliseMinimumReactionEffOn;

        private double? _normaliseNTCPercentage;

        private bool? _normaliseSlopeCorrection;

        public bool? NormaliseEnabled
        {
            get { return _normaliseEnabled; }
            set
            {
                _normaliseEnabled = value;
                // The string passed here must match the property name exactly, or bound views will
                // not refresh; every setter below follows the same pattern.
                NotifyPropertyChanged("NormaliseEnabled");
            }
        }

        public int? NormaliseIgnoreFirst
        {
            get { return _normaliseIgnoreFirst; }
            set
            {
                _normaliseIgnoreFirst = value;
                NotifyPropertyChanged("NormaliseIgnoreFirst");
            }
        }

        public bool? NormaliseSlopeCorrection
        {
            get { return _normaliseSlopeCorrection; }
            set
            {
                _normaliseSlopeCorrection = value;
                NotifyPropertyChanged("NormaliseSlopeCorrection");
            }
        }

        public double? NormaliseNTCPercentage
        {
            get { return _normaliseNTCPercentage; }
            set
            {
                _normaliseNTCPercentage = value;
                NotifyPropertyChanged("NormaliseNTCPercentage");
            }
        }

        public int? NormaliseMinimumReactionEfficiency
        {
            get { return _normaliseMinimumReactionEfficiency; }
            set
            {
                _normaliseMinimumReactionEfficiency = value;
                NotifyPropertyChanged("NormaliseMinimumReactionEfficiency");
            }
        }

        public bool? NormaliseMinimumReactionEffOn
        {
            get { return _normaliseMinimumReactionEffOn; }
            set
            {
                _normaliseMinimumReactionEffOn = value;
                NotifyPropertyChanged("NormaliseMinimumReactionEffOn");
            }
        }

        public bool? NormaliseDynamicTube
        {
            get { return _normaliseDynamicTube; }
            set
            {
                _normaliseDynamicTube = value;
                NotifyPropertyChanged("NormaliseDynamicTube");
            }
        }

        public int? Algorithm
        {
            get { return _algorithm; }
            set
            {
                _algorithm = value;
                NotifyPropertyChanged("Algorithm");
            }
        }

        public void ReadXml(XContainer normalisationSettings)
        {
            if (normalisationSettings == null)
                return;

            // The same TrueValue and FalseValue strings that WriteXml emits through
            // ConvertBoolToRotorGene3000String are passed here, so the read side matches the write
            // side.
            _normaliseEnabled = normalisationSettings.GetElementBoolValue("NormaliseEnabled", Utils.TrueValue,Utils.FalseValue);
            _normaliseIgnoreFirst = normalisationSettings.GetElementIntValue("NormaliseIgnoreFirst");
            _normaliseSlopeCorrection = normalisationSettings.GetElementBoolValue("NormaliseSlopeCorrection", Utils.TrueValue, Utils.FalseValue);
            _normaliseNTCPercentage = normalisationSettings.GetElementDoubleValue("NormaliseNTCPercentage");
            _normaliseMinimumReactionEfficiency = normalisationSettings.GetElementIntValue("NormaliseMinimumReactionEfficiency");
            _normaliseMinimumReactionEffOn = normalisationSettings.GetElementBoolValue("NormaliseMinimumReactionEffOn", Utils.TrueValue, Utils.FalseValue);
            _normaliseDynamicTube = normalisationSettings.GetElementBoolValue("NormaliseDynamicTube", Utils.TrueValue, Utils.FalseValue);
            _algorithm = normalisationSettings.GetElementIntValue("Algorithm");
        }

        /// <summary>
        /// Adds the eight elements as children of the given container, one per option; a null
        /// container adds nothing.
        /// </summary>
        public void WriteXml(XContainer element)
        {
            if (element == null)
                return;
            // ConvertBoolToRotorGene3000String turns true into "True", false into "False" and null
            // into an empty string.
            element.Add(new XElement("NormaliseEnabled", Utils.ConvertBoolToRotorGene3000String(_normaliseEnabled)));
            // A null int or double becomes an empty element, because LINQ to XML skips null
            // content.
            element.Add(new XElement("NormaliseIgnoreFirst", _normaliseIgnoreFirst));
            element.Add(new XElement("NormaliseSlopeCorrection", Utils.ConvertBoolToRotorGene3000String(_normaliseSlopeCorrection)));
            element.Add(new XElement("NormaliseNTCPercentage", _normaliseNTCPercentage));
            element.Add(new XElement("NormaliseMinimumReactionEfficiency", _normaliseMinimumReactionEfficiency));
            element.Add(new XElement("NormaliseMinimumReactionEffOn", Utils.ConvertBoolToRotorGene3000String(_normaliseMinimumReactionEffOn)));
            element.Add(new XElement("NormaliseDynamicTube", Utils.ConvertBoolToRotorGene3000String(_normaliseDynamicTube)));
            element.Add(new XElement("Algorithm", _algorithm));
        }

        /// <summary>
        /// Builds a standalone element named NormalisationSettings holding the same children, for
        /// callers that need a new element rather than an existing container.
        /// </summary>
        public XElement WriteXml()
        {
            XElement element = new XElement("NormalisationSettings");
            WriteXml(element);
            return element;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            // The null check covers the case where no handler is attached; raising the event then
            // does nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
