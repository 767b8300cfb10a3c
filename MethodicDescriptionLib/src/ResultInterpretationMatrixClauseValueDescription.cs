/*
 * Links a matrix clause column and an optional enumerable value to a clause value string.
 * XmlSerializer skips each object property, which is paired with an id. Setting the object copies
 * its Id into the id field and notifies both. Setting the id alone leaves the object untouched, so
 * the two may then disagree.
 */
namespace MethodicDescriptionLib {
    using System.Xml.Serialization;
    public class ResultInterpretationMatrixClauseValueDescription : DescriptionBase {
        public long Id { get; set; }
        long? idMatrixClauseColumn;
        ResultInterpretationMatrixClauseColumnDescription matrixClauseColumn;
        public long? IdMatrixClauseColumn {
            get {
                return idMatrixClauseColumn;
            }
            set {
                idMatrixClauseColumn = value;
                NotifyPropertyChanged("IdMatrixClauseColumn");
            }
        }
        [XmlIgnore]
        public ResultInterpretationMatrixClauseColumnDescription MatrixClauseColumn {
            get {
                return matrixClauseColumn;
            }
            // Assigning the same reference again does nothing. The Id is copied at assignment, so
            // a later change to the column's Id is not seen here.
            set {
                if (matrixClauseColumn != value) {
                    matrixClauseColumn = value;
                    if (matrixClauseColumn != null) {
                        idMatrixClauseColumn = matrixClauseColumn.Id;
                    } else {
                        idMatrixClauseColumn = null;
                    }
                    NotifyPropertyChanged("IdMatrixClauseColumn");
                    NotifyPropertyChanged("MatrixClauseColumn");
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
                    NotifyPropertyChanged("IdAvailableValue");
                    NotifyPropertyChanged("AvailableValue");
                    // ClauseValue is notified as well because its getter reads availableValue.
                    NotifyPropertyChanged("ClauseValue");
                }
            }
        }
        string clauseValue;
        public string ClauseValue {
            get {
                // The linked value's Value1 wins over the stored string, which is returned only
                // while AvailableValue is null. As a result, serializing a linked object writes
                // Value1 here.
                if (availableValue != null) return availableValue.Value1; else return clauseValue;
            }
            set {
                clauseValue = value;
                NotifyPropertyChanged("ClauseValue");
            }
        }
    }
}
