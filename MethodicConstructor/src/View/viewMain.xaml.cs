using System.Windows;
using System.Windows.Controls;
using DataAccess.Entities;
using MethodicConstructor.ViewModel;
using System.Windows.Controls.Primitives;
using CommonLib;
using Microsoft.Windows.Controls;

namespace MethodicConstructor.View
{
    public partial class viewMain : UserControl
    {
        /// <summary>
        /// The constructor only loads the markup: the SourceRibbon MainRibbon built from
        /// vmMain.MainMenu and the tabs of the open workspaces.
        /// </summary>
        public viewMain()
        {
            InitializeComponent();
        }

        
    }
}
