/*
 * Holds the connection details for one database login: server instance, database name, security
 * mode, user name, password and an enabled flag. A new instance starts disabled, with integrated
 * security on and empty strings elsewhere, and every property reads and writes its backing field
 * with no checks, so callers such as the merge in the login list can overwrite any of them freely.
 */
using ZalriLio.Util;

namespace App.Dependencies
{
    internal class Login : ILoginCredentials
    {
        private bool enabled = false;
        [DoNotCapture]
        private string password = string.Empty;
        [DoNotCapture]
        private string userName = string.Empty;
        private string instance = string.Empty;
        private string database = string.Empty;

        /// <summary>
        /// Starts true, so a login built with the parameterless constructor uses integrated
        /// security until told otherwise.
        /// </summary>
        private bool useIntegratedSecurity = true;

        public Login()
        {
        }

        [DoNotCaptureVariables]
        public Login(
            string i,
            string d,
            bool b,
            string u,
            string p,
            bool e)
        {
            Instance = i;
            Database = d;
            UseIntegratedSecurity = b;
            // Writing the fields directly gives the same result as the UserName and Password
            // setters, because those setters only assign.
            userName = u;
            password = p;
            Enabled = e;
        }

        /// <summary>
        /// Integrated-security form: forces the flag to true and clears both credential strings, so
        /// no stale user name or password goes with the login.
        /// </summary>
        [DoNotCaptureVariables]
        public Login(
            string i,
            string d,
            bool e)
        {
            Instance = i;
            Database = d;
            UseIntegratedSecurity = true;
            userName = string.Empty;
            password = string.Empty;
            Enabled = e;
        }

        /// <summary>
        /// The server name
        /// </summary>
        public string Instance
        {
            get => instance;
            set => instance = value;
        }

        /// <summary>
        /// The name of the Database
        /// </summary>
        public string Database
        {
            get => database;
            set => database = value;
        }

        /// <summary>
        /// True if this login uses integrated security
        /// </summary>
        public bool UseIntegratedSecurity
        {
            get => useIntegratedSecurity;
            set => useIntegratedSecurity = value;
        }

        /// <summary>
        /// The user name for non-windows authentication
        /// </summary>
        public string UserName {
            [DoNotCaptureVariables]
            get => userName;
            [DoNotCaptureVariables]
            set => userName = value;
        }

        /// <summary>
        /// The password for non-windows authentication
        /// </summary>
        public string Password {
            [DoNotCaptureVariables]
            get => password;
            [DoNotCaptureVariables]
            set => password = value;
        }

        public bool Enabled
        {
            get => enabled;
            set => enabled = value;
        }
    }
}
