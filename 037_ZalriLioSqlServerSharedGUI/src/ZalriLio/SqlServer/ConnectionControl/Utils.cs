namespace ZalriLio.SqlServer.ConnectionControl.Utils
{
    /// <summary>
    /// How the connection control logs in to SQL Server. Each kind says whether it needs a user
    /// name and a password; there is one instance of each, so they compare by reference.
    /// </summary>
    public sealed class AuthenticationType
    {
        public static readonly AuthenticationType WindowsAuthentication = new AuthenticationType("Windows Authentication", false, false);
        public static readonly AuthenticationType SqlServerAuthentication = new AuthenticationType("SQL Server Authentication", true, true);
        public static readonly AuthenticationType AzureADIntegratedAuthentication = new AuthenticationType("Azure Active Directory Integrated", false, false);
        public static readonly AuthenticationType AzureADPasswordAuthentication = new AuthenticationType("Azure Active Directory Password", true, true);
        public static readonly AuthenticationType AzureADUniversalWithMfaAuthentication = new AuthenticationType("Azure Active Directory Universal with MFA", true, false);

        private AuthenticationType(string displayName, bool usernameRequired, bool passwordRequired)
        {
            DisplayName = displayName;
            UsernameRequired = usernameRequired;
            PasswordRequired = passwordRequired;
        }

        public string DisplayName { get; }

        public bool UsernameRequired { get; }

        public bool PasswordRequired { get; }

        public override string ToString() => DisplayName;
    }
}

namespace ZalriLio.SqlServer.ConnectionControl.Utils
{
    /// <summary>View models for the XAML designer, which has no controller factory.</summary>
    public static class DesignTimeUtils
    {
        public static ViewModels.ILiveViewModel CreateILiveViewModel() => new ViewModels.LiveViewModel();
    }
}
