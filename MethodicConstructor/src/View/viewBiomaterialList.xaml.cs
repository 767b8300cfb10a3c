using System.Windows;
using System.Windows.Controls;
using ControlLibrary.DataGridExtensions.DataGridFilters;
using System.Windows.Threading;
using DataAccess;
using DataAccess.Entities;
using Microsoft.Windows.Controls;
using Utilities.DataVirtualization;

namespace MethodicConstructor.View
{
    public partial class viewBiomaterialList : UserControl
    {
        /// <summary>
        /// The markup holds the list commands and a FilteredDataGrid named dgRecords; this
        /// constructor only loads it.
        /// </summary>
        public viewBiomaterialList()
        {
            InitializeComponent();
        }
    }
}
