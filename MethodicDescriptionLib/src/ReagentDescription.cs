/*
 * Describes a reagent by two names, a designation, a reagent type and a constraint. Each setter
 * notifies and flags the object changed through DescriptionBase.
 */
using System;

namespace MethodicDescriptionLib
{
    public class ReagentDescription : DescriptionBase
    {
        /// <summary>
        /// Id is a plain auto-property: assigning it neither raises PropertyChanged nor sets
        /// IsChanged.
        /// </summary>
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


        private E_ReagentType type;
        public E_ReagentType Type
        {
            get { return type; }
            set { type = value; NotifyPropertyChanged(nameof(Type)); }
        }
        /// <summary>
        /// Explicitly starts at the enum's zero value, the same value the uninitialised type field
        /// gets.
        /// </summary>
        private E_ReagentConstraint constraint = default;
        public E_ReagentConstraint Constraint
        {
            get { return constraint; }
            set { constraint = value; NotifyPropertyChanged(nameof(Constraint)); }
        }
    }
}
