using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    /// <summary>
    /// Users read from script files: the CREATE LOGIN statements seen so far (by login name, so a
    /// user can be linked to its login), users added by sp_adduser, and the CONNECT permission a
    /// new user holds.
    /// </summary>
    internal sealed class UserFromFolderFactory
    {
        private readonly Database m_Database;
        private readonly Options m_Options;

        public UserFromFolderFactory(Database database, Options options)
        {
            m_Database = database;
            m_Options = options;
            LoginsHistory = new Dictionary<string, LoginInfo>(database.CaseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
        }

        public Dictionary<string, LoginInfo> LoginsHistory { get; private set; }

        /// <summary>
        /// sp_adduser: the user is named as in the database, or after its login when no name is
        /// given; its default schema is its own name, and it joins the role given, when that role
        /// has been read.
        /// </summary>
        public void AddUser(string nameInDb, string loginName, string roleName, ScriptSource scriptSource)
        {
            var name = string.IsNullOrEmpty(nameInDb) ? loginName : nameInDb;
            if (string.IsNullOrEmpty(name))
                return;
            var user = new User(name, m_Database.CaseSensitive)
            {
                Database = m_Database,
                UserType = name.Contains("\\") || (loginName != null && loginName.Contains("\\")) ? UserType.WindowsUser : UserType.SqlUser,
                LoginName = loginName,
                DefaultSchema = name,
                ScriptSource = scriptSource
            };
            SetDefaultConnectPermission(user);
            m_Database.Users.AddIfNotExists(user);
            if (!string.IsNullOrEmpty(roleName))
            {
                var role = m_Database.Roles[roleName];
                if (role != null && !role.Members.ContainsKey(user.Name))
                    role.Members.Add(m_Database.Users[name]);
            }
        }

        /// <summary>
        /// A user made in a database is granted CONNECT to it.
        /// </summary>
        public void SetDefaultConnectPermission(User user)
        {
            user.DatabaseLevelPermissions.Set(DatabaseLevelPermissionAction.Connect, PermissionStatementType.Grant);
        }
    }
}
