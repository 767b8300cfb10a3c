/*
 * Shows a topmost indeterminate progress window on its own STA thread and dispatcher, so it keeps
 * animating while the calling thread is busy. Show does nothing while a window is open; Hide
 * closes the window and allows the next Show.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ControlLibrary.Popups
{
    /// <summary>
    /// Окно "Подождите..." на время долгой операции. Окно работает в своём потоке, чтобы
    /// оставаться живым, пока поток интерфейса занят операцией.
    /// </summary>
    public static class ProgressBarDialog
    {
        /// <summary>
        /// Created on the worker thread; other threads only read or clear the reference.
        /// </summary>
        private static Window window;

        public static void Show()
        {
            if (window != null)
                return;
            // Show blocks on this event until the window exists, so a Hide right after Show finds
            // it.
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                window = new Window
                {
                    Title = "Подождите...",
                    Width = 300,
                    SizeToContent = SizeToContent.Height,
                    WindowStyle = WindowStyle.ToolWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    Topmost = true,
                    ShowInTaskbar = false,
                    Content = new ProgressBar { IsIndeterminate = true, Height = 20, Margin = new Thickness(10) }
                };
                // Closing stops the Dispatcher.Run loop below, which lets the thread end.
                window.Closed += delegate { Dispatcher.CurrentDispatcher.InvokeShutdown(); };
                window.Show();
                shown.Set();
                Dispatcher.Run();
            });
            // WPF windows need an STA thread; as a background thread it does not keep the process
            // alive.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            shown.WaitOne();
        }

        public static void Hide()
        {
            Window shownWindow = window;
            // Cleared before closing, so the next Show creates a new window.
            window = null;
            // Close must run on the window's own thread, so it is invoked synchronously through
            // that window's dispatcher.
            if (shownWindow != null)
                shownWindow.Dispatcher.Invoke(new System.Action(shownWindow.Close));
        }
    }
}
