/*
 * Sample-matrix variant of the reagent matrix editor. Rebuilding the structure discards all
 * existing columns and records, both in the matrix description and in the view-model collections.
 * It then re-adds the source columns for every source, followed by the result columns.
 */
using MethodicDescriptionLib;
using System.Collections.ObjectModel;
using System.Windows;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    public class vmSampleMatrixEdit : vmReagentMatrixEdit
    {
        public vmSampleMatrixEdit(ResultInterpretationMatrixDescription matrix, MethodicDescription methodic, ObservableCollection<MatrixBiomaterialTestDescription> biomaterialTestsForChoose)
            : base(matrix, methodic, biomaterialTestsForChoose)
        { }

        /// <summary>
        /// Model and view-model lists are cleared together so they cannot diverge, and any records
        /// entered earlier are lost. IsNeedUpdateStructure is reset only after the rebuild, which
        /// lets result columns enable their UpdateCommand again.
        /// </summary>
        protected override void OnUpdateStructureExecute(object obj)
        {
            matrix.ClauseColumns.Clear();
            matrix.ResultColumns.Clear();
            matrix.Records.Clear();

            matrixClauseColumns.Clear();
            matrixResultColumns.Clear();
            matrixRecords.Clear();
            foreach (ResultIntepretationMatrixSourceDescription source in matrix.SourceData)
            {
                AddSrcColumns(source);
            }

            AddResultColumns(null);
            IsNeedUpdateStructure = false;
            OnPropertyChanged("Matrix");
        }

    }
}
