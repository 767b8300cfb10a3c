// Stand-in for the Ribbon preview's RibbonCommand (Microsoft.Windows.Controls.Ribbon, RibbonControlsLibrary):
// a routed command that RibbonWindow hands to its CanExecute/Executed handlers.
using System.Windows.Input;
using System.Windows.Media;

namespace Microsoft.Windows.Controls.Ribbon
{
    /// <summary> Команда ленты с обработчиками и картинкой </summary>
    public class RibbonCommand : RoutedUICommand
    {
        /// <summary> Проверка доступности команды </summary>
        public new event CanExecuteRoutedEventHandler CanExecute;

        /// <summary> Выполнение команды </summary>
        public event ExecutedRoutedEventHandler Executed;

        /// <summary> Маленькая картинка команды </summary>
        public ImageSource SmallImageSource { get; set; }

        internal void RaiseCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            CanExecuteRoutedEventHandler handler = CanExecute;
            if (handler != null)
                handler(sender, e);
        }

        internal void RaiseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExecutedRoutedEventHandler handler = Executed;
            if (handler != null)
                handler(sender, e);
        }
    }
}
