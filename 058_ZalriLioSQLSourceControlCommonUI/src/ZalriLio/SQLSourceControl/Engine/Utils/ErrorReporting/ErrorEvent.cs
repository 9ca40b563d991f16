using System;

namespace ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting
{
    /// <summary>
    /// An error caught by an error reporter, handed to whoever shows or records it.
    /// </summary>
    public class ErrorEvent
    {
        public ErrorEvent(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
