using System.Collections.ObjectModel;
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
            activeWorkspace = workspace;
            OnPropertyChanged("ActiveWorkspace");
        }
    }
}
