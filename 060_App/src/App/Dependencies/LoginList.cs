using System.Collections;
using ZalriLio.Util;

namespace App.Dependencies
{
    /// <summary>
    /// Ordered list of logins that does not remove duplicates; the Add methods never check whether
    /// the pair is already present.
    /// </summary>
    internal class LoginList : IEnumerable, ILoginCollection
    {
        private readonly ArrayList logins = new ArrayList();

        /// <summary>
        /// Returns the number of credentials in the collection
        /// </summary>
        public virtual int Count
        {
            get => logins.Count;
        }

        public IEnumerator GetEnumerator()
        {
            return logins.GetEnumerator();
        }

        public virtual ILoginCredentials this[int index] {
            get => (ILoginCredentials)logins[index];
        }

        /// <summary>
        /// Clears the loginCredentials within the underlying collection
        /// </summary>
        public virtual void Clear()
        {
            logins.Clear();
        }

        /// <summary>
        /// Adds the database login object to the end of the list
        /// </summary>
        /// <param name="login">The login to add</param>
        public virtual void Add(ILoginCredentials login)
        {
            logins.Add(login);
        }

        /// <summary>
        /// Adds a login with the given information to the collection.
        /// </summary>
        [DoNotCaptureVariables]
        public virtual ILoginCredentials Add(
            string instance, 
            string database, 
            bool useIntegratedSecurity, 
            string userName, 
            string password, 
            bool enabled)
        {
            ILoginCredentials login = new Login(instance, database, useIntegratedSecurity, userName, password, enabled);
            logins.Add(login);
            return login;
        }

        /// <summary>
        /// Determines whether the collection contains the database
        /// </summary>
        /// <param name="i">The database's instance</param>
        /// <param name="d">The database name</param>
        /// <returns>True is the database is in the enabled credential list.
        /// False otherwise</returns>
        public virtual bool ContainsEnabledLogin(string i, string d)
        {
            foreach (ILoginCredentials login in logins)
            {
                if (login.Instance == i && login.Database == d && login.Enabled)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Copies the selected logins to this login set
        /// If there is already a login to a particular
        /// database, the login properties are copied to it,
        /// otherwise the database and its credentials are added.
        /// </summary>
        [DoNotCaptureVariables]
        public virtual void MergeLogins(ILoginCollection dbLogins)
        {
            if (dbLogins == null)
            {
                return;
            }

            foreach (ILoginCredentials loginCredentials in dbLogins)
            {
                bool flag = false;
                foreach (ILoginCredentials login in logins)
                {
                    // Matching uses ordinal, case-sensitive equality of instance and database, so
                    // names that differ only in case are added as new entries.
                    if (login.Instance == loginCredentials.Instance &&
                        login.Database == loginCredentials.Database)
                    {
                        login.UseIntegratedSecurity = loginCredentials.UseIntegratedSecurity;
                        login.UserName = loginCredentials.UserName;
                        login.Password = loginCredentials.Password;
                        // Enabled is combined with OR, so a merge can enable a login but never
                        // disable one.
                        login.Enabled = loginCredentials.Enabled || login.Enabled;
                        flag = true;
                    }
                }

                if (!flag)
                {
                    // Goes through the virtual Add, so ProjectLogins stores a ProjectDatabase
                    // here.
                    Add(loginCredentials.Instance, loginCredentials.Database, loginCredentials.UseIntegratedSecurity,
                        loginCredentials.UserName, loginCredentials.Password, loginCredentials.Enabled);
                }
            }
        }

        /// <summary>
        /// Unlike ContainsEnabledLogin, the security mode must match exactly and the enabled flag
        /// is not looked at.
        /// </summary>
        public virtual ILoginCredentials FindLogin(string instance, string database, bool useIntegratedSecurity)
        {
            foreach (ILoginCredentials login in logins)
            {
                if (login.Instance == instance && login.Database == database &&
                    login.UseIntegratedSecurity == useIntegratedSecurity)
                {
                    return login;
                }
            }

            return null;
        }
    }
}
