/*
 * Describes a methodic group as plain data on DescriptionBase. Each property keeps a backing
 * field, and every setter, Id included, stores the value and then calls NotifyPropertyChanged with
 * its property name.
 */
using System;
using System.Xml.Serialization;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Group of methodics with two names and a description.
    /// </summary>
    public class MethodicGroupDescription : DescriptionBase
    {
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
                // Id changes are announced here too, so listeners see edits to the key as well.
                NotifyPropertyChanged("Id");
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
                // The notification is raised even when the new text equals the old, since no
                // comparison is made.
                NotifyPropertyChanged("Description");
            }
        }
    }
}
