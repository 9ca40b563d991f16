namespace ZalriLio.InstallerEngine.Msi
{
    public partial class MSIInstaller
    {
        /// <summary>
        /// What an external UI handler returns to Windows Installer for a message: the dialog
        /// button codes, or 0 when the handler leaves the message to Windows Installer.
        /// </summary>
        public enum MsiInstallStatus
        {
            NotHandled = 0,
            Ok = 1,
            Cancel = 2,
            Ignore = 5
        }
    }
}
