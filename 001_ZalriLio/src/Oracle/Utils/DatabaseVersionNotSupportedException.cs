using System;

namespace ZalriLio.Oracle.Utils
{
    /// <summary>
    /// The server's Oracle version is older than the tools support.
    /// </summary>
    public class DatabaseVersionNotSupportedException : Exception
    {
        public DatabaseVersionNotSupportedException(string message) : base(message)
        {
        }
    }
}
