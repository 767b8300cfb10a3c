/*
 * Describes one matrix record as two child collections, clause values and result values, on
 * DescriptionBase. Each collection is created empty with the record and can be swapped whole
 * through its setter, which raises a single notification naming the property. ResetToNonChanged
 * clears the result values, then the clause values, then the record itself. Id is stored without
 * notification.
 */
using Utilities.SpecialCollections;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Matrix row holding clause values and result values, both change-tracked.
    /// </summary>
    public class ResultInterpretationMatrixRecordDescription: DescriptionBase
    {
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

        /// <summary>
        /// Because the field starts non-null, adding values needs no setup. Assigning null through
        /// the setter, though, leaves the reset step calling on a null field.
        /// </summary>
        private ObservableChangesControlCollection<ResultInterpretationMatrixClauseValueDescription> recordClauseValues = 
            new ObservableChangesControlCollection<ResultInterpretationMatrixClauseValueDescription>();
        public ObservableChangesControlCollection<ResultInterpretationMatrixClauseValueDescription> RecordClauseValues
        {
            get
            {
                return recordClauseValues;
            }
            set
            {
                recordClauseValues = value;
                NotifyPropertyChanged("RecordClauseValues");
            }
        }

        private ObservableChangesControlCollection<ResultInterpretationMatrixResultValueDescription> recordResultValues =
            new ObservableChangesControlCollection<ResultInterpretationMatrixResultValueDescription>();
        public ObservableChangesControlCollection<ResultInterpretationMatrixResultValueDescription> RecordResultValues
        {
            get
            {
                return recordResultValues;
            }
            set
            {
                // The new collection replaces the old one by reference, and items in the old
                // collection are not moved over.
                recordResultValues = value;
                NotifyPropertyChanged("RecordResultValues");
            }
        }

        #region Reset To Nonchanged

        /// <summary>
        /// Both value collections are reset before the base so the record ends up marked unchanged.
        /// </summary>
        public override void ResetToNonChanged()
        {
            recordResultValues.ResetToNonChanges();
            recordClauseValues.ResetToNonChanges();

            base.ResetToNonChanged();
        }

        #endregion
    }
}
