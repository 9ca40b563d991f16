/*
 * Wraps another exception, reusing its message and keeping it as the inner exception.
 */
using System;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    internal class UserNotAtFaultException : Exception
    {
        public UserNotAtFaultException(Exception exception)
            : base(exception.Message, exception)
        {
        }
    }
}
