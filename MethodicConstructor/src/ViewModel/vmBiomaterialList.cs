/*
 * Supplies the biomaterial list workspace as a record-list view model tied to list and edit views,
 * with fixed display and record names. Initialize loads the records through a virtualizing
 * collection whose provider applies a filter first.
 */
using System.ComponentModel;
using DataAccess.Entities;
using MethodicConstructor.View;
using Utilities.DataVirtualization;
using Utilities.MVVM;
using DataAccess.Providers;
using MethodicCreationLib.BaseViewModels;

namespace MethodicConstructor.ViewModel
{
  public class vmBiomaterialList : vmRecordList<Biomaterial, viewBiomaterialList, vmBiomaterialEdit, viewBiomaterialEdit>
  {
    public override string DisplayName
    {
      get { return "Биоматериалы"; }
    }

    public override string RecordName
    {
      get { return "Биоматериал"; }
    }

    protected override void Initialize()
    {
      // Only biomaterials whose SystemType is Undetermined are listed, so biomaterials of any
      // other system type do not appear here.
      records = new VirtualizingCollection<Biomaterial>(
        new ItemPreFilteredProvider<Biomaterial>(
          (Biomaterial o) => o.SystemType == DataAccess.Enums.E_SystemType.Undetermined
        )
      );
    }
  }
}
