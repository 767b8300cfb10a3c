#region

using System.Windows.Controls;

#endregion

namespace MethodicCreationLib.View
{
    /// <summary>
    ///   Interaction logic for viewMethodicGroupEdit.xaml
    /// </summary>
    public partial class viewMethodicGroupEdit : UserControl
    {
        /// <summary>
        /// The layout is an empty grid, so this view has no code-behind logic.
        /// </summary>
        public viewMethodicGroupEdit() { InitializeComponent(); }
    }
}
