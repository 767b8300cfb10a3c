/*
 * Holds one configurable parameter of a methodic for XML serialization and binding: each settable
 * property stores its value, then raises a change notification with its own name. Parent is
 * skipped by the serializer, so the XML carries no link back to the methodic.
 */
using DeviceDriverLib;
using System.Xml.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// A configurable parameter of a methodic: a reagent-series value (IsSerieValue) or a constant
    /// with its Value.
    /// </summary>
    public class ConfigurableParameterDescription : DescriptionBase
    {
        public long Id { get; set; } = 0;

        /// <summary>
        /// The methodic holding the parameter; not written to XML.
        /// </summary>
        [XmlIgnore]
        public MethodicDescription Parent { get; set; }

        private string name1;
        public string Name1
        {
            get { return name1; }
            set { name1 = value; NotifyPropertyChanged(nameof(Name1)); }
        }

        private string name2;
        public string Name2 { get { return name2; } set { name2 = value; NotifyPropertyChanged(nameof(Name2)); } }

        private string designation;
        public string Designation
        {
            get { return designation; }
            set { designation = value; NotifyPropertyChanged(nameof(Designation)); }
        }

        /// <summary>
        /// E_ValueType comes from DeviceDriverLib, which is why that namespace is imported.
        /// </summary>
        private E_ValueType parameterType;
        public E_ValueType ParameterType
        {
            get { return parameterType; }
            set { parameterType = value; NotifyPropertyChanged(nameof(ParameterType)); }
        }

        private bool isSerieValue;
        public bool IsSerieValue
        {
            get { return isSerieValue; }
            set { isSerieValue = value; NotifyPropertyChanged(nameof(IsSerieValue)); }
        }

        /// <summary>
        /// The field shares its name with the setter's implicit value parameter, so both accessors
        /// reach the field through this.value.
        /// </summary>
        private string value;
        public string Value
        {
            get { return this.value; }
            set { this.value = value; NotifyPropertyChanged(nameof(Value)); }
        }
    }
}
