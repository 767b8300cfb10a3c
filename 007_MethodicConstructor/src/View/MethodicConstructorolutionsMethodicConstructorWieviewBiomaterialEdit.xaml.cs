using System.Windows;
using System.Windows.Controls;

using MethodicConstructor.ViewModel;
using DataAccess.Entities;
using Microsoft.Windows.Controls;
using Utilities.File;
using CommonLib.Exceptions;
using Utilities.Forms;
using Controls.Popups.Windows;
using Controls.DataGridComponents;
using Microsoft.Windows.Controls.Primitives;

namespace MethodicConstructor.View
{
    public partial class viewBiomaterialEdit : UserControl
    {
        /// <summary>
        /// The markup defines only an empty Grid, and this constructor adds nothing beyond loading
        /// it.
        /// </summary>
        public viewBiomaterialEdit()
        {
            InitializeComponent();
        }
    }
}
