/*
 * Keeps a selected EnumerableValue and its EnumerableValueDescription in step for a picker bound
 * to a shared collection of enumerable values. Setting SelectedValue copies the value's Id,
 * Designation, Value1 and Value2 into the description object. Setting SelectedValueDescription
 * looks up the value with the matching Id in the collection. Each setter raises change
 * notifications for the properties it alters, so the view refreshes both sides.
 */
using System.Linq;
using Utilities.MVVM;
using DataAccess.Entities;
using System.Collections.ObjectModel;
using MethodicDescriptionLib;

namespace MethodicConstructor.ViewModel
{
    public class vmAvailableValue : ViewModelBase
    {
        /// <summary>
        /// Описание выбранного перечислимого значения.
        /// </summary>
        private EnumerableValueDescription selectedValueDescription;
        
        /// <summary>
        /// Выбранное перечислиммое значение.
        /// </summary>
        private EnumerableValue selectedValue;
        
        /// <summary>
        /// Коллекция перечислимых значений.
        /// </summary>
        private ObservableCollection<EnumerableValue> enumerableValues;

        #region Конструктор
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="value">Выбранное перечислимое знаяение.</param>
        /// <param name="enumerableValues">Коллекция перечислимых значений.</param>
        public vmAvailableValue(EnumerableValueDescription value,
            ObservableCollection<EnumerableValue> enumerableValues)
        {
            this.enumerableValues = enumerableValues;
            // Going through the property setter rather than the field selects the matching value
            // from the collection at once, so enumerableValues must be assigned first.
            SelectedValueDescription = value;
        }
        #endregion

        #region EnumerableValues

        /// <summary>
        /// Коллекция перечислимых значений.
        /// </summary>
        public ObservableCollection<EnumerableValue> EnumerableValues
        {
            get
            {
                return enumerableValues;
            }
        }
        #endregion

        #region SelectedValue

        /// <summary>
        /// Выбранное перечислимое значение.
        /// </summary>
        public EnumerableValue SelectedValue
        {
            get
            {
                return selectedValue;
            }
            set 
            {
                if (selectedValue != value)
                {
                    selectedValue = value;
                    // Copies into the existing description object instead of replacing it, so any
                    // holder of that reference sees the new values; a new object is created only
                    // when none exists.
                    if (selectedValueDescription == null)
                        selectedValueDescription = new EnumerableValueDescription();
                    if (selectedValue != null)
                    {
                        selectedValueDescription.Id = selectedValue.Id;
                        selectedValueDescription.Designation = selectedValue.Designation;
                        selectedValueDescription.Value1 = selectedValue.Value1;
                        selectedValueDescription.Value2 = selectedValue.Value2;
                    }
                    else
                    {
                        // Clearing the selection resets the description to Id 0 and empty strings,
                        // and Id 0 is what the other setter treats as no selection.
                        selectedValueDescription.Id = 0;
                        selectedValueDescription.Designation = "";
                        selectedValueDescription.Value1 = "";
                        selectedValueDescription.Value2 = "";
                    }
                    OnPropertyChanged<vmAvailableValue>(o => o.SelectedValue);
                    OnPropertyChanged<vmAvailableValue>(o => o.SelectedValueDescription);
                }
            }
        }
        #endregion

        #region SelectedValueDescription

        /// <summary>
        /// Описание выбранного перечислимого значения.
        /// </summary>
        public EnumerableValueDescription SelectedValueDescription
        {
            get
            {
                return selectedValueDescription;
            }
            set
            {
                if (selectedValueDescription != value)
                {
                    selectedValueDescription = value;
                    EnumerableValue found = null;
                    // Ids of zero or less count as unset and skip the lookup.
                    if (selectedValueDescription != null && selectedValueDescription.Id > 0)
                    {
                        found = enumerableValues.FirstOrDefault(o => o.Id == selectedValueDescription.Id);
                    }
                    if (found != null)
                    {
                        // Assigning the found value through SelectedValue copies its fields into
                        // the description just assigned. If found is already the selected value,
                        // that setter does nothing and the description keeps its own fields.
                        SelectedValue = found;
                    }
                    else if (selectedValue != null)
                    {
                        // With no match, the selection is cleared through the field, and the
                        // description's fields stay as given instead of being reset.
                        selectedValue = null;
                        OnPropertyChanged<vmAvailableValue>(o => o.SelectedValue);
                    }
                    OnPropertyChanged<vmAvailableValue>(o => o.SelectedValueDescription);
                }
            }
        }
        #endregion
    }
}
