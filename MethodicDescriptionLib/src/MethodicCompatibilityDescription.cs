/*
 * Holds one methodic compatibility entry: an id, names, a description and an analysis template.
 * Whenever the template is set, its device model name is resolved to a DeviceModel from the
 * DeviceManager registry. DeviceInfo is computed only in the AnalisysTemplate setter, so it
 * reflects the registry at the moment of assignment.
 */
using System;

using DeviceManager;
using DeviceDriverLib;
using System.Xml.Serialization;

namespace MethodicDescriptionLib
{
    public class MethodicCompatibilityDescription: DescriptionBase
    {
        #region MethodicCompatibilityDescription

        /// <summary>
        /// The Id setter raises no change notification, unlike the name and description setters.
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

        private DeviceModel deviceInfo;
        /// <summary>
        /// Read-only and excluded from XML. It is recomputed whenever AnalisysTemplate is assigned
        /// through its public setter, which XmlSerializer also uses when loading.
        /// </summary>
        [XmlIgnore]
        public DeviceModel DeviceInfo
        {
            get
            {
                return deviceInfo;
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

        private string description;
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
                NotifyPropertyChanged("Description");
            }
        }

        private AnalisysTemplateDescription analisysTemplate;
        public AnalisysTemplateDescription AnalisysTemplate
        {
            get
            {
                return analisysTemplate;
            }
            set
            {
                analisysTemplate = value;

                // Cleared first, so a null template, an empty model name or a name with no
                // registered match all leave DeviceInfo null.
                deviceInfo = null;
                if (analisysTemplate != null)
                {
                    if (!string.IsNullOrEmpty(analisysTemplate.DeviceModelName))
                    {
                        // The loop does not stop at a match, so if several models share the name,
                        // the last one wins.
                        foreach (DeviceModel deviceModel in DeviceManager.DeviceManager.DeviceModels)
                        {
                            // string.Equals here is an ordinal, case-sensitive comparison.
                            if (deviceModel.Name.Equals(analisysTemplate.DeviceModelName))
                                deviceInfo = deviceModel;
                        }
                    }
                }

                NotifyPropertyChanged("AnalisysTemplate");
            }
        }

        #endregion

    }
}
