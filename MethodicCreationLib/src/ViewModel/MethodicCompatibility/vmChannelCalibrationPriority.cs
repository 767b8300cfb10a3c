/*
 * Wraps an optional Channel for binding. IsUse reports whether a channel is set, and Save writes
 * the channel back only when it has unsaved changes.
 */
using DataAccess.Entities;
using System.Windows;
using Utilities.MVVM;

namespace MethodicCreationLib.ViewModel.MethodicCompatibility
{
    public class vmChannelCalibrationPriority : ViewModelBase
    {
        #region Fields
        private Channel channel;
        #endregion

        #region Properies
        public bool IsUse { get { return (channel != null); } }

        public Channel Channel
        {
            get { return channel; }
            set { channel = value; }
        }
        #endregion

        public void Save()
        {
            if (channel != null && channel.IsDirty()) channel.Save();
        }
    }
}
