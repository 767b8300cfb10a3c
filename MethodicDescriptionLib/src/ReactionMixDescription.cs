/*
 * Describes a reaction mix by id, two names and a designation. It owns a change-tracked collection
 * of channel descriptions, whose change state is cleared together with the mix's own.
 */
using System.Xml.Serialization;
using Utilities.SpecialCollections;

namespace MethodicDescriptionLib
{
    public class ReactionMixDescription : DescriptionBase
    {
        /// <summary>
        /// The Id setter sends no change notification.
        /// </summary>
        private long id;
        public long Id
        {
            get
            {
                return id;
            }

            set
            {
                id = value;
            }
        }

        private string name1;
        public string Name1
        {
            get
            {
                return name1;
            }

            set
            {
                name1 = value;
                NotifyPropertyChanged("Name1");
            }
        }

        private string name2;
        public string Name2
        {
            get
            {
                return name2;
            }

            set
            {
                name2 = value;
                NotifyPropertyChanged("Name2");
            }
        }

        private string designation;
        public string Designation
        {
            get
            {
                return designation;
            }

            set
            {
                designation = value;
                NotifyPropertyChanged("Designation");
            }
        }

        /// <summary>
        /// Starts non-null, so Channels can be enumerated and reset on a new instance.
        /// </summary>
        private ObservableChangesControlCollection<ChannelDescription> channels =
            new ObservableChangesControlCollection<ChannelDescription>();
        public ObservableChangesControlCollection<ChannelDescription> Channels
        {
            get
            {
                return channels;
            }
            // Replacing the collection notifies "Channels", and the replacement is the one
            // ResetToNonChanged later resets.
            set
            {
                channels = value;
                NotifyPropertyChanged("Channels");
            }
        }

        #region

        /// <summary>
        /// Resets the channel collection first and then the base object, so one call clears the
        /// change marks of both the list and the mix's own fields.
        /// </summary>
        public override void ResetToNonChanged()
        {
            channels.ResetToNonChanges();
            base.ResetToNonChanged();
        }
        #endregion
    }
}
