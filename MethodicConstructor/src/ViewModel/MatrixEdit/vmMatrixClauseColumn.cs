/*
 * View model for one column of a clause-result interpretation matrix, wrapping a
 * ResultInterpretationMatrixClauseColumnDescription together with the methodic it belongs to. The
 * constructor builds positive and negative threshold view models from the description and
 * subscribes to them. Whenever a threshold's IsUse property changes, its description is copied
 * back into the column description. Name builds a display caption from whichever source the column
 * uses (device value, result function parameter or test), and IsEnum reports whether that source
 * is an enumerable test.
 */
using System;
using DataAccess.Entities;
using Utilities.MVVM;
using MethodicDescriptionLib;
using DataAccess.Enums;
using Wintellect.PowerCollections;
using System.ComponentModel;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    /// <summary>
    /// Класс, описывающий представление столбца матрицы интерпретации клаузуальных результатов.
    /// </summary>
    public class vmMatrixClauseColumn : vmMatrixColumn
    {
        #region Fields
        
        /// <summary>
        /// Поле для хранения описания свойств столбца матрицы интерпретации клаузуальных результатов.
        /// </summary>
        MethodicDescriptionLib.ResultInterpretationMatrixClauseColumnDescription columnDescription;

        /// <summary>
        /// Вью-модель положительного порогового значения.
        /// </summary>
        vmThreasholdValue positiveThreasholdValue;

        /// <summary>
        /// Вью-модель отрицательного порогового значения.
        /// </summary>
        vmThreasholdValue negativeThreasholdValue;
        
        /// <summary>
        /// Описание методики в которой находится матрица интерпретации клаузуальных результатов, в которой находится данный столбец.
        /// </summary>
        MethodicDescription methodic;

        /// <summary>
        /// Read once per column, so the binding sees the same array each time rather than a new one
        /// from every Enum.GetValues call.
        /// </summary>
        Array sourceTypes = (Array)ThreasholdSourceType.SourceTypes;

        #endregion //Fields

        #region Constructor

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="methodic">Описание методики для которой создаётся столбец матрицы интерпретации клаузуальных результатов.</param>
        public vmMatrixClauseColumn(MethodicDescription methodic, ResultInterpretationMatrixClauseColumnDescription columnDescription)
        {
            // The methodic is passed on to both threshold view models built below.
            this.methodic = methodic;
            this.columnDescription = columnDescription;

            // With a null description both threshold view models stay null and no handlers are
            // attached.
            if (this.columnDescription != null)
            {
                positiveThreasholdValue = new vmThreasholdValue(methodic, this.columnDescription.PositiveThreasholdValue);
                positiveThreasholdValue.PropertyChanged += positiveThreasholdValue_PropertyChanged;
                negativeThreasholdValue = new vmThreasholdValue(methodic, this.columnDescription.NegativeThreasholdValue);
                negativeThreasholdValue.PropertyChanged += negativeThreasholdValue_PropertyChanged;
            }
        }

        private void negativeThreasholdValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsUse changes are pushed back; any other property change of the threshold view
            // model leaves the column description's threshold reference as it is.
            if (e.PropertyName == "IsUse")
            {
                columnDescription.NegativeThreasholdValue = negativeThreasholdValue.ThreasholdValueDescription;
            }
        }

        private void positiveThreasholdValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same write-back as for the negative threshold, applied to PositiveThreasholdValue.
            if (e.PropertyName == "IsUse")
            {
                columnDescription.PositiveThreasholdValue = positiveThreasholdValue.ThreasholdValueDescription;
            }
        }

        #endregion //Constructor

        #region Name

        /// <summary>
        /// Наименование столбца.
        /// </summary>
        public override string Name
        {
            get
            {
                // These defaults mean a column with no recognised source takes the neither-flag
                // branch below and returns the empty designation.
                bool isForEachChannel = false;
                bool isForEachPoint = false;
                string designation = "";
                // Sources are checked in a fixed priority: device value, then result function
                // parameter, then test; a test source is never per-channel or per-point.
                if (ColumnDescription != null && ColumnDescription.MatrixSource != null)
                {
                    if (ColumnDescription.MatrixSource.DeviceValue != null)
                    {
                        isForEachChannel = ColumnDescription.MatrixSource.DeviceValue.IsForEachChannel;
                        isForEachPoint = ColumnDescription.MatrixSource.DeviceValue.IsForEachPoint;
                        designation = ColumnDescription.MatrixSource.DeviceValue.Designation;
                    }
                    else if (ColumnDescription.MatrixSource.ResultFunctionParameter != null)
                    {
                        isForEachChannel = ColumnDescription.MatrixSource.ResultFunctionParameter.IsForEachChannel;
                        isForEachPoint = ColumnDescription.MatrixSource.ResultFunctionParameter.IsForEachPoint;
                        designation = ColumnDescription.MatrixSource.ResultFunctionParameter.Designation;
                    }
                    else if (ColumnDescription.MatrixSource.Test != null)
                    {
                        isForEachChannel = false;
                        isForEachPoint = false;
                        designation = ColumnDescription.MatrixSource.Test.Designation;
                    }
                }
                // The two flags give four caption shapes: both give designation for mix by
                // channel, channel only gives designation by channel, point only gives designation
                // for mix, and neither gives the designation alone. The per-point forms need a
                // reaction mix, and without one the getter returns an empty string. The combined
                // form reads Channel.Name, while the channel-only form reads ChannelName.
                if (isForEachChannel)
                {
                    if (isForEachPoint)
                    {
                        if (ColumnDescription.ReactionMix != null)
                        {
                            // Example: designation "Ct", mix name "A" and channel "FAM" give "Ct
                            // для A по FAM".
                            return String.Format("{0} для {1} по {2}", designation, ColumnDescription.ReactionMix.Name1, ColumnDescription.Channel.Name);
                        }
                    }
                    else
                    {
                        return String.Format("{0} по {1}", designation, ColumnDescription.ChannelName);
                    }
                }
                else
                {
                    if (isForEachPoint)
                    {
                        if (ColumnDescription.ReactionMix != null)
                        {
                            return String.Format("{0} для {1}", designation, ColumnDescription.ReactionMix.Name1);
                        }
                    }
                    else
                    {
                        return designation;
                    }
                }
                return "";
            }
        }

        #endregion //Name

        #region IsEnum

        /// <summary>
        /// Свойство, указывающее этот столбец является перечислимым.
        /// </summary>
        public bool IsEnum
        {
            get
            {
                // Returns false when any link in the description, source or test chain is null, so
                // columns fed by device values or function parameters are never enumerable.
                if (ColumnDescription != null && ColumnDescription.MatrixSource != null && ColumnDescription.MatrixSource.Test != null)
                    return ColumnDescription.MatrixSource.Test.TestType == DeviceDriverLib.E_ValueType.Enum;
                return false;
            }
        }

        #endregion //IsEnum

        #region ColumnDescription

        /// <summary>
        /// Описание свойств столбца матрицы интерпретации клаузуальных результатов.
        /// </summary>
        public ResultInterpretationMatrixClauseColumnDescription ColumnDescription
        {
            get { return columnDescription; }
        }

        #endregion //ColumnDescription

        #region PositiveThreasholdValue

        /// <summary>
        /// Вью-модель положительного порогового значения.
        /// </summary>
        public vmThreasholdValue PositiveThreasholdValue
        {
            get { return positiveThreasholdValue; }
        }

        #endregion //PositiveThreasholdValue

        #region NegativeThreasholdValue

        /// <summary>
        /// Вью-модель отрицательного порогового значения.
        /// </summary>
        public vmThreasholdValue NegativeThreasholdValue
        {
            get { return negativeThreasholdValue; }
        }

        #endregion //NegativeThreasholdValue

        #region SourceTypes

        /// <summary>
        /// Returns the array cached at construction, so repeated reads yield the same instance.
        /// </summary>
        public Array SourceTypes
        {
            get { return sourceTypes; }
        }

        #endregion //SourceTypes
    }
}
