/*
 * A login list whose six-argument Add creates a ProjectDatabase instead of a plain Login, so the
 * logins it holds are ones that can be written out as project XML. Collection initializers on this
 * type go through that override.
 */
using System.Collections;
using App.Dependencies;
using ZalriLio.Util;

namespace App.ProjectDialogs
{
    internal class ProjectLogins : LoginList, IEnumerable, ILoginCollection
    {
        public ILoginCredentials this[int index] {
            get => base[index];
        }

        public override void Add(ILoginCredentials login)
        {
            base.Add(login);
        }

        [DoNotCaptureVariables]
        public override ILoginCredentials Add(
            string instance, 
            string database, 
            bool useIntegratedSecurity, 
            string userName,
            string password, 
            bool enabled)
        {
            var projectDatabase = new ProjectDatabase(instance, database, useIntegratedSecurity, userName, password, enabled);
            // The cast picks the single-argument Add overload instead of recursing into this one.
            this.Add((ILoginCredentials)projectDatabase);
            return projectDatabase;
        }
    }
}
