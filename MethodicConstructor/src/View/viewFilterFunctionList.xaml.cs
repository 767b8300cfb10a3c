/*
 * Code-behind for the filter function list view; it only loads its XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;
using MethodicConstructor.ViewModel;
namespace MethodicConstructor.View
{
    public partial class viewFilterFunctionList : UserControl
    {

        public viewFilterFunctionList()
        {
            InitializeComponent();
        }
    }
}
