namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// How a live database source logs in. The second names are those the connection screens of
    /// other versions use for the same values.
    /// </summary>
    public enum AuthenticationType
    {
        Windows,
        Sql,
        ActiveDirectoryIntegrated,
        ActiveDirectoryPassword,
        ActiveDirectoryInteractive,

        WindowsAuthentication = Windows,
        SqlServerAuthentication = Sql,
        Server = Sql,
        SQLServer = Sql,
        AzureADIntegratedAuthentication = ActiveDirectoryIntegrated,
        AzureADPasswordAuthentication = ActiveDirectoryPassword,
        AzureADUniversalWithMfaAuthentication = ActiveDirectoryInteractive
    }
}
