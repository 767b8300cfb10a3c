/*
 * Code-behind for a WPF user control; its constructor only loads the control's XAML markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace MethodicConstructor.View
{
    /// <summary>
    /// Логика взаимодействия для viewPointGraphComponent.xaml
    /// </summary>
    public partial class viewPointGraphComponent : UserControl
    {
        public viewPointGraphComponent()
        {
            InitializeComponent();
        }
    }
}
