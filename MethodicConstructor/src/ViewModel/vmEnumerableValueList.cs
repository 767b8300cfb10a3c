/*
 * Manages an editable list of enumerable values. It loads all stored records, tracks which ones
 * change, and offers add, remove and save commands. A shared set of edited records links these.
 * Property changes and new rows put records into it, removal takes them out, and Save checks and
 * stores every record in it before clearing it. Save is enabled only while the set is non-empty.
 * Errors during loading, removing and saving are passed to a new UnknownException instead of being
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DataAccess.Entities;
using MethodicConstructor.View;
using Utilities.MVVM;
using CommonLib;
using System.Windows;
using Wintellect.PowerCollections;

namespace MethodicConstructor.ViewModel
{
  public class vmEnumerableValueList : MultiViewWorkspace<viewEnumerableValueList>
  {
    #region Constructor, private fields and Events
    private ObservableCollection<EnumerableValue> enumerableValues;
    /// <summary>
    /// A set holds each record once, so a row edited many times is validated and saved once.
    /// </summary>
    private Set<EnumerableValue> editedRecords = new Set<EnumerableValue>();

    public vmEnumerableValueList()
      : base()
    {
      try
      {
        // Copied into an ObservableCollection so that rows added or removed here update the bound
        // view.
        enumerableValues =
          new ObservableCollection<EnumerableValue>(EnumerableValue.All().ToList());
        foreach (EnumerableValue eValue in enumerableValues)
        {
          // Rows loaded here are marked as edited through this handler. New rows are subscribed
          // and marked directly by OnAddExecute.
          eValue.PropertyChanged += EnumerableValue_PropertyChanged;
        }

      }
      catch (Exception e)
      {
        new UnknownException(e);
      }
    }

    private void EnumerableValue_PropertyChanged(object sender,
      PropertyChangedEventArgs e)
    {
      // Only the value texts and the designation mark a record for saving. Other property changes
      // leave Save disabled.
      if (e.PropertyName == "Value1" || e.PropertyName == "Value2" || e.PropertyName == "Designation")
      {
        EnumerableValue eValue = sender as EnumerableValue;
        if (eValue != null)
        {
          this.editedRecords.Add(eValue);
        }
      }
    }
    #endregion

    public string DisplayName
    {
      get { return "Возможные значения для тестов"; }
      protected set
      {
        // The getter always returns fixed text, so a value set here reaches only the base property
        // and is not read back through this one.
        base.DisplayName = value;
      }
    }

    public ObservableCollection<EnumerableValue> EnumerableValues
    {
      get { return enumerableValues; }
      set
      {
        enumerableValues = value;
        OnPropertyChanged<vmEnumerableValueList>(o => o.EnumerableValues);
      }
    }

    #region AddCommand
    public ObjectRelayCommand AddCommand
    {
      get
      {
        // A new command object is created on every read of the property.
        return new ObjectRelayCommand(OnAddExecute);
      }
    }

    protected void OnAddExecute(object obj)
    {
      EnumerableValue eValue = new EnumerableValue();
      this.enumerableValues.Add(eValue);
      eValue.PropertyChanged += EnumerableValue_PropertyChanged;
      // New rows go straight into the edited set, so Save becomes enabled at once, before any
      // field is typed.
      this.editedRecords.Add(eValue);
    }
    #endregion

    #region RemoveCommand
    public RelayCommand<System.Collections.IEnumerable> RemoveCommand
    {
      get
      {
        return new RelayCommand<System.Collections.IEnumerable>(OnRemoveExecute, OnRemoveCanExecute);
      }
    }

    protected void OnRemoveExecute(System.Collections.IEnumerable enumerableValuesToRemove)
    {
      try
      {
        if (MessageBox.Show(
          "Вы уверены, что хотите удалить выбранные значения?",
          "Внимание",
          MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {

          // Items that are not EnumerableValue are skipped. Copying first keeps the deletion loop
          // separate from the passed sequence, which removing rows could otherwise change.
          List<EnumerableValue> toRemove = new List<EnumerableValue>();
          foreach (object item in enumerableValuesToRemove)
          {
            EnumerableValue eValue = item as EnumerableValue;
            if (eValue != null)
              toRemove.Add(eValue);
          }

          foreach (EnumerableValue eValue in toRemove)
          {
            // Deletes from the store by Id, then drops the row from the view and from the pending
            // set so a later Save does not write it again.
            EnumerableValue.Delete(o => o.Id == eValue.Id);
            this.enumerableValues.Remove(eValue);
            this.editedRecords.Remove(eValue);
          }
        }
      }
      catch (Exception e)
      {
        new UnknownException(e);
      }
    }

    protected bool OnRemoveCanExecute(System.Collections.IEnumerable enumerableValuesToRemove)
    {
      // Only a null argument disables removal, and an empty selection still shows the
      // confirmation.
      return enumerableValuesToRemove != null;
    }
    #endregion

    #region SaveCommand
    public ObjectRelayCommand SaveCommand
    {
      get
      {
        return new ObjectRelayCommand(OnSaveExecute, OnSaveCanExecute);
      }
    }

    protected void OnSaveExecute(object obj)
    {
      try
      {
        // Every pending record is checked before any is saved, so one bad record stops the whole
        // save and nothing is written. For example, two new rows that both have Value1 "A" fail
        // the duplicate check, because each finds the other in the pending set.
        foreach (EnumerableValue editedEnumerableValue in this.editedRecords)
        {
          // Value1 and Designation must be non-empty, while Value2 may stay blank.
          if (string.IsNullOrEmpty(editedEnumerableValue.Value1) 
            || string.IsNullOrEmpty(editedEnumerableValue.Designation)) 
          {
            MessageBox.Show("Не все поля в таблице заполнены. Заполните все поля.");
            return;
          }
        // The record's own Id is excluded, so saving an unchanged value does not count as a
        // duplicate of itself. Pending records are compared with each other as well.
        if (EnumerableValue.Exists(o => o.Value1.Equals(editedEnumerableValue.Value1) 
          && !o.Id.Equals(editedEnumerableValue.Id))
          || this.editedRecords.Any(o => o != editedEnumerableValue && editedEnumerableValue.Value1.Equals(o.Value1)))
         {
              MessageBox.Show(
                string.Format("Значения не могут совпадать: \"{0}\".", editedEnumerableValue.Value1),
                "Внимание",
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
              return;
          }
        } 
        foreach (EnumerableValue editedEnumerableValue in editedRecords)
        {
          editedEnumerableValue.Save();
        }

        // Reached only after every Save call returns, and clearing disables the Save command. If a
        // Save throws, the set is left unchanged.
        this.editedRecords.Clear();

        // Raises a change notification for the list so bindings refresh after saving.
        OnPropertyChanged<vmEnumerableValueList>(o => o.EnumerableValues);

      }
      catch (Exception e)
      {
        new UnknownException(e);
      }
    }

    protected bool OnSaveCanExecute(object obj)
    {
      // True while at least one record is pending, whether it was added or edited.
      return this.editedRecords.Count > 0;
    }
     
    #endregion
  }
}
