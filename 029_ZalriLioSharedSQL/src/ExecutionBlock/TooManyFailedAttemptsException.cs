/*
 * Exception for repeated connection resets; passing 3 puts "more than 3 times" in its message.
 */
using System;

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    public class TooManyFailedAttemptsException : Exception
    {
        public TooManyFailedAttemptsException(int attempts)
            : base("Connection reset more than " + attempts + " times while trying to execute the script.")
        {
        }
    }
}
