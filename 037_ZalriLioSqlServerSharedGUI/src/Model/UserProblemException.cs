/*
 * An exception that adds nothing to Exception; it carries only a message and an optional inner
 * exception.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.Model
{
    public class UserProblemException : Exception
    {
        public UserProblemException(string message)
            : base(message)
        {
        }

        public UserProblemException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
