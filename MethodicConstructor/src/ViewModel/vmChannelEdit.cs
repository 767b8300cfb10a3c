/*
 * Wraps one ChannelDescription for editing and listens to its PropertyChanged. It keeps a cached
 * copy of the name, so that on a rename both the previous and the current name are exposed.
 * ChannelsToChoose is an externally filled list of names this channel may take.
 */
using System.ComponentModel;
using MethodicDescriptionLib;
using System.Collections.ObjectModel;
using DataAccess;
using DataAccess.Entities;
using Utilities.MVVM;
using DeviceDriverLib;
using CommonLib;

namespace MethodicConstructor.ViewModel
{
    public class vmChannelEdit : Utilities.MVVM.WorkspaceViewModel
    {
        private ChannelDescription channel;
        private string oldName;
        /// <summary>
        /// The cached name is what lets the handler report the previous value as OldName after the
        /// channel has already changed.
        /// </summary>
        private string name;
        public ChannelDescription Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        private ObservableCollection<string> channelsToChoose = new ObservableCollection<string>();
        public ObservableCollection<string> ChannelsToChoose
        {
            get { return channelsToChoose; }
            set { channelsToChoose = value; }
        } 
        
        /// <summary>
        /// The channel must not be null, because its Name is read here. OldName starts as null
        /// until the first rename.
        /// </summary>
        public vmChannelEdit(ChannelDescription channel)
        {
            this.channel = channel;
            name = channel.Name;
            channel.PropertyChanged+=new PropertyChangedEventHandler(channel_PropertyChanged);
        }

        public string OldName
        {
            get
            {
                return oldName;
            }
            set
            {
                oldName = value;
                OnPropertyChanged<vmChannelEdit>(o => o.OldName);
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Order matters: OldName takes the cached name before the cache is refreshed. For example,
        /// renaming "A" to "B" gives OldName "A" and Name "B", with the OldName notification raised
        /// first.
        /// </summary>
        void channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                OldName = name;
                name = channel.Name;
                OnPropertyChanged<vmChannelEdit>(o => o.Name);
            }
        }
    }
}
