/*
 * Stores one numeric value for a filter function parameter, linked by IdParameter. Both setters
 * notify and mark the object changed, and both fields start at zero.
 */
using System.Xml.Serialization;

namespace MethodicDescriptionLib
{
    public class FilterFunctionParameterValueDescription : DescriptionBase
    {
        public long Id { get; set; } = 0;

        private long idParameter = 0;
        public long IdParameter
        {
            get { return idParameter; }
            set { idParameter = value; NotifyPropertyChanged(nameof(IdParameter)); }
        }
        private double parameterValue = 0;
        public double ParameterValue
        {
            get { return parameterValue; }
            set { parameterValue = value; NotifyPropertyChanged(nameof(ParameterValue)); }
        }
    }
}
