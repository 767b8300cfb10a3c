using System.Windows;
using System.Windows.Controls;

namespace MethodicConstructor.View
{
    public partial class viewEnumerableValueList : UserControl
    {
        /// <summary>
        /// The markup is the list commands and a FilteredDataGrid named dgEnums; nothing else
        /// happens here.
        /// </summary>
        public viewEnumerableValueList()
        {
            InitializeComponent();
        }
    }
}
