using System;

namespace ZalriLio.Vcs.Common
{
    /// <summary>
    /// A file in the repository is locked by another user (written from the callers).
    /// </summary>
    public class ItemLockedException : Exception
    {
        public ItemLockedException(string message) : base(message)
        {
        }
    }
}
