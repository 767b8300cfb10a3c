/*
 * Pairs a channel name with its calculation settings text. The setters notify and mark the object
 * changed through DescriptionBase, while Id changes silently without notification.
 */
using System.Xml.Serialization;

namespace MethodicDescriptionLib
{
    public class ChannelSettingsDescription : DescriptionBase
    {
        public long Id { get; set; } = 0;


        private string channelName;
        public string ChannelName
        {
            get { return channelName; }
            set { channelName = value; NotifyPropertyChanged(nameof(ChannelName)); }
        }
        private string calculationSettings;
        public string CalculationSettings
        {
            get { return calculationSettings; }
            set { calculationSettings = value; NotifyPropertyChanged(nameof(CalculationSettings)); }
        }

    }
}
