/*
 * Describes a test: its value type, names, units, designation and a change-tracked set of allowed
 * values. Equality and hashing are based on content rather than identity. Two instances with the
 * same Name1, TestType and Unit1 count as one test in Equals-based lookups such as List.Contains
 * or dictionary keys. ResetToNonChanged clears the value set's change marks along with the
 * object's own.
 */
using DeviceDriverLib;
using Utilities.SpecialCollections;

namespace MethodicDescriptionLib
{
    public class TestDescription : DescriptionBase
    {
        /// <summary>
        /// The Id setter sends no notification, and Id takes no part in equality.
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

        private E_ValueType testType;
        public E_ValueType TestType
        {
            get
            {
                return testType;
            }

            set
            {
                testType = value;
                NotifyPropertyChanged("TestType");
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

        private string unit1;
        public string Unit1
        {
            get
            {
                return unit1;
            }

            set
            {
                unit1 = value;
                NotifyPropertyChanged("Unit1");
            }
        }

        private string unit2;
        public string Unit2
        {
            get
            {
                return unit2;
            }

            set
            {
                unit2 = value;
                NotifyPropertyChanged("Unit2");
            }
        }


        /// <summary>
        /// Starts empty, and replacing it notifies "AvailableValues".
        /// </summary>
        private ObservableChangesControlCollection<EnumerableValueDescription> availableValues =
            new ObservableChangesControlCollection<EnumerableValueDescription>();
        public ObservableChangesControlCollection<EnumerableValueDescription> AvailableValues
        {
            get { return availableValues; }
            set 
            { 
                availableValues = value;
                NotifyPropertyChanged("AvailableValues");
            }
        }

        #region

        /// <summary>
        /// Ignores Id, Name2, Designation, Unit2 and AvailableValues. For example, tests with Ids 1
        /// and 2 but the same Name1 "A", the same type and the same Unit1 are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            TestDescription p = obj as TestDescription;
            if(p == null)
                return false;

            return Name1 == p.Name1 && TestType == p.TestType && Unit1 == p.Unit1;
        }

        /// <summary>
        /// Hashes Name1 alone, which keeps equal objects at equal hashes because Equals requires
        /// equal Name1; a null name hashes to 0. Changing Name1 while the object is a dictionary
        /// key or in a hash set changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            return name1 == null ? 0 : Name1.GetHashCode();
        }

        #endregion

        #region Reset to non changed

        /// <summary>
        /// Resets the allowed-value collection and then the base object's change state.
        /// </summary>
        public override void ResetToNonChanged()
        {
            availableValues.ResetToNonChanges();
            base.ResetToNonChanged();
        }

        #endregion
    }

}
