/*
 * Code-behind for a grid of methodic groups that accepts dragged methodics. While dragging, the
 * row under the pointer is selected and the effect set to Move, or to None when no row is under
 * the pointer. On drop, the dragged methodics and the group of the row under the pointer are
 * passed to the view model's MoveMethodicsToGroup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DataAccess.Entities;
using ControlLibrary.DataGridExtensions;
using System.Windows.Controls.Primitives;
using Utilities.Helpers;
using Microsoft.Windows.Controls;
using MethodicCreationLib.ViewModel;
using DataGridRow = Microsoft.Windows.Controls.DataGridRow;

namespace MethodicCreationLib.View
{
    /// <summary>
    /// Interaction logic for viewMethodicGroups.xaml
    /// </summary>
    public partial class viewMethodicGroups : UserControl
    {
        private DataGridRow lastSelectedRow;
        bool isStartMove = false;

        public viewMethodicGroups()
        {
            InitializeComponent();
        }

        private void dgRecords_Drop(object sender, DragEventArgs e)
        {
            vmMethodicGroups vm = this.DataContext as vmMethodicGroups;
            if (vm != null)
            {
                // Walks up the visual tree from the element under the pointer to its grid row,
                // whose data item is the target group.
                DataGridRow mgRow = VisualHelper.GetVisualParent<DataGridRow>((Visual)(e.OriginalSource as FrameworkElement));
                MethodicGroup targetMG = mgRow.DataContext as MethodicGroup;

                DragDropDataGridSelectorData data = e.Data.GetData(typeof(DragDropDataGridSelectorData)) as DragDropDataGridSelectorData;
                if (data != null)
                {
                    List<Methodic> methodics = new List<Methodic>();
                    // Only Methodic items are moved and other dragged objects are ignored. Nothing
                    // happens when the data is not DragDropDataGridSelectorData or the DataContext
                    // is not vmMethodicGroups.
                    foreach (Object o in data.DataObjects)
                    {
                        if (o is Methodic) methodics.Add((Methodic)o);
                    }

                    vm.MoveMethodicsToGroup(methodics, targetMG);
                }
            }
        }

        private void dgRecords_CheckDropTarget(object sender, DragEventArgs e)
        {
            DataGridRow mgRow = VisualHelper.GetVisualParent<DataGridRow>((Visual)(e.OriginalSource as FrameworkElement));
            if(mgRow == null)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                e.Effects = DragDropEffects.Move;
                // Clears the selection so that only the hovered row shows as selected, marking the
                // drop target.
                dgRecords.SelectedItems.Clear();
                mgRow.IsSelected = true;
            }

            // Marked handled so that the effect chosen here is the one the drag operation sees.
            e.Handled = true;
        }

    }
}
