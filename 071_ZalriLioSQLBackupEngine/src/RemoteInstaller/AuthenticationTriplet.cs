namespace ZalriLio.SQLBackup.Engine.RemoteInstaller
{
    /// <summary>
    /// The credentials a remote install connects with: user name, password and domain.
    /// </summary>
    public class AuthenticationTriplet
    {
        private readonly string m_UserName;
        private readonly string m_Password;
        private readonly string m_Domain;

        public AuthenticationTriplet(string userName, string password, string domain)
        {
            m_UserName = userName;
            m_Password = password;
            m_Domain = domain;
        }

        public string UserName
        {
            get { return m_UserName; }
        }

        public string Password
        {
            get { return m_Password; }
        }

        public string Domain
        {
            get { return m_Domain; }
        }
    }
}
