/*
 * List workspace for MatrixAutoFillFunction records. vmRecordList provides all behaviour from the
 * list view, edit view model and edit view passed as type arguments, while this class supplies
 * only the workspace and record captions.
 */
using DataAccess.Entities;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;
namespace MethodicConstructor.ViewModel
{
    public class vmMatrixAutoFillFunctionList : vmRecordList<MatrixAutoFillFunction, viewMatrixAutoFillFunctionList, vmMatrixAutoFillFunctionEdit, viewMatrixAutoFillFunctionEdit>
    {
        public override string DisplayName { get { return "Алгоритмы автоматического запонения матриц"; } }
        public override string RecordName { get { return "Алгоритм автоматического запонения матриц"; } }
    }
}
