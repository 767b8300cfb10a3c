/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;
using CalculationLib;

namespace RotorGene6000.CalculationSettings
{
    /// <summary>
    /// Логика взаимодействия для viewSettings.xaml
    /// </summary>
    public partial class viewSettings : UserControl
    {
        #region Constructors

        public viewSettings()
        {
            InitializeComponent();
        }

        #endregion
    }
}
