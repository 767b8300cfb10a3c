using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Interaction logic for viewFilterFunctionEdit.xaml
    /// </summary>
    public partial class viewFilterFunctionEdit : UserControl
    {
        /// <summary>
        /// Only loads the XAML, which declares the parameter grid dgParameters.
        /// </summary>
        public viewFilterFunctionEdit()
        {
            InitializeComponent();
        }
    }
}
