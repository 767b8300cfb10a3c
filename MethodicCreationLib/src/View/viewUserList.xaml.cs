/*
 * Code-behind for the user list view; it only loads the XAML layout, leaving all behaviour to the
 * markup and bindings.
 */
using System.Windows;
using System.Windows.Controls;
using ControlLibrary.DataGridExtensions.DataGridFilters;
using DataAccess.Entities;


namespace MethodicCreationLib.View
{
    /// <summary>
    /// Логика взаимодействия для viewUserList.xaml
    /// </summary>
    public partial class viewUserList : UserControl
    {
        public viewUserList()
        {
            InitializeComponent();
        }
    }
}
