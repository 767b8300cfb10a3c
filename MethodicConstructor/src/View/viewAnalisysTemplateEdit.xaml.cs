/*
 * Code-behind for a template editing control that lets the user pick a file and writes the chosen
 * path into a text box.
 */
using System.Windows;
using System.Windows.Controls;

namespace MethodicConstructor.View
{
  /// <summary>
  /// Interaction logic for viewAnalisysTemplateEdit.xaml
  /// </summary>
  public partial class viewAnalisysTemplateEdit : UserControl
  {
    /// <summary>
    /// Static, so one dialog is shared by every instance of this control and keeps its last
    /// FileName between openings.
    /// </summary>
    private static Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

    public viewAnalisysTemplateEdit()
    {
      InitializeComponent();
    }

    private void btnSelectFile_Click(object sender, RoutedEventArgs e)
    {
      // ShowDialog returns a nullable bool, and only an explicit true updates the text, so
      // cancelling leaves the field unchanged.
      if (openFileDialog.ShowDialog() == true)
      {
        txtFileName.Text = openFileDialog.FileName;
      }
    }
  }
}
