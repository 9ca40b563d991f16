/*
 * Supplies credentials for source control authentication by showing a modal credentials window,
 * prefilled with the repository description and the initial user name. Only a dialog result of
 * true returns the entered user name and password. A false or null result sets both outputs to
 * null and returns false.
 */
using ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View;
using ZalriLio.SqlSourceControl.Client;

namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    internal class SOCCompareCallbacks : IAuthenticationCallbacks
    {
        public bool TryGetAuthentication(string serverDescription, string initialUserName, out string userName,
            out string password)
        {
            var viewModel = new SOCCredentialsEntryViewModel()
            {
                RepoDescription = serverDescription,
                Username = initialUserName
            };

            if (new SOCCredentialsWindow() { DataContext = viewModel }.ShowDialog() == true)
            {
                userName = viewModel.Username;
                password = viewModel.Password;
                return true;
            }
            else
            {
                userName = password = null;
                return false;
            }
        }
    }
}
