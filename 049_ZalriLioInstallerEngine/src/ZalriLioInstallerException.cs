using System;

namespace ZalriLio.InstallerEngine
{
    /// <summary>
    /// A failure of the installer engine, with a message fit for the log.
    /// </summary>
    [Serializable]
    public class ZalriLioInstallerException : Exception
    {
        public ZalriLioInstallerException(string message) : base(message)
        {
        }

        public ZalriLioInstallerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
