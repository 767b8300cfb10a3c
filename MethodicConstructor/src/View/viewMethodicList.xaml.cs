/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Interaction logic for viewMethodicList.xaml
    /// </summary>
    public partial class viewMethodicList : UserControl
    {
        public viewMethodicList()
        {
            InitializeComponent();
        }
    }
}
