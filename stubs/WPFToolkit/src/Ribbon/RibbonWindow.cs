// Stand-in for the Ribbon preview (Microsoft.Windows.Controls.Ribbon, RibbonControlsLibrary):
// hands on to the Ribbon of WPF 4.5 (System.Windows.Controls.Ribbon).
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Windows.Controls.Ribbon
{
    /// <summary> Окно с лентой; выполняет команды RibbonCommand, дошедшие до него </summary>
    public class RibbonWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {
        public RibbonWindow()
        {
            CommandManager.AddExecutedHandler(this, OnCommandExecuted);
            CommandManager.AddCanExecuteHandler(this, OnCommandCanExecute);
        }

        private static void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            RibbonCommand command = e.Command as RibbonCommand;
            if (command != null)
                command.RaiseExecuted(sender, e);
        }

        private static void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            RibbonCommand command = e.Command as RibbonCommand;
            if (command != null)
                command.RaiseCanExecute(sender, e);
        }
    }
}
