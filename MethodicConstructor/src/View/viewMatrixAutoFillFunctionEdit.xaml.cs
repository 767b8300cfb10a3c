using System.Windows;
using System.Windows.Controls;
using ControlLibrary.DataGridExtensions.DataGridFilters;
using System.Windows.Threading;
using DataAccess;
using DataAccess.Entities;

using Microsoft.Windows.Controls;
using MethodicConstructor.ViewModel.MatrixEdit;


namespace MethodicConstructor.View
{
    public partial class viewMatrixAutoFillFunctionEdit : UserControl
    {
        /// <summary>
        /// The markup holds the record fields and a toolkit DataGrid named dgEnums, and the
        /// code-behind adds no behaviour.
        /// </summary>
        public viewMatrixAutoFillFunctionEdit()
        {
            InitializeComponent();
        }
    }
}
