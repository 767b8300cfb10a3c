/*
 * Wraps one matrix auto-fill enum value for binding, together with the collection of enumerable
 * values it can be chosen from. The collection is passed in by the caller and held by reference,
 * so rows added to it elsewhere show up here.
 */
using System.Collections.ObjectModel;
using DataAccess.Entities;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
  public class vmMatrixAutoFillEnum : ViewModelBase
  {
    private MatrixAutoFillEnumValue autoFillEnumValue;

    private ObservableCollection<EnumerableValue> enumerableValues;
    public ObservableCollection<EnumerableValue> EnumerableValues 
    {
      get
      {
        return this.enumerableValues;
      }
    }


    public vmMatrixAutoFillEnum(MatrixAutoFillEnumValue matrixAutoFillEnumValue, ObservableCollection<EnumerableValue> enumerableValues)
    {
      this.enumerableValues = enumerableValues;
      this.AutoFillEnumValue = matrixAutoFillEnumValue;
    }

    public MatrixAutoFillEnumValue AutoFillEnumValue
    {
      get
      {
        return this.autoFillEnumValue;
      }
      set
      {
        // The setter raises no change notification, so bindings do not update when the value is
        // replaced after construction.
        this.autoFillEnumValue = value;
      }
    }


    
  }
}
