/*
 * Describes a biomaterial by two names, a designation and a system type. Every setter goes through
 * DescriptionBase.NotifyPropertyChanged, so each assignment, even of an equal value, raises
 * PropertyChanged and sets IsChanged.
 */
using MethodicDescriptionLib.Enums;

namespace MethodicDescriptionLib
{
    public class BiomaterialDescription : DescriptionBase
    {
        public long Id { get; set; } = 0;


        private string name1;
        public string Name1
        {
            get { return name1; }
            set { name1 = value; NotifyPropertyChanged(nameof(Name1)); }
        }

        private string name2;
        public string Name2 { get { return name2; } set { name2 = value; NotifyPropertyChanged(nameof(Name2)); } }
        private string designation;
        public string Designation
        {
            get { return designation; }
            set { designation = value; NotifyPropertyChanged(nameof(Designation)); }
        }

        /// <summary>
        /// Until it is assigned, this holds the zero value of E_BiomaterialSystemType.
        /// </summary>
        private E_BiomaterialSystemType systemType;
        public E_BiomaterialSystemType SystemType
        {
            get { return systemType; }
            set { systemType = value; NotifyPropertyChanged(nameof(SystemType)); }
        }
      }
}
