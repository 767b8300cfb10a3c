/*
 * Links a matrix result column and an optional enumerable value to two test value strings, two
 * error comments and an error flag. As with the clause value, XmlSerializer skips each object
 * property. Setting an object copies its Id into the paired id and notifies both, while assigning
 * an id alone leaves the object as it was.
 */
namespace MethodicDescriptionLib {
    using System.Xml.Serialization;

    public class ResultInterpretationMatrixResultValueDescription : DescriptionBase {
        public long Id { get; set; }
        long? idMatrixResultColumn;
        ResultInterpretationMatrixResultColumnDescription matrixResultColumn;
        public long? IdMatrixResultColumn {
            get {
                return idMatrixResultColumn;
            }
            set {
                idMatrixResultColumn = value;
                NotifyPropertyChanged("IdMatrixResultColumn");
            }
        }
        [XmlIgnore]
        public ResultInterpretationMatrixResultColumnDescription MatrixResultColumn {
            get {
                return matrixResultColumn;
            }
            // Reassigning the same reference does nothing, and a null column clears the id.
            set {
                if (matrixResultColumn != value) {
                    matrixResultColumn = value;
                    if (matrixResultColumn != null) {
                        idMatrixResultColumn = matrixResultColumn.Id;
                    } else {
                        idMatrixResultColumn = null;
                    }
                    NotifyPropertyChanged("IdMatrixResultColumn");
                    NotifyPropertyChanged("MatrixResultColumn");
                }
            }
        }
        long? idAvailableValue;
        EnumerableValueDescription availableValue;
        public long? IdAvailableValue {
            get {
                return idAvailableValue;
            }
            set {
                idAvailableValue = value;
                NotifyPropertyChanged("IdAvailableValue");
            }
        }
        [XmlIgnore]
        public EnumerableValueDescription AvailableValue {
            get {
                return availableValue;
            }
            set {
                if (availableValue != value) {
                    availableValue = value;
                    if (availableValue != null) {
                        idAvailableValue = availableValue.Id;
                    } else {
                        idAvailableValue = null;
                    }
                    // TestValue1 and TestValue2 are notified as well because both getters read
                    // availableValue.
                    NotifyPropertyChanged("IdAvailableValue");
                    NotifyPropertyChanged("AvailableValue");
                    NotifyPropertyChanged("TestValue1");
                    NotifyPropertyChanged("TestValue2");
                }
            }
        }
        string testValue1;
        public string TestValue1 {
            get {
                // While AvailableValue is set, its Value1 is returned and the stored string is
                // ignored, so an assignment here shows only once AvailableValue becomes null.
                // TestValue2 works the same way with Value2.
                if (availableValue != null) return availableValue.Value1; else return testValue1;
            }
            set {
                testValue1 = value;
                NotifyPropertyChanged("TestValue1");
            }
        }
        string testValue2;
        public string TestValue2 {
            get {
                if (availableValue != null) return availableValue.Value2; else return testValue2;
            }
            set {
                testValue2 = value;
                NotifyPropertyChanged("TestValue2");
            }
        }
        /// <summary>
        /// The error comments and IsError are plain stored values that notify on every assignment,
        /// and nothing here derives them from the linked value.
        /// </summary>
        string errorComment1;
        public string ErrorComment1 {
            get {
                return errorComment1;
            }
            set {
                errorComment1 = value;
                NotifyPropertyChanged("ErrorComment1");
            }
        }
        string errorComment2;
        public string ErrorComment2 {
            get {
                return errorComment2;
            }
            set {
                errorComment2 = value;
                NotifyPropertyChanged("ErrorComment2");
            }
        }
        bool isError;
        public bool IsError {
            get {
                return isError;
            }
            set {
                isError = value;
                NotifyPropertyChanged("IsError");
            }
        }
    }
}
