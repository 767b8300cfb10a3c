/*
 * Holds an analysis template's editable name, file name and device model name. Each setter stores
 * the value and raises change notification through DescriptionBase, which also marks the object as
 * changed. Id is set without any notification.
 */
using DeviceDriverLib;

namespace MethodicDescriptionLib
{
  public class  AnalisysTemplateDescription: DescriptionBase
    {
        public long Id { get; set; } = 0;


        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; NotifyPropertyChanged(nameof(Name)); }
        }

        private string fileName;
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; NotifyPropertyChanged(nameof(FileName)); }
        }
        private string deviceModelName;
        public string DeviceModelName
        {
            get { return deviceModelName; }
            set { deviceModelName = value; NotifyPropertyChanged(nameof(DeviceModelName)); }
        }
               

    }
}
