namespace ZalriLio.SharedSSMS.Interface
{
    /// <summary>
    /// How a studio connection logs in.
    /// </summary>
    public enum AuthenticationMethod
    {
        WindowsIntegrated,
        SqlServerAuthentication,
        ActiveDirectoryPassword,
        ActiveDirectoryIntegrated
    }
}
