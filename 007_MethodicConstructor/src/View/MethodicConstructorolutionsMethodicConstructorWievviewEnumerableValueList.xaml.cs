using System.Windows;
using System.Windows.Controls;

namespace MethodicConstructor.View
{
    public partial class viewEnumerableValueList : UserControl
    {
        /// <summary>
        /// The markup is one FilteredDataGrid named dgEnums; nothing else happens here.
        /// </summary>
        public viewEnumerableValueList()
        {
            InitializeComponent();
        }
    }
}
