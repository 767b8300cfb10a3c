/*
 * List workspace for FilterFunction records. vmRecordList supplies the behaviour, given the list
 * view, edit view model and edit view; this class defines only the captions.
 */
using DataAccess.Entities;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;
namespace MethodicConstructor.ViewModel
{
    public class vmFilterFunctionList : vmRecordList<FilterFunction, viewFilterFunctionList, vmFilterFunctionEdit, viewFilterFunctionEdit>
    {
        public override string DisplayName { get { return "Функции фильтрации результатов"; } }
        public override string RecordName { get { return "Функция фильтрации результатов"; } }
    }
}
