namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    /// <summary>
    /// How a connection logs in (027's ConnectionProperties.AuthenticationType), with the name the
    /// log shows. Written from its one reader, DependenciesAvailabilityChecker; it belongs beside
    /// ConnectionProperties in 027.
    /// </summary>
    public sealed class AuthenticationType
    {
        public static readonly AuthenticationType WindowsAuthentication = new AuthenticationType("Windows Authentication");
        public static readonly AuthenticationType SqlPassword = new AuthenticationType("SQL Server Authentication");
        public static readonly AuthenticationType ActiveDirectoryPassword = new AuthenticationType("Active Directory - Password");
        public static readonly AuthenticationType ActiveDirectoryIntegrated = new AuthenticationType("Active Directory - Integrated");
        public static readonly AuthenticationType ActiveDirectoryUniversal = new AuthenticationType("Active Directory - Universal with MFA");

        private AuthenticationType(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
