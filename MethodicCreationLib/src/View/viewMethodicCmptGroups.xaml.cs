/*
 * Lets the user drag methodics from a selector grid onto a row of the groups grid to move them
 * into that group. While dragging, the target check allows a move only over a row and selects that
 * row as feedback. On drop, the row's group and the dragged Methodic objects are handed to the
 * vmMethodicCmptGroups view model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using CommonLib;
using DataAccess.Entities;
using MethodicCreationLib.ViewModel;
using Microsoft.Windows.Controls;
using Utilities.MVVM;
using DataAccess;
using ControlLibrary;
using DataGridRow = Microsoft.Windows.Controls.DataGridRow;


namespace MethodicCreationLib.View
{
    /// <summary>
    /// Логика взаимодействия для viewMethodicCmptGroups.xaml
    /// </summary>
    public partial class viewMethodicCmptGroups : UserControl
    {
        public viewMethodicCmptGroups()
        {
            InitializeComponent();
        }

        private void dgRecords_Drop(object sender, DragEventArgs e)
        {
            vmMethodicCmptGroups vm = this.DataContext as vmMethodicCmptGroups;
            if (vm != null)
            {
                // The drop point may be a child element of the row, so the row is found by walking
                // up the visual tree.
                DataGridRow draggedOverItem = Utilities.Helpers.VisualHelper.GetVisualParent<DataGridRow>(e.OriginalSource as FrameworkElement);
                MethodicCmptGroup group = draggedOverItem.DataContext as MethodicCmptGroup;

                ControlLibrary.DataGridExtensions.DragDropDataGridSelectorData ddData = e.Data.GetData(typeof(ControlLibrary.DataGridExtensions.DragDropDataGridSelectorData)) as ControlLibrary.DataGridExtensions.DragDropDataGridSelectorData;
                if (ddData != null)
                {
                    List<Methodic> methodics = new List<Methodic>();
                    // Dragged objects that are not Methodic are skipped; if none remain, an empty
                    // list is still passed on.
                    foreach (object o in ddData.DataObjects)
                    {
                        if (o is Methodic)
                            methodics.Add((Methodic)o);
                    }
                    vm.MoveMethodicsToGroup(methodics, group);
                }
            }
        }

        private void dgRecords_CheckDropTarget(object sender, DragEventArgs e)
        {
            DataGridRow draggedOverItem = Utilities.Helpers.VisualHelper.GetVisualParent<DataGridRow>(e.OriginalSource as FrameworkElement);
            if (draggedOverItem == null)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.Move;
                // Clearing first leaves the hovered row as the only selected one, which marks
                // where the drop will land.
                dgRecords.SelectedItems.Clear();
                draggedOverItem.IsSelected = true;
            }
            e.Handled = true;
        }
    }
}
