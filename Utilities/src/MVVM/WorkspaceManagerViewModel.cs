/*
 * Keeps the open workspaces and the active one, and builds its own TView lazily with itself as
 * DataContext. Each workspace added to Workspaces gets a RequestClose handler, which unsubscribes
 * and removes it and, if it was active, makes the last remaining one (or null) active.
 * ActiveWorkspace changes only through SetActiveWorkspace, which raises PropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Utilities.MVVM
{
    /// <summary> Оболочка, держащая открытые рабочие области; её представление TView показывает активную </summary>
    public abstract class WorkspaceManagerViewModel<TView> : WorkspaceViewModel
        where TView : FrameworkElement, new()
    {
        private readonly ObservableCollection<IMultiViewWorkspace> workspaces = new ObservableCollection<IMultiViewWorkspace>();
        private IMultiViewWorkspace activeWorkspace;
        private TView content;

        protected WorkspaceManagerViewModel()
        {
            // Only new items are looked at, whether they were added, inserted or put in place of
            // another.
            workspaces.CollectionChanged += (sender, e) =>
            {
                if (e.NewItems != null)
                    foreach (IMultiViewWorkspace workspace in e.NewItems)
                        workspace.RequestClose += Workspace_RequestClose;
            };
        }

        /// <summary> Убирает рабочую область, которая просит закрыть её, и делает активной другую </summary>
        private void Workspace_RequestClose(object sender, EventArgs e)
        {
            IMultiViewWorkspace workspace = (IMultiViewWorkspace)sender;
            // Unsubscribing first means a repeated close request from the same workspace no longer
            // reaches this manager.
            workspace.RequestClose -= Workspace_RequestClose;
            workspaces.Remove(workspace);
            // Example: closing B, the active one of [A, B, C], leaves [A, C] and makes C active;
            // closing the only workspace makes null active.
            if (activeWorkspace == workspace)
                SetActiveWorkspace(workspaces.LastOrDefault());
        }

        /// <summary> Открытые рабочие области </summary>
        public ObservableCollection<IMultiViewWorkspace> Workspaces
        {
            get { return workspaces; }
        }

        /// <summary> Активная рабочая область </summary>
        public IMultiViewWorkspace ActiveWorkspace
        {
            get { return activeWorkspace; }
        }

        /// <summary> Представление оболочки </summary>
        public FrameworkElement Content
        {
            get
            {
                if (content == null)
                {
                    content = new TView();
                    content.DataContext = this;
                }
                return content;
            }
        }

        public void SetActiveWorkspace(IMultiViewWorkspace workspace)
        {
            // The workspace is not checked against Workspaces; null clears the selection.
            activeWorkspace = workspace;
            OnPropertyChanged("ActiveWorkspace");
        }
    }
}
