/*
 * Edit view model for Biomaterial records; saving is enabled only for a non-null record whose
 * Name1 and Designation are both non-empty.
 */
using System;
using DataAccess.Entities;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;
namespace MethodicConstructor.ViewModel
{
    public class vmBiomaterialEdit : vmEditRecordBase<Biomaterial, viewBiomaterialEdit>
    {
        protected override bool OnSaveCanExecute(object obj)
        {
            return record != (Biomaterial)null && !String.IsNullOrEmpty(record.Name1) && !String.IsNullOrEmpty(record.Designation);
        }
    }
}
