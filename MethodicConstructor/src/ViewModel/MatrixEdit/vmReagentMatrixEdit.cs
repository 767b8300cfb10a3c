/*
 * Edits a result interpretation matrix and keeps its description and the view-model collections
 * for sources, clause columns, result columns and records in step. The constructor builds the view
 * models from the stored matrix. Edits to sources or to the matrix's biomaterial tests set
 * IsNeedUpdateStructure. The structure command then rebuilds all columns and clears the records.
 * The content command works only once the structure is current. It generates one record for each
 * combination of clause values and fills result values through each result column's auto-fill
 * function, and UpdateResultColumnContent recomputes a single column later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using DataAccess.Entities;
using Utilities.MVVM;
using MethodicConstructor.View;
using MethodicConstructor.ViewModel;
using MethodicConstructor.View.MatrixEdit;
using CommonLib;
using Utilities.DataVirtualization;
using DataAccess.Providers;
using MethodicDescriptionLib;
using Wintellect.PowerCollections;
using CalculationLib;
using CalculationLib.MatrixAutoFill;
using DataAccess.Enums;
using DeviceDriverLib;
using System.Windows.Media;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    public class vmReagentMatrixEdit : MultiViewWorkspace<viewMatrixEdit>
    {
        /// <summary>
        /// Supplies the reaction mixes, channel settings and reagents that clause and result
        /// columns are expanded from, and is passed to each source and clause column view model.
        /// </summary>
        protected MethodicDescription methodic;
        /// <summary>
        /// Parallel to matrix.SourceData: every add or remove here is mirrored on the matrix, and
        /// each entry's model and view model carry the handlers that mark the structure stale.
        /// </summary>
        protected ObservableCollection<vmMatrixSource> sourceData;
        protected ObservableCollection<vmMatrixClauseColumn> matrixClauseColumns;
        protected ObservableCollection<vmMatrixResultColumn> matrixResultColumns;
        /// <summary>
        /// Each record's RecordSrcValues and RecordResValues arrays are indexed by the Index of the
        /// clause and result columns, so they must be rebuilt whenever the columns change.
        /// </summary>
        protected ObservableCollection<vmMatrixRecord> matrixRecords;

        /// <summary>
        /// Functions with IsForEnumTest equal to 1 serve enum-typed result tests, and those equal
        /// to 0 serve all other tests. A function with any other value appears in neither list.
        /// </summary>
        protected VirtualizingCollection<MatrixAutoFillFunction> autoFillFunctionsForEnumTest;
        protected VirtualizingCollection<MatrixAutoFillFunction> autoFillFunctionsForStringTest;
        
        public vmReagentMatrixEdit(ResultInterpretationMatrixDescription matrix, MethodicDescription methodic,
            ObservableCollection<MatrixBiomaterialTestDescription> biomaterialTestsForChoose)
        {
            sourceData = new ObservableCollection<vmMatrixSource>();
            matrixClauseColumns = new ObservableCollection<vmMatrixClauseColumn>();
            matrixResultColumns = new ObservableCollection<vmMatrixResultColumn>();
            matrixRecords = new ObservableCollection<vmMatrixRecord>();

            autoFillFunctionsForEnumTest = new VirtualizingCollection<MatrixAutoFillFunction>
                (new ItemPreFilteredProvider<MatrixAutoFillFunction>(o => o.IsForEnumTest == 1));
            autoFillFunctionsForStringTest = new VirtualizingCollection<MatrixAutoFillFunction>
                (new ItemPreFilteredProvider<MatrixAutoFillFunction>(o => o.IsForEnumTest == 0));

            // Starts clean, because the loaded columns are taken as matching the loaded sources.
            // The setter also raises the notification that command availability depends on.
            IsNeedUpdateStructure = false;

            try
            {
                // A null matrix makes the accesses below throw, and the catch at the end lets the
                // constructor return normally with empty collections.
                this.matrix = matrix;
                this.methodic = methodic;

                this.biomaterialTestsForChoose = biomaterialTestsForChoose;

                UpdateMatrix();

                // Subscribed after UpdateMatrix, so that loading raises no stale-structure flag.
                // Any later change to the biomaterial tests requires a structure rebuild, because
                // result columns are made per distinct test.
                matrix.BiomaterialTests.CollectionChanged += new NotifyCollectionChangedEventHandler(CalculatedTests_CollectionChanged);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        protected ResultInterpretationMatrixDescription matrix;
        public ResultInterpretationMatrixDescription Matrix
        {
            get { return matrix; }
        }

        public string DisplayName
        {
            get { return matrix != null ? matrix.Name : ""; }
        }

        public ObservableCollection<vmMatrixClauseColumn> MatrixClauseColumns
        {
            get { return matrixClauseColumns; }
        }

        public ObservableCollection<vmMatrixResultColumn> MatrixResultColumns
        {
            get { return matrixResultColumns; }
        }

        public ObservableCollection<vmMatrixRecord> MatrixRecords
        {
            get { return matrixRecords; }
            // Replacing the collection raises no change notification, so bound views keep showing
            // the old instance.
            set { matrixRecords = value; }
        }

        public ObservableCollection<vmMatrixSource> SourceData
        {
            get { return sourceData; }
        }

        protected bool isNeedUpdateStructure;
        public bool IsNeedUpdateStructure
        {
            get { return isNeedUpdateStructure; }
            // OnUpdateContentCanExecute and OnUpdateStructureCanExecute read this flag, so the two
            // commands are enabled alternately: structure while it is true, content while it is
            // false.
            protected set { isNeedUpdateStructure = value; OnPropertyChanged<vmReagentMatrixEdit>(o => o.IsNeedUpdateStructure); }
        }

        private ObservableCollection<MatrixBiomaterialTestDescription> biomaterialTestsForChoose;
        public ObservableCollection<MatrixBiomaterialTestDescription> BiomaterialTestsForChoose
        {
            get { return biomaterialTestsForChoose; }
        }

        public ObjectRelayCommand AddSourceCommand
        {
            // A new command object is created on every read of the property.
            get { return new ObjectRelayCommand(OnAddSourceExecute, OnAddSourceCanExecute); }
        }
        protected void OnAddSourceExecute(object obj)
        {
            // A new source always starts as a Device source, with no value selected. Until a value
            // is chosen, OnUpdateStructureCanExecute keeps the structure command disabled.
            ResultIntepretationMatrixSourceDescription src = new ResultIntepretationMatrixSourceDescription();
            vmMatrixSource vmSrc = new vmMatrixSource(methodic, src);
            vmSrc.SourceType = E_MatrixSourceType.Device;

            sourceData.Add(vmSrc);
            matrix.SourceData.Add(src);

            // Subscribing here lets later edits to the new source mark the structure stale,
            // matching the sources loaded in UpdateMatrix.
            src.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MatrixSource_PropertyChanged);
            vmSrc.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(vmMatrixSource_PropertyChanged);

            // Existing columns do not yet include the new source, so content generation stays
            // disabled until the structure is rebuilt.
            IsNeedUpdateStructure = true;
        }
        protected bool OnAddSourceCanExecute(object obj)
        {
            return matrix != null;
        }

        public RelayCommand<vmMatrixSource> DelSourceCommand
        {
            get { return new RelayCommand<vmMatrixSource>(OnDelSourceExecute, OnDelSourceCanExecute); }
        }
        /// <summary>
        /// Removing a source flags the structure as stale, so columns built from it must be rebuilt
        /// before content is generated.
        /// </summary>
        protected void OnDelSourceExecute(vmMatrixSource source)
        {
            try
            {
                sourceData.Remove(source);
                matrix.SourceData.Remove(source.MatrixSource);

                // Unsubscribing with a fresh delegate works because delegates compare equal when
                // they share target and method. Without it, the removed source would still raise
                // the flag.
                source.MatrixSource.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(MatrixSource_PropertyChanged);
                source.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(vmMatrixSource_PropertyChanged);

                IsNeedUpdateStructure = true;
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
        protected bool OnDelSourceCanExecute(vmMatrixSource source)
        {
            return matrix != null && source != null;
        }

        public ObjectRelayCommand UpdateContentCommand
        {
            get { return new ObjectRelayCommand(OnUpdateContentExecute, OnUpdateContentCanExecute); }
        }
        /// <summary>
        /// Builds the whole record set as a mixed-radix enumeration of clause column values.
        /// MakeRecord decodes each index into one combination, so every combination appears exactly
        /// once.
        /// </summary>
        protected void OnUpdateContentExecute(object obj)
        {
            try
            {
                // The product of the value counts of all clause columns. Example: an enum column
                // with 4 available values, a column using both thresholds (3) and a column using
                // one threshold (2) give 4*3*2 = 24 records.
                long count = 1;

                foreach (vmMatrixClauseColumn column in matrixClauseColumns)
                {
                    if (column.IsEnum)
                    {
                        // Each available value of the source test is one possible clause value for
                        // an enum column.
                        count *= column.ColumnDescription.MatrixSource.Test.AvailableValues.Count;
                    }
                    else
                    {
                        // A threshold column without any threshold has no values to enumerate. The
                        // method shows a message and returns before the records are cleared, so
                        // the existing content is kept.
                        if (!column.PositiveThreasholdValue.IsUse && !column.NegativeThreasholdValue.IsUse)
                        {
                            MessageBox.Show("Для значения \"" + column.Name + "\" должен быть выбран хотя бы один порог.");
                            return;
                        }

                        // Both thresholds give the values "+", "-" and "?", while a single
                        // threshold gives only "+" and "-". This must agree with the radix
                        // MakeRecord uses for the same column.
                        if (column.PositiveThreasholdValue.IsUse
                         && column.NegativeThreasholdValue.IsUse)
                            count *= 3;
                        else
                            count *= 2;
                    }
                }

                // Model and view records are cleared together. MakeRecord adds each new record to
                // matrix.Records itself, so the loop below refills both.
                matrix.Records.Clear();
                matrixRecords.Clear();

                for (long i = 0; i < count; i++)
                    MatrixRecords.Add(MakeRecord(i));
                
                // Raised under the name "Matrix" so that views bound to the matrix refresh after
                // the records change.
                OnPropertyChanged("Matrix");
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }
        protected bool OnUpdateContentCanExecute(object obj)
        {
            // Content is generated only from a current structure with at least one clause column
            // and one result column. Otherwise the records would not match the columns.
            if (isNeedUpdateStructure 
             || matrix == null
             || matrixClauseColumns.Count == 0
             || matrixResultColumns.Count == 0)
                return false;

            return true;
        }

        public ObjectRelayCommand UpdateStructureCommand
        {
            get { return new ObjectRelayCommand(OnUpdateStructureExecute, OnUpdateStructureCanExecute); }
        }
        /// <summary>
        /// Rebuilds all columns from the current sources and methodic reagents. All records, in the
        /// matrix and in the view models, are dropped, because their value arrays are indexed by
        /// the old columns. Sources are kept.
        /// </summary>
        protected virtual void OnUpdateStructureExecute(object obj)
        {
            matrix.ClauseColumns.Clear();
            matrix.ResultColumns.Clear();
            matrix.Records.Clear();

            matrixClauseColumns.Clear();
            matrixResultColumns.Clear();
            matrixRecords.Clear();

            // Each source may expand into several clause columns, depending on its per-point and
            // per-channel flags (see AddSrcColumns).
            foreach (ResultIntepretationMatrixSourceDescription srcData in matrix.SourceData)
            {
                AddSrcColumns(srcData);
            }

            // Only control reagents get result columns.
            foreach (ReagentDescription reagent in methodic.Reagents)
            {
                if (reagent.Type == E_ReagentType.Control)
                    AddResultColumns(reagent);
            }

            // Clearing the flag enables the content command, which regenerates the now-empty
            // records.
            IsNeedUpdateStructure = false;
            OnPropertyChanged("Matrix");
        }
        protected bool OnUpdateStructureCanExecute(object obj)
        {
            // A rebuild needs a pending change, at least one biomaterial test for result columns,
            // at least one source, and a selected value on every source, because columns are built
            // from those values.
            if (!isNeedUpdateStructure
             || matrix == null
             || matrix.BiomaterialTests.Count == 0
             || sourceData.Count == 0)
                return false;

            foreach (vmMatrixSource data in sourceData)
            {
                if (data.SelectedValue == null)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the view models from an already stored matrix. The stored records are matched to
        /// columns by column Id, not by list position.
        /// </summary>
        protected void UpdateMatrix()
        {
            try
            {
                foreach (ResultIntepretationMatrixSourceDescription src in matrix.SourceData)
                {
                    vmMatrixSource vmSrc = new vmMatrixSource(methodic, src);

                    // The source type comes from the first reference that is set, in the order
                    // device value, calculation function parameter, methodic test. When none is
                    // set, SourceType and SelectedValue keep the values that vmMatrixSource's
                    // constructor gave them.
                    if (src.DeviceValue != null)
                    {
                        vmSrc.SourceType = E_MatrixSourceType.Device;
                        vmSrc.SelectedValue = src.DeviceValue;
                    }
                    else if (src.ResultFunctionParameter != null)
                    {
                        vmSrc.SourceType = E_MatrixSourceType.CalculationFunction;
                        vmSrc.SelectedValue = src.ResultFunctionParameter;
                    }
                    else if (src.Test != null)
                    {
                        vmSrc.SourceType = E_MatrixSourceType.MethodicResult;
                        vmSrc.SelectedValue = src.Test;
                    }

                    sourceData.Add(vmSrc);
                    
                    src.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MatrixSource_PropertyChanged);
                    vmSrc.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(vmMatrixSource_PropertyChanged);
                }

                matrixClauseColumns.Clear();
                vmMatrixClauseColumn vmClauseColumn;
                // Maps a stored clause column Id to its zero-based position. A duplicate Id makes
                // Dictionary.Add throw, and the outer catch then leaves the collections only
                // partly filled.
                Dictionary<long, int> clauseDict = new Dictionary<long, int>();
                foreach (ResultInterpretationMatrixClauseColumnDescription column in matrix.ClauseColumns)
                {
                    vmClauseColumn = new vmMatrixClauseColumn(methodic, column);
                    vmClauseColumn.Index = matrixClauseColumns.Count;
                    matrixClauseColumns.Add(vmClauseColumn);

                    clauseDict.Add(column.Id, vmClauseColumn.Index);
                }

                matrixResultColumns.Clear();
                vmMatrixResultColumn vmResultColumn;
                Dictionary<long, int> resultDict = new Dictionary<long, int>();
                foreach (ResultInterpretationMatrixResultColumnDescription column in matrix.ResultColumns)
                {
                    // Enum-typed result tests are offered only the enum auto-fill functions, and
                    // all others only the string ones.
                    if (column.Test.TestType == E_ValueType.Enum)
                    {
                        vmResultColumn = new vmMatrixResultColumn(this, column, autoFillFunctionsForEnumTest);
                    }
                    else
                    {
                        vmResultColumn = new vmMatrixResultColumn(this, column, autoFillFunctionsForStringTest);
                    }
                    vmResultColumn.Index = matrixResultColumns.Count;
                    matrixResultColumns.Add(vmResultColumn);

                    resultDict.Add(column.Id, vmResultColumn.Index);
                }

                matrixRecords.Clear();
                vmMatrixRecord vmRecord;
                foreach (ResultInterpretationMatrixRecordDescription rec in matrix.Records)
                {
                    vmRecord = new vmMatrixRecord(rec);

                    // Sized to the column count, so a stored value with no column Id, or with an
                    // Id not in the matrix, is dropped. A column with no stored value keeps a null
                    // slot.
                    vmRecord.RecordSrcValues = new ResultInterpretationMatrixClauseValueDescription[clauseDict.Count];
                    foreach (ResultInterpretationMatrixClauseValueDescription value in rec.RecordClauseValues)
                    {
                        if (value.IdMatrixClauseColumn.HasValue 
                         && clauseDict.ContainsKey(value.IdMatrixClauseColumn.Value))
                        {
                            vmRecord.RecordSrcValues[clauseDict[value.IdMatrixClauseColumn.Value]] = value;
                        }
                    }

                    vmRecord.RecordResValues = new ResultInterpretationMatrixResultValueDescription[resultDict.Count];
                    foreach (ResultInterpretationMatrixResultValueDescription value in rec.RecordResultValues)
                    {
                        if (value.IdMatrixResultColumn.HasValue 
                         && resultDict.ContainsKey(value.IdMatrixResultColumn.Value))
                        {
                            vmRecord.RecordResValues[resultDict[value.IdMatrixResultColumn.Value]] = value;
                        }
                    }

                    matrixRecords.Add(vmRecord);
                }

                OnPropertyChanged("Matrix");
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        /// <summary>
        /// Recomputes one result column's values for every record, using the column's current
        /// auto-fill function. It is a no-op when no function is set. Records without a value for
        /// this column are skipped.
        /// </summary>
        public void UpdateResultColumnContent(vmMatrixResultColumn resultColumn)
        {
            try
            {
                if (resultColumn.MatrixAutoFill != null)
                {
                    foreach (vmMatrixRecord record in matrixRecords)
                    {
                        // Finds the record's value for this column by reference to the column
                        // description, not by index.
                        ResultInterpretationMatrixResultValueDescription resValue = record.RecordResValues
                            .FirstOrDefault(o => o != null && o.MatrixResultColumn == resultColumn.ColumnDescription);
                        if (resValue != null)
                        {
                            List<SourceValue> srcList = new List<SourceValue>();

                            foreach (ResultInterpretationMatrixClauseValueDescription src in record.RecordSrcValues)
                            {
                                SourceValue srcVal = new SourceValue();

                                // Enum clause values are passed as the auto-fill function's own
                                // enum key, found by inverting the column's mapping from available
                                // value id. An unmapped id leaves EnumValue unset.
                                if (src.MatrixClauseColumn.MatrixSource.Test != null
                                 && src.MatrixClauseColumn.MatrixSource.Test.TestType == E_ValueType.Enum)
                                {
                                    srcVal.StringValue = null;
                                    srcVal.Value = null;

                                    if (src.IdAvailableValue.HasValue
                                     && resultColumn.MatrixAutoFillValuesInvertDict.ContainsKey(src.IdAvailableValue.Value))
                                    {
                                        srcVal.EnumValue = resultColumn.MatrixAutoFillValuesInvertDict[src.IdAvailableValue.Value];
                                    }
                                }
                                else
                                {
                                    srcVal.EnumValue = null;
                                    srcVal.StringValue = null;

                                    // Threshold clause values are stored as the strings "+", "-"
                                    // and "?". Any other string leaves Value unset.
                                    if (src.ClauseValue == "+")
                                    {
                                        srcVal.Value = ThreasholdResultValue.POSITIVE;
                                    }
                                    else if (src.ClauseValue == "-")
                                    {
                                        srcVal.Value = ThreasholdResultValue.NEGATIVE;
                                    }
                                    else if (src.ClauseValue == "?")
                                    {
                                        srcVal.Value = ThreasholdResultValue.INCORRECT;
                                    }
                                }

                                // The value name comes from the first reference set on the source,
                                // in the same order UpdateMatrix uses to choose the source type.
                                if (src.MatrixClauseColumn.MatrixSource.DeviceValue != null)
                                {
                                    srcVal.ValueSource = E_ValueSourceType.DEVICE;
                                    srcVal.ValueName = src.MatrixClauseColumn.MatrixSource.DeviceValue.Designation;
                                }   
                                else if (src.MatrixClauseColumn.MatrixSource.Test != null)
                                {
                                    srcVal.ValueSource = E_ValueSourceType.TEST;
                                    srcVal.ValueName = src.MatrixClauseColumn.MatrixSource.Test.Designation;
                                }
                                else if (src.MatrixClauseColumn.MatrixSource.ResultFunctionParameter != null)
                                {
                                    srcVal.ValueSource = E_ValueSourceType.FUNCPARAM;
                                    srcVal.ValueName = src.MatrixClauseColumn.MatrixSource.ResultFunctionParameter.Designation;
                                }

                                if (src.MatrixClauseColumn.ReactionMix != null)
                                {
                                    srcVal.MixName = src.MatrixClauseColumn.ReactionMix.Designation;
                                }

                                // Channel details are filled only for columns tied to a specific
                                // reaction mix channel. Columns created per channel setting carry
                                // only ChannelName, which is not passed on here.
                                if (src.MatrixClauseColumn.Channel != null)
                                {
                                    srcVal.ChannelName = src.MatrixClauseColumn.Channel.Name;
                                    srcVal.IsVKO = src.MatrixClauseColumn.Channel.IsVKO;
                                    srcVal.ChannelBinding = src.MatrixClauseColumn.Channel.ChannelBinding;
                                }

                                srcList.Add(srcVal);
                            }

                            ResultValue res;
                            Exception error;
                            try
                            {                             
                                // If the function throws, res is null, and the record's value is
                                // left exactly as it was.
                                res = resultColumn.MatrixAutoFill.MakeValue(srcList);
                            }
                            catch (Exception e)
                            {
                                error = e;
                                res = null;
                            }

                            if (res != null)
                            {
                                if (resultColumn.ColumnDescription.Test.TestType == E_ValueType.Enum)
                                {
                                    // For enum tests, the function's Value1 is mapped back to an
                                    // available value id and then to the test's available value.
                                    // An unmapped result keeps the previous AvailableValue.
                                    if (resultColumn.MatrixAutoFillValuesDict.ContainsKey(res.Value1))
                                    {
                                        var id = resultColumn.MatrixAutoFillValuesDict[res.Value1];
                                        resValue.AvailableValue = resultColumn.ColumnDescription.Test.AvailableValues.FirstOrDefault(o => o.Id == id);
                                    }
                                }
                                else
                                {
                                    resValue.TestValue1 = res.Value1;
                                    resValue.TestValue2 = res.Value2;
                                }

                                // Error flag and comments are overwritten on each successful call,
                                // so a correct result clears an earlier error.
                                resValue.IsError = (res.ResultType == E_ResultCorrectnessType.INCORRECT);
                                    
                                resValue.ErrorComment1 = res.ErrorComment1;
                                resValue.ErrorComment2 = res.ErrorComment2;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        /// <summary>
        /// Order matters: a clause value's digit indexes this array. Digits 0 and 1 give "+" and
        /// "-", so "?" appears only in columns using both thresholds (radix 3).
        /// </summary>
        protected static string[] values = { "+", "-", "?" };
        /// <summary>
        /// Decodes index as a mixed-radix number, with the first clause column as the least
        /// significant digit. It creates the clause values, then the result values computed from
        /// them, and appends the record to matrix.Records. The caller must keep index below the
        /// product computed in OnUpdateContentExecute.
        /// </summary>
        protected vmMatrixRecord MakeRecord(long index)
        {
            vmMatrixRecord vRecord = new vmMatrixRecord(new ResultInterpretationMatrixRecordDescription());
            matrix.Records.Add(vRecord.MatrixRecord);

            vRecord.RecordSrcValues = new ResultInterpretationMatrixClauseValueDescription[matrixClauseColumns.Count];
            vRecord.RecordResValues = new ResultInterpretationMatrixResultValueDescription[matrixResultColumns.Count];

            ResultInterpretationMatrixClauseValueDescription clauseValue;
            ResultInterpretationMatrixResultValueDescription resValue;

            // acc holds the product of the radices of the columns already processed. The current
            // column's digit is therefore (index / acc) % radix.
            int cIndex = 0;
            int itIndex;
            long acc = 1;
            List<CalculationLib.MatrixAutoFill.SourceValue> srcList = new List<CalculationLib.MatrixAutoFill.SourceValue>();

            foreach (vmMatrixClauseColumn column in matrixClauseColumns)
            {
                clauseValue = new ResultInterpretationMatrixClauseValueDescription();
                clauseValue.MatrixClauseColumn = column.ColumnDescription;

                SourceValueExt src = new SourceValueExt();

                if (column.IsEnum)
                {
                    // Example with radices 4, 3, 2 and index 17: the first column gets 17 % 4 = 1
                    // and acc becomes 4. The second gets (17/4) % 3 = 1, which is "-", and acc
                    // becomes 12. The third gets (17/12) % 2 = 1, which is "-".
                    itIndex = (int)((index / acc) % column.ColumnDescription.MatrixSource.Test.AvailableValues.Count);
                    acc *= column.ColumnDescription.MatrixSource.Test.AvailableValues.Count;

                    clauseValue.AvailableValue = column.ColumnDescription.MatrixSource.Test.AvailableValues[itIndex];
                    src.StringValue = null;
                    src.Value = null;
                    // The available value id is kept so that each result column can later map it
                    // to its own auto-fill enum key.
                    src.IdEnum = clauseValue.AvailableValue.Id;
                }
                else
                {
                    if (column.PositiveThreasholdValue.IsUse
                     && column.NegativeThreasholdValue.IsUse)
                    {
                        itIndex = (int)((index / acc) % 3);
                        acc *= 3;
                        clauseValue.ClauseValue = values[itIndex];
                    }
                    else
                    {
                        itIndex = (int)((index / acc) % 2);
                        acc *= 2;
                        clauseValue.ClauseValue = values[itIndex];
                    }

                    src.EnumValue = null;
                    src.StringValue = null;
                    if (clauseValue.ClauseValue == "+")
                    {
                        src.Value = ThreasholdResultValue.POSITIVE;
                    }
                    else if (clauseValue.ClauseValue == "-")
                    {
                        src.Value = ThreasholdResultValue.NEGATIVE;
                    }
                    else if (clauseValue.ClauseValue == "?")
                    {
                        src.Value = ThreasholdResultValue.INCORRECT;
                    }
                }

                // The value name comes from the first reference set on the source: device value,
                // then test, then function parameter.
                if (column.ColumnDescription.MatrixSource.DeviceValue != null)
                {
                    src.ValueSource = E_ValueSourceType.DEVICE;
                    src.ValueName = column.ColumnDescription.MatrixSource.DeviceValue.Designation;
                }
                else if (column.ColumnDescription.MatrixSource.Test != null)
                {
                    src.ValueSource = E_ValueSourceType.TEST;
                    src.ValueName = column.ColumnDescription.MatrixSource.Test.Designation;
                }
                else if (column.ColumnDescription.MatrixSource.ResultFunctionParameter != null)
                {
                    src.ValueSource = E_ValueSourceType.FUNCPARAM;
                    src.ValueName = column.ColumnDescription.MatrixSource.ResultFunctionParameter.Designation;
                }

                if (column.ColumnDescription.ReactionMix != null)
                {
                    src.MixName = column.ColumnDescription.ReactionMix.Designation;
                }

                if (column.ColumnDescription.Channel != null)
                {
                    src.ChannelName = column.ColumnDescription.Channel.Name;
                    src.IsVKO = column.ColumnDescription.Channel.IsVKO;
                    src.ChannelBinding = column.ColumnDescription.Channel.ChannelBinding;
                }

                srcList.Add(src);

                vRecord.MatrixRecord.RecordClauseValues.Add(clauseValue);
                // The slot equals the column's Index, because columns are numbered by their
                // position in matrixClauseColumns.
                vRecord.RecordSrcValues[cIndex] = clauseValue;
                ++cIndex;
            }

            cIndex = 0;
            foreach (vmMatrixResultColumn column in matrixResultColumns)
            {
                resValue = new ResultInterpretationMatrixResultValueDescription();
                resValue.MatrixResultColumn = column.ColumnDescription;
                // Without an auto-fill function, the result value is created empty. It is still
                // added, so every record has one value per result column.
                if (column.MatrixAutoFill != null)
                {
                    // Enum source values are translated into the ids expected by this column's
                    // auto-fill function. srcList is shared by all result columns, so EnumValue is
                    // overwritten per column, and a value that has no mapping is left unset.
                    foreach (SourceValueExt src in srcList)
                    {
                        if (src.IdEnum.HasValue
                         && column.MatrixAutoFillValuesInvertDict.ContainsKey(src.IdEnum.Value))
                        {
                            src.EnumValue = column.MatrixAutoFillValuesInvertDict[src.IdEnum.Value];
                        }
                        else
                        {
                            src.EnumValue = null;
                        }
                    }

                    ResultValue res;
                    try
                    {
                        // A throwing function yields no result, and the value stays empty rather
                        // than aborting generation of the whole record set.
                        res = column.MatrixAutoFill.MakeValue(srcList);
                    }
                    catch (Exception)
                    {
                        res = null;
                    }

                    if (res != null)
                    {
                        if (column.ColumnDescription.Test.TestType == E_ValueType.Enum)
                        {
                            // The function's Value1 is translated through the column mapping into
                            // an available value id. An unmapped result leaves AvailableValue
                            // unset.
                            if (column.MatrixAutoFillValuesDict.ContainsKey(res.Value1))
                            {
                                var id = column.MatrixAutoFillValuesDict[res.Value1];
                                resValue.AvailableValue = column.ColumnDescription.Test.AvailableValues.FirstOrDefault(o => o.Id == id);
                            }
                        }
                        else
                        {
                            resValue.TestValue1 = res.Value1;
                            resValue.TestValue2 = res.Value2;
                        }

                        // Marked as an error only when the function reports the result as
                        // incorrect. The error comments are copied in all cases.
                        resValue.IsError = (res.ResultType == E_ResultCorrectnessType.INCORRECT);

                        resValue.ErrorComment1 = res.ErrorComment1;
                        resValue.ErrorComment2 = res.ErrorComment2;
                    }
                }
                vRecord.MatrixRecord.RecordResultValues.Add(resValue);
                vRecord.RecordResValues[cIndex] = resValue;
                ++cIndex;
            }

            return vRecord;
        }

        /// <summary>
        /// Expands one source into clause columns. Per-point sources get one column per reaction
        /// mix, or one per channel of each mix if also per-channel. Per-channel sources alone get
        /// one column per methodic channel setting, carrying only its name. Otherwise there is a
        /// single column.
        /// </summary>
        protected void AddSrcColumns(ResultIntepretationMatrixSourceDescription srcData)
        {
            if (srcData.IsForEachPoint)
            {
                foreach (ReactionMixDescription reactionMix in methodic.ReactionMixes)
                {
                    AddSrcColumnsForMix(srcData, reactionMix);
                }
            }
            else if (srcData.IsForEachChannel)
            {
                foreach (ChannelSettingsDescription channel in methodic.ChannelsSettings)
                {
                    // Here no reaction mix or channel description is attached, only the channel
                    // name.
                    AddSrcColumn(srcData, null, null, channel.ChannelName);
                }
            }
            else
            {
                AddSrcColumn(srcData, null, null, null);
            }
        }

        protected void AddSrcColumnsForMix(ResultIntepretationMatrixSourceDescription srcData, ReactionMixDescription reactionMix)
        {
            if (srcData.IsForEachChannel)
            {
                foreach (ChannelDescription channel in reactionMix.Channels)
                {
                    // Example: with both flags set and 2 mixes of 3 channels each, this produces 6
                    // columns for the one source.
                    AddSrcColumn(srcData, reactionMix, channel, null);
                }
            }
            else
            {
                AddSrcColumn(srcData, reactionMix, null, null);
            }
        }

        /// <summary>
        /// Creates the column in the matrix and its view model at once. Both thresholds start as
        /// new descriptions, and their use is decided later on the column view model.
        /// </summary>
        protected void AddSrcColumn(ResultIntepretationMatrixSourceDescription srcData, ReactionMixDescription rm, ChannelDescription channel, string channelName)
        {
            ResultInterpretationMatrixClauseColumnDescription column = new ResultInterpretationMatrixClauseColumnDescription();
            column.MatrixSource = srcData;
            column.NegativeThreasholdValue = new ThreasholdValueDescription();
            column.PositiveThreasholdValue = new ThreasholdValueDescription();
            column.ReactionMix = rm;
            column.Channel = channel;
            column.ChannelName = channelName;

            matrix.ClauseColumns.Add(column);

            vmMatrixClauseColumn vmColumn = new vmMatrixClauseColumn(methodic, column);
            // Index is the position before the add, so it is zero-based and equals the column's
            // place in matrixClauseColumns. Records use it as their array slot.
            vmColumn.Index = matrixClauseColumns.Count;
            matrixClauseColumns.Add(vmColumn);
        }

        /// <summary>
        /// Creates one result column for each distinct test among the biomaterial tests, for this
        /// reagent. Example: 2 control reagents and biomaterial tests referring to 3 distinct tests
        /// give 6 result columns.
        /// </summary>
        protected void AddResultColumns(ReagentDescription reagent)
        {
            // Removes duplicates when several biomaterial tests refer to the same test, keeping
            // the order of first occurrence.
            Set<TestDescription> testSet = new Set<TestDescription>();
            foreach (MatrixBiomaterialTestDescription test in matrix.BiomaterialTests)
            {
                if (!testSet.Contains(test.Test))
                {
                    testSet.Add(test.Test);
                    AddResultColumn(reagent, test.Test);
                }
            }
        }

        protected void AddResultColumn(ReagentDescription reagent, TestDescription test)
        {
            ResultInterpretationMatrixResultColumnDescription column = new ResultInterpretationMatrixResultColumnDescription();
            column.Reagent = reagent;
            column.Test = test;

            // Added to the matrix before the view model is built, because vmMatrixResultColumn
            // receives both this editor and the column description.
            matrix.ResultColumns.Add(column);

            vmMatrixResultColumn resultColumn;
            if (column.Test.TestType == E_ValueType.Enum)
                resultColumn = new vmMatrixResultColumn(this, column, autoFillFunctionsForEnumTest);
            else
                resultColumn = new vmMatrixResultColumn(this, column, autoFillFunctionsForStringTest);

            resultColumn.Index = matrixResultColumns.Count;
            matrixResultColumns.Add(resultColumn);
        }

        /// <summary>
        /// Only a change to the reference a source reads from affects the columns built from it.
        /// Other property changes leave the structure current.
        /// </summary>
        private void MatrixSource_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DeviceValue"
             || e.PropertyName == "ResultFunctionParameter"
             || e.PropertyName == "Test")
            {
                IsNeedUpdateStructure = true;
            }
        }

        private void vmMatrixSource_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change of source type changes which reference the source uses, so the columns must
            // be rebuilt.
            if (e.PropertyName == "SourceType")
            {
                IsNeedUpdateStructure = true;
            }
        }

        protected void CalculatedTests_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsNeedUpdateStructure = true;
        }

        protected bool checkStructure()
        {
            return true;
        }

        /// <summary>
        /// Adds the available value id to SourceValue. This lets MakeRecord share one source list
        /// among all result columns while resetting EnumValue with each column's own mapping.
        /// </summary>
        private class SourceValueExt
            : CalculationLib.MatrixAutoFill.SourceValue
        {
            private long? idEnum;
            public long? IdEnum
            {
                get { return idEnum; }
                set { idEnum = value; }
            }
        }
    }
}
