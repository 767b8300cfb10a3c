/*
 * Wraps one result-interpretation matrix record for data binding. The record itself is read-only,
 * and two settable arrays hold its clause (source) values and result values. Both array setters
 * raise a change notification so the view refreshes.
 */
using MethodicDescriptionLib;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    public class vmMatrixRecord : Utilities.MVVM.ViewModelBase
    {
        private ResultInterpretationMatrixRecordDescription matrixRecord;
        private ResultInterpretationMatrixClauseValueDescription[] recordSrcValues;
        private ResultInterpretationMatrixResultValueDescription[] recordResValues;
        /// <summary>
        /// Only the record is stored here; RecordSrcValues and RecordResValues stay null until a
        /// caller assigns them.
        /// </summary>
        public vmMatrixRecord(ResultInterpretationMatrixRecordDescription matrixRecord)
        {
            this.matrixRecord = matrixRecord;
        }

        public ResultInterpretationMatrixClauseValueDescription[] RecordSrcValues
        {
            get { return recordSrcValues; }
            set
            {
                recordSrcValues = value;
                // The notification fires on every assignment, even when the same array is assigned
                // again, while changes to elements inside the array raise nothing.
                OnPropertyChanged<vmMatrixRecord>(o => o.RecordSrcValues);
            }
        }
        public ResultInterpretationMatrixResultValueDescription[] RecordResValues
        {
            get { return recordResValues; }
            set
            {
                recordResValues = value;
                OnPropertyChanged<vmMatrixRecord>(o => o.RecordResValues);
            }
        }
        public ResultInterpretationMatrixRecordDescription MatrixRecord { get { return matrixRecord; } }
    }
}
