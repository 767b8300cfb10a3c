using System;
using DataAccess.Entities;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;

namespace MethodicCreationLib.ViewModel
{
    /// <summary>
    /// Модель представления редактирования группы методик
    /// </summary>
    public class vmMethodicGroupEdit : vmEditRecordBase<MethodicGroup, viewMethodicGroupEdit>
    {
        /// <summary>
        /// Save needs a record with a non-empty Name1.
        /// </summary>
        protected override bool OnSaveCanExecute(object obj)
        {
            return record != null && !String.IsNullOrEmpty(record.Name1);
        }
    }
}
