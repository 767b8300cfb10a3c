/*
 * Code-behind for a user control that puts keyboard focus into its tbText box as soon as the
 * control is loaded, and marks the Loaded event as handled.
 */
using System.Windows;
using System.Windows.Controls;
using CommonLib;
using Utilities.MVVM;

namespace MethodicConstructor.View.MatrixEdit.ErrorMessageEditBox
{
    /// <summary>
    /// Логика взаимодействия для ErrorMessageEditBoxView.xaml
    /// </summary>
    public partial class ErrorMessageEditBoxView : UserControl
    {
        public ErrorMessageEditBoxView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            tbText.Focus();
            e.Handled = true;
        }
    }
}
