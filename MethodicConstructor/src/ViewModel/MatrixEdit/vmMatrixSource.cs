/*
 * Lets a user choose what feeds one source of a result-interpretation matrix. Assigning a source
 * type rebuilds the list of candidate values from the parent methodic. Selecting one of those
 * values writes it into the wrapped source description. That description has three slots: device
 * value, calculation result and test, and a recognised selection fills one slot and clears the
 * other two. SourceType has to be assigned before the list offers anything to select, and the view
 * learns of each change through property notifications.
 */
using System;
using System.Collections.ObjectModel;
using MethodicDescriptionLib;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    public class vmMatrixSource : Utilities.MVVM.ViewModelBase
    {
        private ResultIntepretationMatrixSourceDescription matrixSource;
        /// <summary>
        /// Supplies the device info, calculation function and tests that the SourceType setter
        /// reads to build the candidate list.
        /// </summary>
        private MethodicDescription parentMethodic;

        private DataAccess.Enums.E_MatrixSourceType sourceType;
        /// <summary>
        /// Holds the candidates for the current SourceType; it is created once and refilled in
        /// place, so bindings keep the same collection instance.
        /// </summary>
        private ObservableCollection<object> sourceValues = new ObservableCollection<object>();
        private object selectedValue;

        /// <summary>
        /// SourceType starts at the enum's default value and SourceValues stays empty until
        /// SourceType is assigned.
        /// </summary>
        public vmMatrixSource(MethodicDescription parentMethodic, ResultIntepretationMatrixSourceDescription matrixSource)
        {
            this.matrixSource = matrixSource;
            this.parentMethodic = parentMethodic;
        }

        public ResultIntepretationMatrixSourceDescription MatrixSource { get { return matrixSource; } }
        public ObservableCollection<object> SourceValues { get { return sourceValues; } }
        public object SelectedValue
        {
            get { return selectedValue; }
            set
            {
                selectedValue = value;
                // A null or unrecognised value changes none of the three slots, so the source
                // keeps its previous assignment while SelectedValue reports the new value.
                if (selectedValue is DeviceDriverLib.DeviceMeasuredValueDescription)
                {
                    matrixSource.ResultFunctionParameter = null;
                    matrixSource.DeviceValue = (DeviceDriverLib.DeviceMeasuredValueDescription)selectedValue;
                    matrixSource.Test = null;
                }
                else if (selectedValue is ResultCalculationFunctionResultDescription)
                {
                    matrixSource.ResultFunctionParameter = (ResultCalculationFunctionResultDescription)selectedValue;
                    matrixSource.DeviceValue = null;
                    matrixSource.Test = null;
                }
                else if (selectedValue is TestDescription)
                {
                    matrixSource.ResultFunctionParameter = null;
                    matrixSource.DeviceValue = null;
                    matrixSource.Test = (TestDescription)selectedValue;
                }
                OnPropertyChanged<vmMatrixSource>(o => o.SelectedValue);
                // MatrixSource is announced too, because its contents changed even though the
                // reference did not.
                OnPropertyChanged<vmMatrixSource>(o => o.MatrixSource);
            }
        }
        public DataAccess.Enums.E_MatrixSourceType SourceType
        {
            get { return sourceType; }
            set
            {
                sourceType = value;
                // The list is cleared even when the same type is assigned again, and SelectedValue
                // keeps its old value, which may no longer appear in the list.
                sourceValues.Clear();

                switch (sourceType)
                {
                    case DataAccess.Enums.E_MatrixSourceType.Device:
                        // Without a component group or its device info, the Device list stays
                        // empty.
                        if (parentMethodic.MethodicCmptGroup != null && parentMethodic.MethodicCmptGroup.DeviceInfo != null)
                        {
                            foreach (var v in parentMethodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForRun)
                            {
                                DeviceDriverLib.DeviceMeasuredValueDescription measuredValue = v;
                                // Only values that are both single and numeric qualify; any other
                                // dimension or any non-numeric type is skipped.
                                if (measuredValue.ValueDimension == DeviceDriverLib.E_ValueDimension.SingleValue &&
                                    measuredValue.ValueType == DeviceDriverLib.E_ValueType.Numeric)
                                {
                                    sourceValues.Add(measuredValue);
                                }
                            }
                            // Per-point values are appended after the per-run values in the same
                            // list, so an object present in both sequences appears twice.
                            foreach (var v in parentMethodic.MethodicCmptGroup.DeviceInfo.MeasuredValuesForPoint)
                            {
                                DeviceDriverLib.DeviceMeasuredValueDescription measuredValue = v;
                                if (measuredValue.ValueDimension == DeviceDriverLib.E_ValueDimension.SingleValue &&
                                    measuredValue.ValueType == DeviceDriverLib.E_ValueType.Numeric)
                                {
                                    sourceValues.Add(measuredValue);
                                }
                            }
                        }
                        break;
                    case DataAccess.Enums.E_MatrixSourceType.CalculationFunction:
                        if (parentMethodic.ResultCalculationFunction != null)
                        {
                            foreach (var v in parentMethodic.ResultCalculationFunction.CalculatedResults)
                            {
                                // Calculated results are kept only when their parameter type is
                                // numeric.
                                if (v.ParameterType == DeviceDriverLib.E_ValueType.Numeric)
                                {
                                    sourceValues.Add(v);
                                }
                            }
                        }
                        break;
                    case DataAccess.Enums.E_MatrixSourceType.MethodicResult:
                        if (parentMethodic.Tests != null)
                        {
                            foreach (var v in parentMethodic.Tests)
                            {
                                // Tests qualify when they are enum or numeric, unlike the other
                                // two source kinds, which accept numeric values only.
                                if (v.TestType == DeviceDriverLib.E_ValueType.Enum ||
                                    v.TestType == DeviceDriverLib.E_ValueType.Numeric)
                                    sourceValues.Add(v);
                            }
                        }
                        break;
                }
                OnPropertyChanged<vmMatrixSource>(o => o.SourceType);
                // SourceValues is the same collection instance, so this notification comes on top
                // of the collection's own change events from Clear and Add.
                OnPropertyChanged<vmMatrixSource>(o => o.SourceValues);
            }
        }
    }
}
