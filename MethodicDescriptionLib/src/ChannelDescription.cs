/*
 * Holds a channel's id, name, IsVKO flag, calibration priority and binding string. Each setter
 * except Id's stores the value and then calls NotifyPropertyChanged with the property's name, even
 * when the value is unchanged.
 */
namespace MethodicDescriptionLib {
    using System.CodeDom;

    public class ChannelDescription : DescriptionBase {
        /// <summary>
        /// Id raises no change notification, so code watching this object is not told when it
        /// changes.
        /// </summary>
        public long Id { get; set; }

        string name;
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }
        bool isVKO;
        public bool IsVKO {
            get {
                return isVKO;
            }
            set {
                isVKO = value;
                NotifyPropertyChanged("IsVKO");
            }
        }
        int calibrationPriority;
        public int CalibrationPriority {
            get { return calibrationPriority; }
            set { calibrationPriority = value; NotifyPropertyChanged("CalibrationPriority"); }
        }
        string channelBinding;
        public string ChannelBinding {
            get { return channelBinding; }
            set { channelBinding = value; NotifyPropertyChanged("ChannelBinding"); }
        }
    }
}
