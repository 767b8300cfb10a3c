/*
 * Code-behind for the reagent series edit view; it only loads the XAML layout, leaving all
 * behaviour to the markup and bindings.
 */
using System.Windows;
using System.Windows.Controls;
using DataAccess;
using DataAccess.Entities;
using ControlLibrary;
using DeviceManager;

namespace MethodicCreationLib.View
{
    /// <summary>
    /// Логика взаимодействия для viewReagentSerieEdit.xaml
    /// </summary>
    public partial class viewReagentSerieEdit : UserControl
    {
        public viewReagentSerieEdit()
        {
            InitializeComponent();
        }
    }
}
