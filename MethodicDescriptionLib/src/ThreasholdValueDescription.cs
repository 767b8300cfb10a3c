/*
 * Describes a threshold used by interpretation columns: an optional number plus two optional
 * links, one to a calculation-function result and one to a configurable parameter. Each link pairs
 * a serialized nullable id with an XML-ignored object. Assigning the object copies its Id and
 * notifies for both properties. Assigning the id alone leaves the object as it is.
 */
using System.Xml.Serialization;

namespace MethodicDescriptionLib
{
    public class ThreasholdValueDescription: DescriptionBase
    {
        /// <summary>
        /// The Id setter sends no notification.
        /// </summary>
        private long id;
        public long Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Nullable, so a description can exist with no numeric threshold set.
        /// </summary>
        private double? threasholdValue;
        public double? ThreasholdValue
        {
            get
            {
                return threasholdValue;
            }
            set
            {
                threasholdValue = value;
                NotifyPropertyChanged("ThreasholdValue");
            }
        }
        
        #region ResultFunction
        /// <summary>
        /// The explicit null matches the default. This id is what reaches XML for the
        /// function-result link.
        /// </summary>
        private long? idResultFunctionParameter = null;
        /// <summary>
        /// Setting the id directly notifies only for the id and does not change
        /// ResultFunctionParameter.
        /// </summary>
        public long? IdResultFunctionParameter
        {
            get
            {
                return idResultFunctionParameter;
            }
            set
            {
                idResultFunctionParameter = value;
                NotifyPropertyChanged("IdResultFunctionParameter");
            }
        }

        private ResultCalculationFunctionResultDescription resultFunctionParameter = null;
        /// <summary>
        /// Excluded from XML. After deserialization only the id is restored, and this stays null
        /// until assigned.
        /// </summary>
        [XmlIgnore]
        public ResultCalculationFunctionResultDescription ResultFunctionParameter
        {
            get
            {
                return resultFunctionParameter;
            }
            set
            {
                // Assigning the same instance again is skipped without notification.
                if (resultFunctionParameter != value)
                {
                    resultFunctionParameter = value;
                    if (resultFunctionParameter != null)
                    {
                        // Copies the Id at assignment. For example, a result with Id 12 sets
                        // IdResultFunctionParameter to 12, and a later change to that result's Id
                        // is not followed.
                        idResultFunctionParameter = resultFunctionParameter.Id;
                        NotifyPropertyChanged("IdResultFunctionParameter");
                        NotifyPropertyChanged("ResultFunctionParameter");
                    }
                    else
                    {
                        // Clearing the link nulls the id and notifies bound views.
                        idResultFunctionParameter = null;
                        NotifyPropertyChanged("IdResultFunctionParameter");
                        NotifyPropertyChanged("ResultFunctionParameter");
                    }
                }
            }
        }

        #endregion

        #region ConfigurableParameter
        /// <summary>
        /// A separate link; nothing here clears one link when the other is set, so both can hold
        /// values at once.
        /// </summary>
        private long? idConfigurableParameter = null;
        public long? IdConfigurableParameter
        {
            get
            {
                return idConfigurableParameter;
            }
            set
            {
                idConfigurableParameter = value;
                NotifyPropertyChanged("IdConfigurableParameter");
            }
        }

        private ConfigurableParameterDescription configurableParameter = null;
        /// <summary>
        /// Excluded from XML like ResultFunctionParameter; IdConfigurableParameter carries the
        /// link.
        /// </summary>
        [XmlIgnore]
        public ConfigurableParameterDescription ConfigurableParameter
        {
            get
            {
                return configurableParameter;
            }
            set
            {
                if (configurableParameter != value)
                {
                    configurableParameter = value;
                    if (configurableParameter != null)
                    {
                        // Copies the parameter's Id and notifies for both the id and the object.
                        idConfigurableParameter = configurableParameter.Id;
                        NotifyPropertyChanged("IdConfigurableParameter");
                        NotifyPropertyChanged("ConfigurableParameter");
                    }
                    else
                    {
                        // As with the result function parameter, clearing sends change
                        // notifications.
                        idConfigurableParameter = null;
                        NotifyPropertyChanged("IdConfigurableParameter");
                        NotifyPropertyChanged("ConfigurableParameter");
                    }
                }
            }
        }
        #endregion
    }
}
