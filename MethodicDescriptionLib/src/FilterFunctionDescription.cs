/*
 * Describes a filter function: its name, description, file, class and executable paths, the device
 * model it targets and its list of parameter descriptions. Scalar setters notify and mark the
 * object changed through DescriptionBase. The parameter list lives in an
 * ObservableChangesControlCollection, and ResetToNonChanged clears its change state together with
 * this object's.
 */
using Utilities.SpecialCollections;

namespace MethodicDescriptionLib
{
    public class FilterFunctionDescription : DescriptionBase
    {
        public long Id { get; set; } = 0;


        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; NotifyPropertyChanged(nameof(Name)); }
        }
        private string description;
        public string Description
        {
            get { return description; }
            set { description = value; NotifyPropertyChanged(nameof(Description)); }
        }
        private string filePath;
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; NotifyPropertyChanged(nameof(FilePath)); }
        }

       
        private string deviceModelName;
        public string DeviceModelName
        {
            get { return deviceModelName; }
            set { deviceModelName = value; NotifyPropertyChanged(nameof(DeviceModelName)); }
        }


        private string classPath;
        public string ClassPath
        {
            get { return classPath; }
            set { classPath = value; NotifyPropertyChanged(nameof(ClassPath)); }
        }
        private string exePath;
        public string ExePath
        {
            get { return exePath; }
            set { exePath = value; NotifyPropertyChanged(nameof(ExePath)); }
        }

        /// <summary>
        /// Starts as an empty collection, so Parameters is non-null on a new object. Replacing it
        /// through the setter notifies and marks this object changed.
        /// </summary>
        private ObservableChangesControlCollection<FilterFunctionParameterDescription> parameters=new ObservableChangesControlCollection<FilterFunctionParameterDescription>();
        public ObservableChangesControlCollection<FilterFunctionParameterDescription> Parameters
        {
            get { return parameters; }
            set { parameters = value; NotifyPropertyChanged(nameof(Parameters)); }
        }

        /// <summary>
        /// Clears the parameters collection's change state first and then the base flag, so that
        /// afterwards both levels read as unchanged.
        /// </summary>
        public override void ResetToNonChanged()
        {
            parameters.ResetToNonChanges();
            base.ResetToNonChanged();
        }
    }
}
