using System.Windows.Controls;

namespace ControlLibrary.Popups.EditBoxes
{
    /// <summary> Представление диалога правки текста по умолчанию </summary>
    public partial class EditBoxView : UserControl
    {
        public EditBoxView()
        {
            InitializeComponent();
        }
    }
}
