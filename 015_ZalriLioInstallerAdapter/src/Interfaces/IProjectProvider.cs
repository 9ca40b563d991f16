namespace ZalriLio.Installer.Adapter.Interfaces
{
    /// <summary>
    /// Gives the bundle project the installer offers: its products, title and EULA.
    /// </summary>
    public interface IProjectProvider
    {
        Project GetProject();
    }
}
