/*
 * Event arguments that carry one record of the generic type, stored at construction in a field
 * visible to subclasses.
 */
using System;

namespace MethodicCreationLib.BaseViewModels
{
    public class RecordSavedEventArgs<RecordType> : EventArgs
    {
        #region Fields
        protected RecordType savedRecord;
        #endregion

        #region Constructors
        public RecordSavedEventArgs(RecordType savedRecord)
        {
            this.savedRecord = savedRecord;
        }
        #endregion
    }
}
