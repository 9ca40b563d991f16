using System;

namespace ZalriLio.Vcs.Common.Tfs
{
    /// <summary>
    /// The team server refused the user the operation (written from the callers).
    /// </summary>
    public class InsufficientTfsPermissionsException : Exception
    {
        public InsufficientTfsPermissionsException(string message) : base(message)
        {
        }
    }
}
