using System;
using System.Windows;
using System.Windows.Input;

namespace Utilities.MVVM
{
    /// <summary> Рабочая область со своим представлением </summary>
    public interface IMultiViewWorkspace
    {
        string DisplayName { get; }

        FrameworkElement Content { get; }

        ICommand CloseCommand { get; }

        event EventHandler RequestClose;
    }
}
