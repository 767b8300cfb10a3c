namespace MethodicCreationLib.BaseViewModels
{
    public abstract partial class vmRecordList<RecordType, ViewType, EditViewModelType, EditViewType>
    {
        #region Methods

        /// <summary>
        /// Deletes the record from the database.
        /// </summary>
        protected virtual void RemoveRecord(RecordType recordToRemove)
        {
            recordToRemove.Delete();
        }

        #endregion //Methods
    }
}
