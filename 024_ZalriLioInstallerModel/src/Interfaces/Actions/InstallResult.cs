namespace ZalriLio.Installer.Model.Interfaces.Actions
{
    /// <summary>
    /// Defines the result of an <see cref="IInstallerAction"/>
    /// </summary>
    public enum InstallResult
    {
        /// <summary>
        /// Product installed successfully.
        /// </summary>
        Success,

        /// <summary>
        /// Installation of product failed.
        /// </summary>
        Fail,

        /// <summary>
        /// Product not installed because installation had not been attempted.
        /// </summary>
        NotAttempted,

        /// <summary>
        /// Product not installed because user pressed cancel before it was attempted.
        /// </summary>
        Aborted,

        Superseded,

        Failure = Fail
    }
}
