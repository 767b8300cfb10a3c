using System.Windows;
using System.Windows.Controls;

using MethodicConstructor.ViewModel;
using DataAccess.Entities;
using Microsoft.Windows.Controls;

namespace MethodicConstructor.View
{
    public partial class viewBiomaterialEdit : UserControl
    {
        /// <summary>
        /// The markup edits the record's names and designation; this constructor adds nothing beyond
        /// loading it.
        /// </summary>
        public viewBiomaterialEdit()
        {
            InitializeComponent();
        }
    }
}
