using System.Windows;
using System.Windows.Controls;
using ControlLibrary.DataGridExtensions.DataGridFilters;
using System.Windows.Threading;
using DataAccess;
using DataAccess.Entities;

using Controls.DataGridComponents;
using Microsoft.Windows.Controls;
using MethodicConstructor.ViewModel.MatrixEdit;


namespace MethodicConstructor.View
{
    public partial class viewMatrixAutoFillFunctionEdit : UserControl
    {
        /// <summary>
        /// The markup holds a single toolkit DataGrid named dgEnums, and the code-behind adds no
        /// behaviour.
        /// </summary>
        public viewMatrixAutoFillFunctionEdit()
        {
            InitializeComponent();
        }
    }
}
