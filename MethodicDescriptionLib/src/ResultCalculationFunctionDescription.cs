/*
 * Describes a result calculation function by its calculated tests, its calculated results and a
 * file name, on DescriptionBase. Both collections start empty, and their setters swap the whole
 * instance and notify once. ResetToNonChanged clears change state in the tests collection, then in
 * the results collection, then in the base.
 */
using Utilities.SpecialCollections;

namespace MethodicDescriptionLib
{
    /// <summary>
    /// Result calculation function with the tests it calculates, the results it yields, and a file
    /// name.
    /// </summary>
    public class ResultCalculationFunctionDescription : DescriptionBase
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
        /// Created with the object, so the reset below can call through both collection fields
        /// unless a setter has put null in them.
        /// </summary>
        private ObservableChangesControlCollection<TestDescription> calculatedTests = 
            new ObservableChangesControlCollection<TestDescription>();

        public ObservableChangesControlCollection<TestDescription> CalculatedTests
        {
            get
            {
                return calculatedTests;
            }
            set
            {
                calculatedTests = value;
                NotifyPropertyChanged("CalculatedTests");
            }
        }

        private ObservableChangesControlCollection<ResultCalculationFunctionResultDescription> calculatedResults =
            new ObservableChangesControlCollection<ResultCalculationFunctionResultDescription>();
        public ObservableChangesControlCollection<ResultCalculationFunctionResultDescription> CalculatedResults
        {
            get
            {
                return calculatedResults;
            }
            set
            {
                // A replacement collection is used as given, with whatever change state it already
                // carries.
                calculatedResults = value;
                NotifyPropertyChanged("CalculatedResults");
            }
        }

        private string fileName;
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
                // FileName is only stored and announced; nothing here reads the file or checks the
                // name.
                NotifyPropertyChanged("FileName");
            }
        }

        #region Reset To Nonchanged

        /// <summary>
        /// Both child collections are reset before the base so the function ends up marked
        /// unchanged.
        /// </summary>
        public override void ResetToNonChanged()
        {
            calculatedTests.ResetToNonChanges();
            calculatedResults.ResetToNonChanges();

            base.ResetToNonChanged();
        }

        #endregion
    }
}
