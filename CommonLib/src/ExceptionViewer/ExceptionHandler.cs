using System.Windows.Threading;
namespace CommonLib.ExceptionViewer
{
    public static class ExceptionHandler
    {
        public static bool ShowExceptionMessages = true;

        /// <summary>
        /// The signature matches Application.DispatcherUnhandledException. Handled is set even when
        /// no message is shown, so the application keeps running either way. An UnknownException
        /// showed its dialog when it was created.
        /// </summary>
        public static void CatchUnhandledExceptions(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (ShowExceptionMessages && !(e.Exception is UnknownException))
                vmException.ShowException(e.Exception);
            //при показе сообщения обработка исключения не требуется.
            e.Handled = true;
        }
    }
}
