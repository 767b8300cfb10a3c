/*
 * Describes one result produced by a result calculation function: its value type, names,
 * designation, flags for how the result repeats, and whether it is shown with results. Setters
 * notify and mark the object changed through DescriptionBase.
 * ResultIntepretationMatrixSourceDescription reads IsForEachPoint, IsForEachChannel and
 * Designation when this object is its selected source, and copies Id into its
 * IdResultFunctionParameter.
 */
using DeviceDriverLib;
using System.Xml.Serialization;

namespace MethodicDescriptionLib
{
    public class ResultCalculationFunctionResultDescription : DescriptionBase
    {
        public long Id { get; set; } = 0;


        /// <summary>
        /// Starts at the zero value of E_ValueType until it is assigned.
        /// </summary>
        private E_ValueType parameterType = default;
        public E_ValueType ParameterType
        {
            get { return parameterType; }
            set { parameterType = value; NotifyPropertyChanged(nameof(ParameterType)); }
        }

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
        /// All four flags start false, so a new result repeats over no point, channel or sample and
        /// is not shown with results.
        /// </summary>
        private bool isForEachPoint = false;
        public bool IsForEachPoint
        {
            get { return isForEachPoint; }
            set { isForEachPoint = value; NotifyPropertyChanged(nameof(IsForEachPoint)); }
        }

        private bool isForEachChannel = false;
        public bool IsForEachChannel
        {
            get { return isForEachChannel; }
            set { isForEachChannel = value; NotifyPropertyChanged(nameof(IsForEachChannel)); }
        }

        private bool isForEachSample = false;
        public bool IsForEachSample
        {
            get { return isForEachSample; }
            set { isForEachSample = value; NotifyPropertyChanged(nameof(IsForEachSample)); }
        }

        private bool isShowWithResults = false;
        public bool IsShowWithResults
        {
            get { return isShowWithResults; }
            set { isShowWithResults = value; NotifyPropertyChanged(nameof(IsShowWithResults)); }
        }

    }
}
