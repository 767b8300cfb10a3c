/*
 * Describes one condition column of a result-interpretation matrix, linking a matrix source, a
 * reaction mix and a channel, with negative and positive thresholds. Each link pairs a serialized
 * nullable id with an XML-ignored object. Assigning the object copies its Id and notifies for both
 * properties. Assigning the id alone notifies only for the id and leaves the object untouched, so
 * the pair can disagree until the object is reassigned.
 */
using System.Xml.Serialization;

namespace MethodicDescriptionLib
{
    public class ResultInterpretationMatrixClauseColumnDescription: DescriptionBase
    {
        /// <summary>
        /// The Id setter raises no notification.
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

        #region MatrixSource

        /// <summary>
        /// Nullable so a column can have no matrix source. This id is the form of the link that
        /// reaches XML.
        /// </summary>
        private long? idMatrixSource;
        public long? IdMatrixSource
        {
            get
            {
                return idMatrixSource;
            }
            set
            {
                idMatrixSource = value;
                NotifyPropertyChanged("IdMatrixSource");
            }
        }

        private ResultIntepretationMatrixSourceDescription matrixSource;
        /// <summary>
        /// Excluded from XML. After deserialization only IdMatrixSource is set, and this stays null
        /// until a source object is assigned.
        /// </summary>
        [XmlIgnore]
        public ResultIntepretationMatrixSourceDescription MatrixSource
        {
            get
            {
                return matrixSource;
            }
            set
            {
                // Assigning the object already held does nothing and sends no notification.
                if (matrixSource != value)
                {
                    matrixSource = value;
                    if (matrixSource != null)
                    {
                        // The Id is copied at assignment. For example, a source with Id 7 sets
                        // IdMatrixSource to 7, and a later change to that source's Id is not
                        // carried over.
                        idMatrixSource = matrixSource.Id;
                        NotifyPropertyChanged("IdMatrixSource");
                        NotifyPropertyChanged("MatrixSource");
                    }
                    else
                    {
                        // Clearing the source nulls the id.
                        idMatrixSource = null;
                        NotifyPropertyChanged("IdMatrixSource");
                        NotifyPropertyChanged("MatrixSource");
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Thresholds have no XmlIgnore, so they are serialized whole as nested elements, unlike
        /// the linked objects, which are stored only by id.
        /// </summary>
        private ThreasholdValueDescription negativeThreasholdValue;
        public ThreasholdValueDescription NegativeThreasholdValue
        {
            get
            {
                return negativeThreasholdValue;
            }
            set
            {
                negativeThreasholdValue = value;
                NotifyPropertyChanged("NegativeThreasholdValue");
            }
        }

        private ThreasholdValueDescription positiveThreasholdValue;
        public ThreasholdValueDescription PositiveThreasholdValue
        {
            get
            {
                return positiveThreasholdValue;
            }
            set
            {
                positiveThreasholdValue = value;
                NotifyPropertyChanged("PositiveThreasholdValue");
            }
        }

        #region ReactionMix

        /// <summary>
        /// Same id-and-object pairing as the matrix source: setting this id directly leaves
        /// ReactionMix unchanged.
        /// </summary>
        private long? idReactionMix;
        public long? IdReactionMix
        {
            get
            {
                return idReactionMix;
            }
            set
            {
                idReactionMix = value;
                NotifyPropertyChanged("IdReactionMix");
            }
        }

        private ReactionMixDescription reactionMix;
        [XmlIgnore]
        public ReactionMixDescription ReactionMix
        {
            get
            {
                return reactionMix;
            }
            set
            {
                // A repeat assignment of the same mix is skipped without notification.
                if (reactionMix != value)
                {
                    reactionMix = value;
                    if (reactionMix != null)
                    {
                        // Snapshot of the mix's Id at assignment time.
                        idReactionMix = reactionMix.Id;
                        NotifyPropertyChanged("IdReactionMix");
                        NotifyPropertyChanged("ReactionMix");
                    }
                    else
                    {
                        // Clearing the mix nulls the id.
                        idReactionMix = null;
                        NotifyPropertyChanged("IdReactionMix");
                        NotifyPropertyChanged("ReactionMix");
                    }
                }
            }
        }

        #endregion

        #region Channel

        private long? idChannel;
        public long? IdChannel
        {
            get
            {
                return idChannel;
            }
            set
            {
                idChannel = value;
                NotifyPropertyChanged("IdChannel");
            }
        }

        /// <summary>
        /// Excluded from XML like the other linked objects; IdChannel is what persists.
        /// </summary>
        private ChannelDescription channel;
        [XmlIgnore]
        public ChannelDescription Channel
        {
            get
            {
                return channel;
            }
            set
            {
                if (channel != value)
                {
                    channel = value;
                    if (channel != null)
                    {
                        // Copies the channel's Id; ChannelName is not touched.
                        idChannel = channel.Id;
                        NotifyPropertyChanged("IdChannel");
                        NotifyPropertyChanged("Channel");
                    }
                    else
                    {
                        // Clearing the channel nulls the id.
                        idChannel = null;
                        NotifyPropertyChanged("IdChannel");
                        NotifyPropertyChanged("Channel");
                    }
                }
            }
        }

        /// <summary>
        /// Independent of Channel: neither the Channel nor the IdChannel setter changes it.
        /// </summary>
        private string channelName;
        public string ChannelName
        {
            get
            {
                return channelName;
            }
            set
            {
                channelName = value;
                NotifyPropertyChanged("ChannelName");
            }
        }

        #endregion
    }
}
