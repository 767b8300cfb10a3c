using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DataAccess.Entities;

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

        /// <summary>
        /// Hands the selected parameters to DelParametersCommand as a list of its own, because the
        /// command removes them from the grid's source while it walks them.
        /// </summary>
        private void btnDelParameters_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.vmFilterFunctionEdit vm = this.DataContext as ViewModel.vmFilterFunctionEdit;
            List<FilterFunctionParameter> selected = dgParameters.SelectedItems.OfType<FilterFunctionParameter>().ToList();
            if (vm != null && vm.DelParametersCommand.CanExecute(selected))
                vm.DelParametersCommand.Execute(selected);
        }
    }
}
