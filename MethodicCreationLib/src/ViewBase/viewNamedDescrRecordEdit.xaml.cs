/*
 * Code-behind that only loads the control's markup-defined content through InitializeComponent,
 * with no further logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace MethodicCreationLib.ViewBase
{
    /// <summary>
    /// Interaction logic for viewNamedDescrRecordEdit.xaml
    /// </summary>
    public partial class viewNamedDescrRecordEdit : UserControl
    {
        public viewNamedDescrRecordEdit()
        {
            InitializeComponent();
        }
    }
}
