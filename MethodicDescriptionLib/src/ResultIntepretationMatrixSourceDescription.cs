/*
 * Names the source of one interpretation matrix input, which may be a device measured value, a
 * test or a result calculation function result. Each object-valued property is marked XmlIgnore.
 * When one is assigned, it copies its key (device value name, test Id or result Id) into a
 * serializable property, so only those keys reach XML. After XML deserialization the object
 * references are null until reassigned, and the derived IsForEachPoint, IsForEachChannel and Name
 * fall back to defaults. Those derived properties pick the first set source in the order device
 * value, result function, test.
 */
using System.Xml.Serialization;

namespace MethodicDescriptionLib
{
    public class ResultIntepretationMatrixSourceDescription : DescriptionBase
    {
        public long Id { get; set; } = 0;


        private string deviceResultName = null;
        public string DeviceResultName
        {
            get { return deviceResultName; }
            set { deviceResultName = value; NotifyPropertyChanged(nameof(DeviceResultName)); }
        }


        private DeviceDriverLib.DeviceMeasuredValueDescription deviceValue = null;
        [XmlIgnore]
        public DeviceDriverLib.DeviceMeasuredValueDescription DeviceValue
        {
            get { return deviceValue; }
            set
            {
                // Assigning the same reference does nothing, so there is no notification and no
                // change flag. A new reference writes the name field directly and then raises
                // notifications for both DeviceResultName and DeviceValue.
                if (deviceValue != value)
                {
                    deviceValue = value;
                    if (deviceValue != null)
                    {
                        deviceResultName = deviceValue.Name;
                    }
                    else { deviceResultName = null; }
                    NotifyPropertyChanged(nameof(DeviceResultName));
                    NotifyPropertyChanged(nameof(DeviceValue));
                }
            }
        }

        /// <summary>
        /// Setting IdTest or DeviceResultName directly leaves the matching object reference
        /// untouched.
        /// </summary>
        private long? idTest = null;
        public long? IdTest
        {
            get { return idTest; }
            set { idTest = value; NotifyPropertyChanged(nameof(IdTest)); }
        }


        private TestDescription test = null;
        [XmlIgnore]
        public TestDescription Test
        {
            get { return test; }
            set
            {
                if (test != value)
                {
                    test = value;
                    if (test != null)
                    {
                        // Copies the test's Id. Clearing Test to null also clears IdTest, so the
                        // two stay in step when they are set through Test.
                        idTest = test.Id;
                    }
                    else { idTest = null; }
                    NotifyPropertyChanged(nameof(IdTest));
                    NotifyPropertyChanged(nameof(Test));
                }
            }
        }

        private long? idResultFunctionParameter = null;
        public long? IdResultFunctionParameter
        {
            get { return idResultFunctionParameter; }
            set { idResultFunctionParameter = value; NotifyPropertyChanged(nameof(IdResultFunctionParameter)); }
        }


        private ResultCalculationFunctionResultDescription resultFunctionParameter = null;
        [XmlIgnore]
        public ResultCalculationFunctionResultDescription ResultFunctionParameter
        {
            get { return resultFunctionParameter; }
            set
            {
                if (resultFunctionParameter != value)
                {
                    resultFunctionParameter = value;

                    if (resultFunctionParameter != null)
                    {
                        idResultFunctionParameter = resultFunctionParameter.Id;
                    }
                    else
                    { 
                      idResultFunctionParameter = null;
                    }                    
                    NotifyPropertyChanged(nameof(IdResultFunctionParameter));
                    NotifyPropertyChanged(nameof(ResultFunctionParameter));
                }
            }
        }


        /// <summary>
        /// The device value wins over the result function, and a test alone, like no source at all,
        /// gives false. Example: with both deviceValue and resultFunctionParameter set, the device
        /// value's flag is returned.
        /// </summary>
        [XmlIgnore]
        public bool IsForEachPoint
        {
            get
            {
                if (deviceValue != null)    return deviceValue.IsForEachPoint;
                else if (resultFunctionParameter != null) return resultFunctionParameter.IsForEachPoint;
                else if (test != null)  return false;
                else return false;
            }
        }

        [XmlIgnore]
        public bool IsForEachChannel
        {
            get
            {
                if (deviceValue != null) return deviceValue.IsForEachChannel;
                else if (resultFunctionParameter != null) return resultFunctionParameter.IsForEachChannel;
                else if (test != null) return false;
                else return false;
            }
        }

        /// <summary>
        /// The shown label is the device value's or the result's Designation, or the test's Name1,
        /// or an empty string when no source object is set.
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get
            {
                if (deviceValue != null) return deviceValue.Designation;
                else if (resultFunctionParameter != null) return resultFunctionParameter.Designation;
                else if (test != null) return test.Name1;
                else return "";
            }
        }
    }
}
