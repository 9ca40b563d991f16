using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using AstPermissionStatementType = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.PermissionStatementType;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>
    /// GRANT, DENY and REVOKE statements read from script files. A permission on an object that is
    /// already read is set at once; the others are kept and applied once every file is read.
    /// </summary>
    internal sealed class PermissionsProcessor
    {
        private readonly Database m_Database;
        private readonly ScriptDatabaseInformation m_DBInfo;
        private readonly List<KeyValuePair<GrantOrRevoke, FileInfo>> m_PermissionASTs;

        public PermissionsProcessor(Database database, ScriptDatabaseInformation dbInfo, List<KeyValuePair<GrantOrRevoke, FileInfo>> permissionASTs)
        {
            m_Database = database;
            m_DBInfo = dbInfo;
            m_PermissionASTs = permissionASTs;
        }

        public void Add(KeyValuePair<GrantOrRevoke, FileInfo> permission)
        {
            m_PermissionASTs.Add(permission);
        }

        /// <summary>
        /// Sets the statement's permissions on its securable for each grantee. False when the
        /// securable is not (yet) in the model; with reportMissing false the caller drops it.
        /// </summary>
        public bool TryProcessObjectLevelPermission(GrantOrRevoke statement, FileInfo fileInfo, bool reportMissing)
        {
            var name = statement.Securable;
            if (name == null)
                return false;
            var securable = FindSecurable(statement.SecurableClass, name.Schema ?? m_DBInfo.DefaultOwner, name.Object);
            if (securable == null)
                return false;
            var type = GetStatementType(statement.StatementType);
            var permissionNames = statement.IsAllPrivileges
                ? new[] { "ALL" }
                : statement.Permissions.OfType<PermissionGroup>().Select(p => p.Permission.ToUpperInvariant()).ToArray();
            foreach (var principal in statement.GrantedTo)
                foreach (var permissionName in permissionNames)
                    securable.Permissions.Add(principal, new PermissionLevel(permissionName), type);
            // Where the statement stands, so a folder synchronization can rewrite or remove it.
            (securable as ScriptableDatabaseObject)?.ScriptSource?.PermissionsSources.Add(new ScriptSource(fileInfo, statement.TreeStart, statement.TreeEnd));
            return true;
        }

        /// <summary>
        /// The kept statements whose securable was read in a later file.
        /// </summary>
        public void ProcessPermissions()
        {
            foreach (var permission in m_PermissionASTs)
                TryProcessObjectLevelPermission(permission.Key, permission.Value, false);
        }

        /// <summary>
        /// A schema (SCHEMA::) by its bare name, a type (TYPE::) among the user-defined types, an
        /// object (OBJECT:: or no class) among the tables, views, procedures and functions; a
        /// securable of another class is not looked up.
        /// </summary>
        private IHasPermissions FindSecurable(PermissionClass securableClass, string owner, string name)
        {
            if (securableClass == PermissionClass.Schema)
                return m_Database.Schemas[null, name];
            if (securableClass == PermissionClass.Type)
                return m_Database.UserDefinedTypes[owner, name];
            if (securableClass != PermissionClass.Object && securableClass != PermissionClass.ObjectNotSpecified)
                return null;
            return (IHasPermissions) m_Database.Tables[owner, name]
                   ?? (IHasPermissions) m_Database.Views[owner, name]
                   ?? (IHasPermissions) m_Database.StoredProcedures[owner, name]
                   ?? m_Database.Functions[owner, name];
        }

        private static PermissionStatementType GetStatementType(AstPermissionStatementType type)
        {
            switch (type)
            {
                case AstPermissionStatementType.Grant:
                    return PermissionStatementType.Grant;
                case AstPermissionStatementType.GrantWithGrant:
                    return PermissionStatementType.GrantWithGrant;
                case AstPermissionStatementType.Deny:
                    return PermissionStatementType.Deny;
                default:
                    return PermissionStatementType.Revoke;
            }
        }
    }
}
