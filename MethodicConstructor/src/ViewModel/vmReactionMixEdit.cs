/*
 * Edits the channels of a reaction mix against a device model, keeping one vmChannelEdit per
 * channel. It lets channels be added up to the device's channel count, or deleted. Each channel's
 * choice list is kept as the device's channel names minus names taken by other channels in the
 * mix. At most one channel keeps IsVKO set: turning it on for one channel turns it off for the
 * others.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MethodicDescriptionLib;
using System.Collections.ObjectModel;
using DataAccess;
using DataAccess.Entities;
using Utilities.MVVM;
using DeviceDriverLib;
using CommonLib;

namespace MethodicConstructor.ViewModel
{
    public class vmReactionMixEdit : Utilities.MVVM.WorkspaceViewModel
    {
        #region Fields
        private ReactionMixDescription reactionMix;
        private DeviceModel deviceInfo;
        /// <summary>
        /// Mirrors reactionMix.Channels in content. The add and delete commands change both
        /// collections together.
        /// </summary>
        private ObservableCollection<vmChannelEdit> channels=new ObservableCollection<vmChannelEdit>();
        #endregion

        #region Properties

        #endregion

        #region Constructors
        /// <summary>
        /// deviceInfo is set before ReactionMix so the choice lists are built against the device. A
        /// null mix throws in the setter's loop.
        /// </summary>
        public vmReactionMixEdit(ReactionMixDescription reactionMix, DeviceModel deviceInfo)
        {
            this.deviceInfo = deviceInfo;
            ReactionMix = reactionMix;
        }

        public DeviceModel DeviceInfo
        {
            get
            {
                return deviceInfo;
            }
            set
            {
                // A new device re-runs the ReactionMix setter, which replaces every channel view
                // model and rebuilds the choice lists from empty.
                if (deviceInfo != value)
                {
                    deviceInfo = value;
                    ReactionMix = reactionMix;
                }
            }
        }

        public ReactionMixDescription ReactionMix
        {
            get { return reactionMix; }
            set
            {
                reactionMix = value;
                // Removed one by one, so that subscribers learn which channels leave.
                while (Channels.Count > 0)
                    Channels.RemoveAt(Channels.Count - 1);
                // Each channel is watched so that renames refresh the choice lists and IsVKO stays
                // exclusive.
                foreach (ChannelDescription ch in reactionMix.Channels)
                {
                    ch.PropertyChanged += new PropertyChangedEventHandler(Channel_PropertyChanged);
                    Channels.Add(new vmChannelEdit(ch));
                }

                updateChannelsToChoose();

                OnPropertyChanged<vmReactionMixEdit>(o => o.ReactionMix);
            }
        }

        void Channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                updateChannelsToChoose();
            }
            else if (e.PropertyName == "IsVKO")
            {
                ChannelDescription ch = sender as ChannelDescription;

                // For example, with three channels, setting IsVKO on the second sets it false on
                // the first and third. If those channels raise IsVKO in turn, their false value
                // stops the handler there.
                if(ch!=null && ch.IsVKO)
                    foreach (ChannelDescription c in reactionMix.Channels)
                    {
                        if (c != ch)
                            c.IsVKO = false;
                    }

            }
        }

        public ObjectRelayCommand AddChannelCommand
        {
            get
            {
                return new ObjectRelayCommand(OnAddChannelExecute, OnAddChannelCanExecute);
            }
        }

        /// <summary>
        /// The new channel is subscribed and added to both the mix and the view-model list, and its
        /// choice list is filled at once.
        /// </summary>
        protected void OnAddChannelExecute(object obj)
        {
            ChannelDescription ch = new ChannelDescription();
            ch.PropertyChanged += new PropertyChangedEventHandler(Channel_PropertyChanged);
            reactionMix.Channels.Add(ch);
            Channels.Add(new vmChannelEdit(ch));

            updateChannelsToChoose();

            OnPropertyChanged("ReactionMix");
        }

        /// <summary>
        /// Counts must stay below the device's channel count. For example, a four-channel device
        /// allows a fourth channel but not a fifth.
        /// </summary>
        protected bool OnAddChannelCanExecute(object obj)
        {
            return reactionMix != null
                && deviceInfo != null
                && reactionMix.Channels.Count < deviceInfo.Channels.Count;
        }

        public RelayCommand<vmChannelEdit> DelChannelCommand
        {
            get
            {
                return new RelayCommand<vmChannelEdit>(OnDelChannelExecute, OnDelChannelCanExecute);
            }
        }

        public ObservableCollection<vmChannelEdit> Channels
        {
            get { return channels; }
            set { channels = value; }
        } 

        protected void OnDelChannelExecute(vmChannelEdit c)
        {
            // Removing with a fresh delegate works because delegates compare equal by target and
            // method.
            c.Channel.PropertyChanged -= new PropertyChangedEventHandler(Channel_PropertyChanged);
            reactionMix.Channels.Remove(c.Channel);
            Channels.Remove(c);

            updateChannelsToChoose();
        }

        protected bool OnDelChannelCanExecute(vmChannelEdit c)
        {
            return reactionMix != null
                && c != null;
        }


        /// <summary>
        /// For each channel view model, the method first appends any device name missing from its
        /// list. Then, for each mix channel, it removes that channel's name unless it is this view
        /// model's own name. For example, with device names A, B, C and channels named A and B, the
        /// list for A becomes A, C. Re-added names go to the end, so the order can drift from the
        /// device's order. Without a device, the lists are left as they are.
        /// </summary>
        protected void updateChannelsToChoose()
        {
            if (deviceInfo != null)
            {
                foreach (vmChannelEdit ch in Channels)
                {
                    foreach (string channelName in deviceInfo.Channels)
                    {
                        string name = channelName;
                        bool contains = false;

                        foreach (string n in ch.ChannelsToChoose)
                        {
                            if (n.Equals(name))
                            {
                                contains = true;
                                break;
                            }
                        }
                        if (!contains) ch.ChannelsToChoose.Add(name);
                    }

                    foreach (ChannelDescription ch2 in reactionMix.Channels)
                    {
                        foreach (string n in ch.ChannelsToChoose)
                        {
                            String cur = n;
                            if (cur.Equals(ch2.Name) && !cur.Equals(ch.Channel.Name))
                            {
                                // The break is required: changing ChannelsToChoose while the
                                // foreach is still enumerating it would throw. This also removes
                                // at most one entry per mix channel.
                                ch.ChannelsToChoose.Remove(cur);
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion


    }
}
