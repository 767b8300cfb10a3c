using System.Windows;
using System.Windows.Controls;
using DataAccess.Entities;
using Utilities.Forms;
using Utilities.Utils;
using ControlLibrary.Popups.PropertyGrids;
using MethodicConstructor.ViewModel;
using ControlLibrary.Popups.Windows;
using System.Windows.Controls.Primitives;
using MethodicDescriptionLib.Utils;
using CommonLib.Exceptions;
using CommonLib;
using Controls.Popups.Windows;
using Microsoft.Windows.Controls.Primitives;
using Microsoft.Windows.Controls;
using Utilities.File;
using Controls.DataGridComponents;

namespace MethodicConstructor.View
{
    public partial class viewMain : UserControl
    {
        /// <summary>
        /// The constructor only loads the markup, which hosts a single SourceRibbon named
        /// MainRibbon.
        /// </summary>
        public viewMain()
        {
            InitializeComponent();
        }

        
    }
}
