using System;

namespace ZalriLio.Vcs.Common.Tfs
{
    /// <summary>
    /// A check-in broke the team server's check-in policies (written from the callers).
    /// </summary>
    public class TfsPolicyViolationException : Exception
    {
        public TfsPolicyViolationException(string message) : base(message)
        {
        }
    }
}
