using System.Windows.Controls;

namespace ControlLibrary.SelectionControls
{
    /// <summary> Выбор одного элемента из списка </summary>
    public class SingleSelectionControl : ComboBox
    {
    }
}
