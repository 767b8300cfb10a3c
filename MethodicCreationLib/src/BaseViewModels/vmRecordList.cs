/*
 * Shows records of one type through a virtualizing collection and swaps its content to an editor
 * for adding or editing. Add and Edit both go through Edit, which creates an EditViewModelType,
 * initializes it with the record (a fresh one for add) and RecordName, and subscribes to its
 * RecordSaved and RequestClose. RequestClose restores the previous content, and RecordSaved
 * refreshes the list. Remove asks for confirmation, keeps only the RecordType items of the command
 * parameter, lets CheckBeforeRemove veto, removes them one by one and refreshes.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using CommonLib;
using DataAccess.Entities;
using DataAccess.Providers;
using ResourceLibrary.Resources;
using Utilities.DataVirtualization;
using Utilities.MVVM;

#endregion

namespace MethodicCreationLib.BaseViewModels
{
    public abstract partial class vmRecordList<RecordType, ViewType, EditViewModelType, EditViewType> : MultiViewWorkspace<ViewType>
        where RecordType : class, IBasicRecord, new()
        where ViewType : FrameworkElement, new()
        where EditViewModelType : vmEditRecordBase<RecordType, EditViewType>, new()
        where EditViewType : FrameworkElement, new()
    {
        #region Fields

        protected VirtualizingCollection<RecordType> records;
        protected FrameworkElement mainView = new ViewType();

        #endregion //Fields

        #region Constructors

        public vmRecordList()
            : base()
        {
            try
            {
                // Initialize is virtual, so an override runs here before the derived class's
                // constructor body, with only field initializers applied.
                Initialize();
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        #endregion //Constructors

        #region Methods

        protected virtual void Initialize()
        {
            // The list reads its records through an ItemsProvider for RecordType; Refresh is
            // called on this collection after every save and removal.
            records = new VirtualizingCollection<RecordType>(new ItemsProvider<RecordType>());
        }

        #endregion //Methods

        #region Properties

        public abstract String DisplayName { get; }
        /// <summary>
        /// Subclasses supply this; it is passed to every editor created by Edit.
        /// </summary>
        public abstract String RecordName { get; }

        public VirtualizingCollection<RecordType> Records
        {
            get { return records; }
        }

        #region Commands

        /// <summary>
        /// Like the other commands, a new instance is built on each read.
        /// </summary>
        public ObjectRelayCommand AddCommand
        {
            get { return new ObjectRelayCommand(OnAddExecute, OnAddCanExecute); }
        }

        public ObjectRelayCommand RemoveCommand
        {
            get { return new ObjectRelayCommand(OnRemoveExecute, OnRemoveCanExecute); }
        }

        public ObjectRelayCommand EditCommand
        {
            get { return new ObjectRelayCommand(OnEditExecute, OnEditCanExecute); }
        }

        protected virtual void OnAddExecute(object obj)
        {
            try
            {
                // Passing null makes Edit create a new record, so Add reuses the edit path.
                Edit(null);
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected virtual bool OnAddCanExecute(object obj)
        {
            return true;
        }

        /// <summary>
        /// Returning false cancels the whole removal; no record is removed and no refresh happens.
        /// </summary>
        protected virtual bool CheckBeforeRemove(List<RecordType> recordsToRemove)
        {
            return true;
        }

        protected virtual void OnRemoveExecute(object obj)
        {
            try
            {
                // Nothing happens unless the user answers Yes.
                if (MessageBox.Show(ResDictionaryText.QuestionSureToDelete, ResDictionaryText.WarningWord, MessageBoxButton.YesNo) ==
                    MessageBoxResult.Yes)
                {
                    var recordsToRemove = new List<RecordType>();
                    // The parameter is expected to be a collection such as the selected items; a
                    // single non-enumerable object is ignored.
                    var recordsIl       = obj as IEnumerable;
                    if (recordsIl != null)
                    {
                        foreach (var item in recordsIl)
                        {
                            // Items of any other type are skipped without notice.
                            var record = item as RecordType;
                            if (record != null)
                            {
                                recordsToRemove.Add(record);
                            }
                        }

                        if (CheckBeforeRemove(recordsToRemove))
                        {
                            // An exception here stops the loop, so records removed before it stay
                            // removed while later ones are not attempted.
                            try
                            {
                                foreach (var record in recordsToRemove)
                                {
                                    RemoveRecord(record);
                                }
                            }
                            catch (Exception e)
                            {
                                new UnknownException(e);
                                MessageBox.Show("При удалении записей возникли ошибки.");
                            }
                            // Runs even after a partial failure, so the list shows whatever
                            // removals succeeded.
                            records.Refresh();
                        }
                    }

                }
            }
            catch (Exception e)
            {
                MessageBox.Show("При удалении записей возникли ошибки.");
                new UnknownException(e);
            }
        }

        /// <summary>
        /// Enabled only when the collection holds at least one RecordType item; for example, a
        /// selection of three items where one is a RecordType returns true.
        /// </summary>
        protected virtual bool OnRemoveCanExecute(object obj)
        {
            if (obj == null)
                return false;

            var recordsIl = obj as IEnumerable;
            if (recordsIl != null)
            {
                foreach (var item in recordsIl)
                {
                    if (item is RecordType)
                        return true;
                }
            }

            return false;
        }

        protected virtual void OnEditExecute(object obj)
        {
            try
            {
                // The cast fails for other types; OnEditCanExecute keeps the command disabled for
                // them.
                Edit((RecordType) obj);
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected virtual bool OnEditCanExecute(object obj)
        {
            return obj != null && obj is RecordType;
        }

        #endregion //Commands

        #endregion //Properties

        #region Edit

        protected virtual void Edit(RecordType record)
        {
            try
            {
                // A null record means add; a new RecordType is made so the editor never receives
                // null from here.
                bool edit = (record != null);
                if (!edit)
                {
                    record = new RecordType();
                }

                var vmEdit = new EditViewModelType();

                // The type constraint only guarantees a parameterless constructor, so the record
                // and name are passed through Initialize.
                vmEdit.Initialize(record, RecordName);
                vmEdit.RecordSaved        += vmEdit_RecordSaved;
                vmEdit.RequestClose       += vmEdit_RequestClose;

                // The editor replaces this workspace's content until its RequestClose leads to
                // RestorePreviousContent.
                ChangeContent(vmEdit);
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected void vmEdit_RequestClose(object sender, EventArgs e)
        {
            try
            {
                RestorePreviousContent();
            }
            catch (Exception e1)
            {
                new UnknownException(e1);
            }
        }

        protected void vmEdit_RecordSaved(object sender, RecordSavedEventArgs<RecordType> e)
        {
            // The handler detaches itself from the sending editor, so only the first save from a
            // given editor refreshes the list; the cast expects the sender to be an editor of this
            // record type.
            try
            {
                (sender as vmEditRecordBase<RecordType, EditViewType>).RecordSaved -= vmEdit_RecordSaved;
                records.Refresh();
            }
            catch (Exception e1)
            {
                new UnknownException(e1);
            }
        }

        #endregion //Edit
    }
}
