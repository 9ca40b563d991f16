namespace ZalriLio.Installer.Model.Interfaces
{
    /// <summary>
    ///     Define a product for the installer to use.
    /// </summary>
    public interface IInstaller
    {
        /// <summary>
        /// Title and licence text of the installer; the licence is returned as raw bytes.
        /// </summary>
        string GetTitle();
        byte[] GetEulaAsBytes();
    }
}
