/*
 * Describes a result-interpretation matrix: a name, a reagent flag and five change-tracked
 * collections (records, clause columns, result columns, source data and biomaterial tests). Each
 * collection is created empty with the object and can be replaced through its setter, which sends
 * a notification. ResetToNonChanged clears the change state of every collection together with the
 * base object's.
 */
using Utilities.SpecialCollections;

namespace MethodicDescriptionLib
{
    public class ResultInterpretationMatrixDescription: DescriptionBase
    {
        /// <summary>
        /// The Id setter raises no notification, unlike every other setter here.
        /// </summary>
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

        private string name;
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Initialized empty, so a new matrix has all five collections ready to add to and reset.
        /// </summary>
        private ObservableChangesControlCollection<ResultInterpretationMatrixRecordDescription> records =
            new ObservableChangesControlCollection<ResultInterpretationMatrixRecordDescription>();
        public ObservableChangesControlCollection<ResultInterpretationMatrixRecordDescription> Records
        {
            get 
            { 
                return records; 
            }
            // The replacement is stored in the field, so later resets act on the new instance.
            set
            {
                records = value;
                NotifyPropertyChanged("Records");
            }
        }

        private ObservableChangesControlCollection<ResultInterpretationMatrixClauseColumnDescription> clauseColumns =
            new ObservableChangesControlCollection<ResultInterpretationMatrixClauseColumnDescription>();
        public ObservableChangesControlCollection<ResultInterpretationMatrixClauseColumnDescription> ClauseColumns
        {
            get
            {
                return clauseColumns;
            }
            set
            {
                clauseColumns = value;
                NotifyPropertyChanged("ClauseColumns");
            }
        }

        private ObservableChangesControlCollection<ResultInterpretationMatrixResultColumnDescription> resultColumns =
            new ObservableChangesControlCollection<ResultInterpretationMatrixResultColumnDescription>();
        public ObservableChangesControlCollection<ResultInterpretationMatrixResultColumnDescription> ResultColumns
        {
            get
            {
                return resultColumns;
            }
            set
            {
                resultColumns = value;
                NotifyPropertyChanged("ResultColumns");
            }
        }

        /// <summary>
        /// Holds ResultIntepretationMatrixSourceDescription items, the type a clause column links
        /// to through MatrixSource.
        /// </summary>
        private ObservableChangesControlCollection<ResultIntepretationMatrixSourceDescription> sourceData =
            new ObservableChangesControlCollection<ResultIntepretationMatrixSourceDescription>();
        public ObservableChangesControlCollection<ResultIntepretationMatrixSourceDescription> SourceData
        {
            get
            {
                return sourceData;
            }
            set
            {
                sourceData = value;
                NotifyPropertyChanged("SourceData");
            }
        }

        private ObservableChangesControlCollection<MatrixBiomaterialTestDescription> biomaterialTests =
            new ObservableChangesControlCollection<MatrixBiomaterialTestDescription>();
        public ObservableChangesControlCollection<MatrixBiomaterialTestDescription> BiomaterialTests
        {
            get
            {
                return biomaterialTests;
            }
            set
            {
                biomaterialTests = value;
                NotifyPropertyChanged("BiomaterialTests");
            }
        }

        /// <summary>
        /// Plain flag with a notification; nothing in this class reads it.
        /// </summary>
        private bool isForReagents;
        public bool IsForReagents
        {
            get
            {
                return isForReagents;
            }
            set
            {
                isForReagents = value;
                NotifyPropertyChanged("IsForReagents");
            }
        }

        #region Reset To Nonchanged

        /// <summary>
        /// Resets records, source data, result columns, clause columns and biomaterial tests, then
        /// the base state. A collection added to this class needs its own reset call here, or its
        /// change marks survive a reset.
        /// </summary>
        public override void ResetToNonChanged()
        {
            records.ResetToNonChanges();
            sourceData.ResetToNonChanges();
            resultColumns.ResetToNonChanges();
            clauseColumns.ResetToNonChanges();
            biomaterialTests.ResetToNonChanges();

            base.ResetToNonChanged();
        }

        #endregion
    }
}
