namespace ZalriLio.Client.ActivationPluginShim.Providers
{
    /// <summary>
    /// The account the program runs as: its user name and domain.
    /// </summary>
    public interface IWindowsUserProvider
    {
        string GetUserName();

        string GetDomainName();
    }
}
