/*
 * Code-behind for a user control that only loads its XAML content in the constructor and has no
 * other logic.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace MethodicCreationLib.View
{
    /// <summary>
    ///   Interaction logic for viewMethodicPublication.xaml
    /// </summary>
    public partial class viewMethodicPublication : UserControl
    {
        public viewMethodicPublication()
        {
            InitializeComponent();
        }
    }
}
