/*
 * Saves the edited record, then raises RecordSaved carrying that record; an exception from the
 * save or from a handler is caught and handed to a new UnknownException instead of leaving the
 * method.
 */
#region

using System;
using CommonLib;

#endregion

namespace MethodicCreationLib.BaseViewModels
{
    public abstract partial class vmEditRecordBase<RecordType, EditViewType>
    {
        #region Methods

        /// <summary>
        /// Saves the record and announces it through RecordSaved.
        /// </summary>
        protected virtual void OnSaveExecute(object obj)
        {
            try
            {
                record.Save();

                if (RecordSaved != null)
                    RecordSaved(this, new RecordSavedEventArgs<RecordType>(record));
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        #endregion //Methods
    }
}
