using System.Collections.Generic;
using System.Windows;

namespace Utilities.MVVM
{
    /// <summary>
    /// Рабочая область, содержимое которой - представление TView с DataContext = модель представления.
    /// На время содержимое можно заменить представлением другой рабочей области.
    /// </summary>
    public abstract class MultiViewWorkspace<TView> : WorkspaceViewModel, IMultiViewWorkspace
        where TView : FrameworkElement, new()
    {
        private FrameworkElement content;
        private readonly Stack<FrameworkElement> previousContents = new Stack<FrameworkElement>();

        /// <summary> Текущее содержимое рабочей области </summary>
        public FrameworkElement Content
        {
            get
            {
                if (content == null)
                    content = new TView { DataContext = this };
                return content;
            }
        }

        /// <summary> Показывает представление другой рабочей области вместо текущего </summary>
        protected void ChangeContent(IMultiViewWorkspace workspace)
        {
            previousContents.Push(Content);
            content = workspace.Content;
            OnPropertyChanged("Content");
        }

        /// <summary> Возвращает содержимое, бывшее до последнего ChangeContent </summary>
        protected void RestorePreviousContent()
        {
            if (previousContents.Count == 0)
                return;
            content = previousContents.Pop();
            OnPropertyChanged("Content");
        }
    }
}
