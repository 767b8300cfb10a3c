/*
 * Edits one test and, for enum tests, its list of allowed values. Each model value description is
 * paired with a vmAvailableValue row built against the shared enumerableValues collection. The add
 * and delete commands change the model list and the row list together. The view model also listens
 * for TestType changes to drop data that no longer fits the type, and Dispose ends that
 * subscription.
 */
using DataAccess.Entities;
using DeviceDriverLib;
using MethodicDescriptionLib;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    public class vmTestEdit : WorkspaceViewModel, IDisposable
    {
        TestDescription test;
        ObservableCollection<EnumerableValue> enumerableValues;
        ObservableCollection<vmAvailableValue> availableValues = new ObservableCollection<vmAvailableValue>();

        #region Свойства

        /// <summary>
        /// Rows are built only for values already in the test. A null test yields an empty list.
        /// </summary>
        public vmTestEdit(TestDescription test, ObservableCollection<EnumerableValue> enumerableValues)
        {
            Test = test;
            this.enumerableValues = enumerableValues;
            if (test != null)
                foreach (EnumerableValueDescription enumValue in test.AvailableValues)
                    availableValues.Add(new vmAvailableValue(enumValue, this.enumerableValues));
        }

        public ObservableCollection<vmAvailableValue> AvailableValues
        {
            get { return availableValues; }
        }

        /// <summary>
        /// Описание теста
        /// </summary>
        public TestDescription Test
        {
            get { return test; }
            set
            {
                // Each non-null test assigned here gets subscribed. Dispose unsubscribes only the
                // test held at that time.
                test = value;
                if (test != null)
                    test.PropertyChanged += test_PropertyChanged;
                OnPropertyChanged<vmTestEdit>(o => o.Test);
            }
        }

        void test_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Switching the type drops data that no longer fits it. For example, Numeric to Enum
            // clears Unit1 and Unit2, Enum to Numeric clears both value lists, and a change to any
            // other type clears both.
            if (e.PropertyName == "TestType")
            {
                if (test.TestType != E_ValueType.Enum)
                {
                    test.AvailableValues.Clear();
                    availableValues.Clear();
                }

                if (test.TestType != E_ValueType.Numeric)
                {
                    test.Unit1 = null;
                    test.Unit2 = null;
                }

                OnPropertyChanged<vmTestEdit>(o => o.IsEnum);
                OnPropertyChanged<vmTestEdit>(o => o.IsNumeric);
            }
        }

        /// <summary>
        /// Reads test without a null check, so a test must be set before this is bound.
        /// </summary>
        public Boolean IsEnum
        {
            get { return test.TestType == E_ValueType.Enum; }
        }

        public Boolean IsNumeric
        {
            get { return test.TestType == E_ValueType.Numeric; }
        }

        #endregion

        #region Комманды

        public ObjectRelayCommand AddEnumCommand
        {
            get { return new ObjectRelayCommand(OnAddEnumExecute, OnAddEnumCanExecute); }
        }
        protected void OnAddEnumExecute(Object obj) 
        {
            // The new description goes into the model and a matching row goes into
            // AvailableValues, which keeps the two lists paired.
            EnumerableValueDescription value = new EnumerableValueDescription();
            test.AvailableValues.Add(value);
            AvailableValues.Add(new vmAvailableValue(value, enumerableValues));
            OnPropertyChanged("Test");
        }
        protected Boolean OnAddEnumCanExecute(Object obj)
        {
            return ((test != null) && (test.TestType == E_ValueType.Enum));
        }

        public RelayCommand<System.Collections.IEnumerable> DelEnumCommand
        {
            get { return new RelayCommand<System.Collections.IEnumerable>(OnDelEnumExecute, OnDelEnumCanExecute); }
        }
        protected void OnDelEnumExecute(System.Collections.IEnumerable valuesToRemove)
        {
            vmAvailableValue value;
            // Items that are not vmAvailableValue are skipped. Each removed row also removes its
            // description from the model.
            // A copy is walked, because the rows leave the grid selection they come from.
            foreach (var row in valuesToRemove.Cast<object>().ToList())
            {
                value = row as vmAvailableValue;
                if (value != null) {
                    AvailableValues.Remove(value);
                    test.AvailableValues.Remove(value.SelectedValueDescription);
                }
            }
            OnPropertyChanged("Test");
        }
        protected Boolean OnDelEnumCanExecute(System.Collections.IEnumerable valuesToRemove)
        {
            // Enabled only for enum tests, and only when at least one item in the set is a
            // vmAvailableValue. For example, a selection holding only other objects disables the
            // command.
            if ((test == null) || (test.TestType != E_ValueType.Enum) || valuesToRemove == null)                
                return false;

            foreach (var row in valuesToRemove) 
                if (row is vmAvailableValue)
                    return true;

            return false;
        }
        
        #endregion

        /// <summary>
        /// Implemented explicitly, so it is reached only through an IDisposable reference, such as
        /// a using statement.
        /// </summary>
        void IDisposable.Dispose() {
            if (test != null) test.PropertyChanged -= test_PropertyChanged;
        }

    }
}
