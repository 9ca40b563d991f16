using System;

namespace ZalriLio.InstallerEngine.Msi
{
    /// <summary>
    /// An MSI package or database could not be opened; ErrorCode is what Windows Installer
    /// returned.
    /// </summary>
    [Serializable]
    public class MsiException : ZalriLioInstallerException
    {
        public MsiException(MsiErrorCode errorCode, string msiPath)
            : base($"Could not open '{msiPath}'. {errorCode.Describe()}")
        {
            ErrorCode = errorCode;
        }

        public MsiErrorCode ErrorCode { get; }
    }
}
