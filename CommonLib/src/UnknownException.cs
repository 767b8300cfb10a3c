using CommonLib.ExceptionViewer;
using System;

namespace CommonLib
{
    /// <summary>
    /// The dialog opens inside the constructor, before the exception is thrown, so it shows the
    /// type and any inner exceptions but no trace of its own. Wrapping an UnknownException, whose
    /// dialog has already opened, opens none.
    /// </summary>
    public class UnknownException : Exception
    {
        public static bool ShowExceptionMessages = true;

        public UnknownException(Exception er)
            : this(er.Message, er)
        {
        }

        public UnknownException(string message, Exception er) : base(message, er)
        {
            if (ShowExceptionMessages && !(er is UnknownException)) vmException.ShowException(this);
        }
    }

    /// <summary>
    /// ShowExceptionMessages here is the static flag inherited from UnknownException. Each
    /// constructor first runs the base constructor, which checks that same flag.
    /// </summary>
    public class SystemException : UnknownException
    {
        public SystemException(Exception er) : base(er.Message, er)
        {
        }

        public SystemException(string message, Exception er) : base(message, er)
        {
        }

        public SystemException(string message) : base(message, null)
        {
        }
    }
}
