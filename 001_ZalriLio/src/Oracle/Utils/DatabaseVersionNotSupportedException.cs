using System;

namespace ZalriLio.Oracle.Utils
{
    /// <summary>
    /// The connected server's version is older than the comparison supports.
    /// </summary>
    [Serializable]
    public class DatabaseVersionNotSupportedException : Exception
    {
        public DatabaseVersionNotSupportedException(string message) : base(message)
        {
        }
    }
}
