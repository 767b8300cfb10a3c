/*
 * Shows any content in a modal window with OK and Cancel buttons and reports which one closed it.
 * ShowDialog wraps the content in a new OkCancelView. OK sets the window's DialogResult to true.
 * Cancel relies on IsCancel, so it and Esc close the window with false.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlLibrary.Popups
{
    /// <summary> Содержимое диалога с кнопками "ОК" и "Отмена", закрывающими окно с результатом true/false </summary>
    public class OkCancelView : UserControl
    {
        /// <summary> Стиль кнопки "ОК" </summary>
        public static Style OkButtonStyle { get; set; }

        /// <summary> Стиль кнопки "Отмена" </summary>
        public static Style CancelButtonStyle { get; set; }

        public OkCancelView(object content)
        {
            // IsDefault lets Enter press OK; the static styles are read at construction, so they
            // must be set beforehand.
            Button ok = new Button { Content = "ОК", IsDefault = true, Style = OkButtonStyle, MinWidth = 75, Margin = new Thickness(2) };
            // Setting DialogResult on a window opened with ShowDialog closes it.
            ok.Click += delegate { Window.GetWindow(this).DialogResult = true; };
            Button cancel = new Button { Content = "Отмена", IsCancel = true, Style = CancelButtonStyle, MinWidth = 75, Margin = new Thickness(2) };

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);

            DockPanel panel = new DockPanel();
            panel.Children.Add(buttons);
            panel.Children.Add(new ContentPresenter { Content = content });
            Content = panel;
        }

        /// <summary> Показывает содержимое в модальном окне; true - нажата "ОК" </summary>
        public static bool ShowDialog(string title, object content)
        {
            // Centered on the application's main window when there is one; without an Application
            // the window has no owner.
            Window window = new Window
            {
                Title = title,
                Content = new OkCancelView(content),
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current != null ? Application.Current.MainWindow : null
            };
            // Anything other than true, including closing through the title bar, counts as cancel.
            return window.ShowDialog() == true;
        }
    }
}
