/*
 * Builds the data a viewException control shows for one exception, and opens it in a modal window.
 * The constructor records the exception's full type name and stack trace. For an inner exception
 * it creates a nested viewException bound to another vmException, so each level of inner
 * exceptions becomes one more nested view, built recursively. ShowException pairs a new instance
 * with a new view.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CommonLib.ExceptionViewer
{
    public class vmException
    {
        private Exception error;

        private viewException innerExceptionView;

        private string _StackTrace;

        private string _Type;

        public string StackTrace
        {
            get { return this._StackTrace; }
            private set { this._StackTrace = value; }
        }

        public string Type
        {
            get { return this._Type; }
            private set { this._Type = value; }
        }

        public vmException(Exception er)
        {
            this.error = er;

            this.Type = er.GetType().FullName;

            StringBuilder stackTrace = new StringBuilder();
            // For an exception that was never thrown, StackTrace is null, so only a line break is
            // added and the view shows no trace rows, since it drops empty lines when splitting.
            stackTrace.AppendLine(er.StackTrace);
            if (er.InnerException != null)
            {
                this.innerExceptionView = new viewException();
                // This constructor call recurses, so the whole inner chain is built before this
                // one finishes.
                this.innerExceptionView.DataContext = new vmException(er.InnerException);
            }
            this.StackTrace = stackTrace.ToString();
        }

        public Exception Error
        {
            get
            {
                return error;
            }
            set
            {
                error = value;
            }
        }

        public viewException InnerExceptionView
        {
            get
            {
                return innerExceptionView;
            }
            set
            {
                innerExceptionView = value;
            }
        }

        public static void ShowException(Exception er)
        {
            ShowException(er, "Ошибка!");
        }

        public static void ShowException(Exception er, string title)
        {
            vmException data = new vmException(er);
            viewException vUC = new viewException();
            vUC.DataContext = data;

            Window window = new Window();
            window.Content = vUC;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Title = title;
            window.Width = 640;
            window.Height = 480;
            // ShowDialog blocks the caller until the window is closed.
            window.ShowDialog();
        }
    }
}
