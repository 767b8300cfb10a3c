/*
 * Holds the record an edit workspace works on, along with the name it is shown under, and exposes
 * that record to bindings. Initialize substitutes a fresh RecordType when given null, then raises
 * a Record change notification. The parameterless constructor leaves the record null until
 * Initialize is called, which is the order vmRecordList uses when it creates an editor.
 * SaveCommand pairs OnSaveExecute with the abstract OnSaveCanExecute, so each derived editor
 * decides when saving is allowed.
 */
#region

using System;
using System.Windows;
using CommonLib;
using DataAccess.Entities;
using Utilities.MVVM;

#endregion

namespace MethodicCreationLib.BaseViewModels
{
    public abstract partial class vmEditRecordBase<RecordType, EditViewType> : MultiViewWorkspace<EditViewType>
        where RecordType : class, IBasicRecord, new()
        where EditViewType : FrameworkElement, new()
    {
        #region Fields

        protected RecordType record;
        protected string recordName;

        #endregion //Fields

        #region Constructors

        public vmEditRecordBase()
        {
        }

        public vmEditRecordBase(RecordType record, string recordName)
            : this()
        {
            try
            {
                Initialize(record, recordName);
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Virtual so derived editors can build extra state after the base has settled on a
        /// non-null record, as vmReagentSerieEdit does.
        /// </summary>
        public virtual void Initialize(RecordType record, string recordName)
        {
            try
            {
                this.recordName = recordName;
                if (record == null)
                    this.record = new RecordType();
                else
                    this.record = record;

                // Record has no setter, so this notification is the only way bindings made before
                // Initialize learn of the new record.
                OnPropertyChanged("Record");
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected abstract bool OnSaveCanExecute(object obj);

        #endregion //Methods

        #region Events

        public event EventHandler<RecordSavedEventArgs<RecordType>> RecordSaved;

        #endregion //Events

        #region Properties

        /// <summary>
        /// Hides the inherited DisplayName so only derived editors can assign it; reads and writes
        /// go straight to the base property.
        /// </summary>
        public new string DisplayName
        {
            get { return base.DisplayName; }
            protected set { base.DisplayName = value; }
        }

        public RecordType Record
        {
            get { return record; }
        }

        public ObjectRelayCommand SaveCommand
        {
            // Each read builds a new command instance around the same two methods.
            get { return new ObjectRelayCommand(OnSaveExecute, OnSaveCanExecute); }
        }

        #endregion //Properties
    }
}
