/*
 * Code-behind that only loads the control's markup-defined content through InitializeComponent and
 * adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using MethodicCreationLib.ViewModel;
using MethodicCreationLib.BaseViewModels;
using CommonLib;

namespace MethodicCreationLib.View
{
    /// <summary>
    /// Interaction logic for viewUsers.xaml
    /// </summary>
    public partial class viewUsers : UserControl
    {
        public viewUsers()
        {
            InitializeComponent();
        }


    }
}
