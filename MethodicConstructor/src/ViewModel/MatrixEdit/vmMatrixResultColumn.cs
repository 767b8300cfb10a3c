/*
 * View model for one result column of an interpretation matrix. Selecting an auto-fill function
 * does several things. It records the function's Id on the column description and fills two lookup
 * maps between value codes and enumerable-value ids. It also extracts the function's files to a
 * per-Id temporary folder and loads the IMatrixAutoFill implementation from the named assembly and
 * class. UpdateCommand then asks the parent matrix editor to refill the column, but only while the
 * parent's structure is current and the matrix has records.
 */
using System.Collections.Generic;
using System.Linq;
using MethodicDescriptionLib;
using DataAccess.Entities;
using Utilities.MVVM;
using Utilities.DataVirtualization;
using MethodicConstructor.View.MatrixEdit.ErrorMessageEditBox;
using CalculationLib;
using CalculationLib.MatrixAutoFill;
using DataAccess.Providers;
using System.IO;
using System.Reflection;
using System.Windows;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    public class vmMatrixResultColumn : vmMatrixColumn
    {
        /// <summary>
        /// The parent provides the state checked by OnUpdateCanExecute and performs the actual
        /// column update.
        /// </summary>
        private vmReagentMatrixEdit parent;

        #region Methods
        /// <summary>
        /// Fields are assigned before SelectedAutoFillFunction, because its setter writes to
        /// columnDescription. If no function matches the stored Id, FirstOrDefault returns null.
        /// The setter then sees no change, so IdMatrixAutoFill keeps its old value.
        /// </summary>
        public vmMatrixResultColumn(
            vmReagentMatrixEdit parent,
            ResultInterpretationMatrixResultColumnDescription columnDescription,
            VirtualizingCollection<MatrixAutoFillFunction> autoFillFunctions)
        {
            this.autoFillFunctions = autoFillFunctions;
            this.parent = parent;
            this.columnDescription = columnDescription;

            if (columnDescription.IdMatrixAutoFill.HasValue && autoFillFunctions != null)
                SelectedAutoFillFunction = autoFillFunctions.FirstOrDefault(o => o.Id == columnDescription.IdMatrixAutoFill.Value);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Combines the test name with the reagent name, or with a fixed sample phrase when there
        /// is no reagent. It returns empty when the description or its test is missing.
        /// </summary>
        public override string Name
        {
            get
            {
                if (ColumnDescription != null && ColumnDescription.Test != null)
                {
                    if (ColumnDescription.Reagent != null)
                    {
                        return string.Format("{0} для {1}", 
                            ColumnDescription.Test.Name1, 
                            ColumnDescription.Reagent.Name1);
                    }
                    else
                        return string.Format("{0} для образца",
                            ColumnDescription.Test.Name1);
                }
                else
                    return "";
            }
        }
        
        private ResultInterpretationMatrixResultColumnDescription columnDescription;
        public ResultInterpretationMatrixResultColumnDescription ColumnDescription
        {
            get
            {
                return columnDescription;
            }
        }

        private VirtualizingCollection<MatrixAutoFillFunction> autoFillFunctions;
        public VirtualizingCollection<MatrixAutoFillFunction> AutoFillFunctions
        {
            get { return autoFillFunctions; }
        }

        /// <summary>
        /// Maps ValueCode to IdEnumerableValue for the selected function.
        /// MatrixAutoFillValuesInvertDict holds the same pairs in reverse. Both maps are rebuilt
        /// whenever the selection changes.
        /// </summary>
        private Dictionary<string, long> matrixAutoFillValuesDict = new Dictionary<string, long>();
        public Dictionary<string, long> MatrixAutoFillValuesDict
        {
            get { return matrixAutoFillValuesDict; }
        } 

        private MatrixAutoFillFunction selectedAutoFillFunction;
        public MatrixAutoFillFunction SelectedAutoFillFunction 
        {
            get
            {
                return selectedAutoFillFunction;
            }
            set
            {
                // Assigning the current value again does nothing: no reload and no notification.
                if (selectedAutoFillFunction != value)
                {
                    selectedAutoFillFunction = value;
                    // Clears the old instance and maps first, so a failed load leaves nothing from
                    // the previous function.
                    matrixAutoFill = null;
                    matrixAutoFillValuesDict.Clear();
                    matrixAutoFillValuesInvertDict.Clear();
                    if (selectedAutoFillFunction != null)
                    {
                        columnDescription.IdMatrixAutoFill = selectedAutoFillFunction.Id;

                        foreach (MatrixAutoFillEnumValue val in selectedAutoFillFunction.MatricesAutoFillEnumValue)
                        {
                            // Dictionary.Add throws on a duplicate ValueCode or IdEnumerableValue.
                            // The setter then stops partway, with the selection changed, the maps
                            // partly filled, no instance loaded and no notification raised.
                            matrixAutoFillValuesDict.Add(val.ValueCode, val.IdEnumerableValue);
                            matrixAutoFillValuesInvertDict.Add(val.IdEnumerableValue,val.ValueCode);
                        }

                        if (selectedAutoFillFunction != null)
                        {
                            // Builds the folder as TempMatrixAutoFillFolder\Id, for example an Id
                            // of 7 gives "...\7". Files are fetched only when the folder does not
                            // exist yet, so an existing folder is reused as it is.
                            string functionPath = string.Format("{0}\\{1}", App.TempMatrixAutoFillFolder, selectedAutoFillFunction.Id);
                            if (!Directory.Exists(functionPath))
                            {
                                Directory.CreateDirectory(functionPath);
                                ResourceProvider.GetFiles(functionPath, selectedAutoFillFunction);
                            }

                            string path = string.Format("{0}\\{1}", functionPath, selectedAutoFillFunction.ExePath);
                            // When the file named by ExePath is absent, matrixAutoFill stays null
                            // and UpdateCommand remains disabled.
                            if (File.Exists(path))
                            {
                                Assembly ass = Assembly.LoadFrom(path);
                                if (ass != null)
                                {
                                    // CreateInstance gives null for an unknown class path, and
                                    // "as" gives null for a type that does not implement
                                    // IMatrixAutoFill. Either way, no auto-fill is available.
                                    matrixAutoFill = ass.CreateInstance(selectedAutoFillFunction.ClassPath) as IMatrixAutoFill;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Clearing the selection also clears the stored Id on the description.
                        columnDescription.IdMatrixAutoFill = null;
                    }

                    OnPropertyChanged<vmMatrixResultColumn>(o => o.SelectedAutoFillFunction);
                }
            }
        }

        /// <summary>
        /// Returns the reagent's name, a fixed sample label when there is no reagent, and empty
        /// when there is no description.
        /// </summary>
        public string ReagentName
        {
            get
            {
                if (columnDescription != null)
                {
                    if (columnDescription.Reagent != null)
                    {
                        return columnDescription.Reagent.Name1;
                    }
                    else
                    {
                        return "Образец";
                    }
                }
                else
                    return "";
            }
        }

        private IMatrixAutoFill matrixAutoFill;
        public IMatrixAutoFill MatrixAutoFill
        {
            get
            {
                return matrixAutoFill;
            }
        }

        private Dictionary<long, string> matrixAutoFillValuesInvertDict = new Dictionary<long, string>();
        public Dictionary<long, string> MatrixAutoFillValuesInvertDict
        {
            get { return matrixAutoFillValuesInvertDict; }
        }
        #endregion

        #region Commands
        /// <summary>
        /// A new command object is created on each read of the property.
        /// </summary>
        public ObjectRelayCommand UpdateCommand
        {
            get
            {
                return new ObjectRelayCommand(OnUpdateExecute, OnUpdateCanExecute);
            }
        }

        protected void OnUpdateExecute(object obj)
        {
            parent.UpdateResultColumnContent(this);
        }

        /// <summary>
        /// All four must hold: a function is chosen, its implementation loaded, the parent's
        /// structure is up to date, and the matrix has at least one record.
        /// </summary>
        protected bool OnUpdateCanExecute(object obj)
        {
            return selectedAutoFillFunction!=null
                && matrixAutoFill != null
                && !parent.IsNeedUpdateStructure
                && parent.MatrixRecords.Count>0;
        }
        #endregion
    }
}
