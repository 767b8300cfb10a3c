/*
 * Holds one enumerable value as two text variants plus a designation. Each setter writes its
 * backing field and notifies through DescriptionBase, which marks the object changed; Id alone is
 * set without notification.
 */
namespace MethodicDescriptionLib
{
    public class EnumerableValueDescription : DescriptionBase
    {
        public long Id { get; set; } = 0;


        private string enumValue1;
        public string Value1
        {
            get { return enumValue1; }
            set { enumValue1 = value; NotifyPropertyChanged(nameof(Value1)); }
        }

        private string enumValue2;
        public string Value2 { get { return enumValue2; } set { enumValue2 = value; NotifyPropertyChanged(nameof(Value2)); } }
        private string designation;
        public string Designation
        {
            get { return designation; }
            set { designation = value; NotifyPropertyChanged(nameof(Designation)); }
        }


    }
}
