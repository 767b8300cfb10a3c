/*
 * Pairs a methodic and a reaction mix with one calibration-priority entry per channel name, keyed
 * by that name. The constructor builds an entry for every given name and attaches the mix's
 * matching channels. Save asks every entry to save itself.
 */
using System;
using System.Collections.Generic;
using DataAccess.Entities;
using Wintellect.PowerCollections;


namespace MethodicCreationLib.ViewModel.MethodicCompatibility
{
    public class vmMethodicMixCalibrationPriority: Utilities.MVVM.ViewModelBase
    {
        #region поля
        private Methodic methodic;
        private ReactionMix mix;
        private Dictionary<string, vmChannelCalibrationPriority> channels = new Dictionary<string, vmChannelCalibrationPriority>();
        #endregion

        #region свойства
        public Methodic Methodic
        {
            get { return this.methodic; }
        }
        public ReactionMix Mix
        {
            get { return this.mix; }
        }
        public Dictionary<string, vmChannelCalibrationPriority> Channels
        {
            get { return this.channels; }
        }
        #endregion


        public vmMethodicMixCalibrationPriority(Methodic methodic, ReactionMix mix, Set<string> channelNames)
        {
            try
            {
                // список каналов
                foreach (string name in channelNames)
                    Channels.Add(name, new vmChannelCalibrationPriority());

                this.methodic = methodic;
                this.mix = mix;

                // заполнение списка каналов
                if (methodic != null && mix != null)
                {
                    foreach (Channel c in mix.Channels)
                        if (Channels.ContainsKey(c.Name))
                        {
                            Channels[c.Name].Channel = c;
                        }
                }
            }
            catch (Exception ex)
            {
                new CommonLib.UnknownException(ex);
            }
        }


        public void Save()
        {
            foreach (vmChannelCalibrationPriority vm in Channels.Values)
            {
                vm.Save();
            }
        }
    }
}
