/*
 * Classifies connection properties as using Azure Active Directory authentication by checking the
 * authentication method and the supplied credentials.
 */
using ZalriLio.SharedSSMS;
using ZalriLio.SharedSSMS.Interface;

namespace ZalriLio.SQLPrompt.CommonUI.Utils.ConnectionUtils
{
    public static class AzureConnectionUtils
    {
        /// <summary>
        /// Check if a connection string uses Azure Active Directory Authentication.
        /// </summary>
        /// <seealso href="https://learn.microsoft.com/en-us/sql/connect/ado-net/sql/azure-active-directory-authentication?view=sql-server-ver16#connection-string-keywords">Public documentation</seealso>
        public static bool UsesAzureActiveDirectoryAuthentication(IConnectionProperties connectionProperties)
        {
            // First case: no integrated security, method WindowsAuthentication and no password;
            // for example IntegratedSecurity false, WindowsAuthentication and an empty password
            // gives true whatever else is set.
            var isAzureActiveDirectoryAuth1 = !connectionProperties.IntegratedSecurity &&
                AuthenticationMethod.WindowsAuthentication == connectionProperties.AuthenticationMethod &&
                string.IsNullOrEmpty(connectionProperties.Password);
            // The other two cases need only the method to equal one of these enum values;
            // credentials are ignored.
            var isAzureActiveDirectoryAuth2 = (AuthenticationMethod.AzureActiveDirectoryAuth2 == connectionProperties.AuthenticationMethod);
            var isAzureActiveDirectoryAuth3 = (AuthenticationMethod.AzureActiveDirectoryAuth3 == connectionProperties.AuthenticationMethod);

            var isAzureActiveDirectoryAuth = isAzureActiveDirectoryAuth1 || isAzureActiveDirectoryAuth2 || isAzureActiveDirectoryAuth3;
            return isAzureActiveDirectoryAuth;
        }
    }
}
