/*
 * Code-behind of a WPF user control whose constructor only builds the layout defined in its XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Interaction logic for viewMatrixAutoFillFunctionList.xaml
    /// </summary>
    public partial class viewMatrixAutoFillFunctionList : UserControl
    {
        public viewMatrixAutoFillFunctionList()
        {
            InitializeComponent();
        }
    }
}
