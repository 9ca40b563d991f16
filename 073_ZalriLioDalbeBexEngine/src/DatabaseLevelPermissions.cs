using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The database-level permissions (GRANT CONNECT, GRANT CREATE TABLE ...) a user or role holds:
    /// one statement type per action.
    /// </summary>
    public sealed class DatabaseLevelPermissions : IEnumerable<DatabaseLevelPermission>
    {
        private readonly Dictionary<DatabaseLevelPermissionAction, PermissionStatementType> m_Permissions;

        internal DatabaseLevelPermissions()
        {
            m_Permissions = new Dictionary<DatabaseLevelPermissionAction, PermissionStatementType>();
        }

        internal DatabaseLevelPermissions(Dictionary<DatabaseLevelPermissionAction, PermissionStatementType> permissions)
        {
            m_Permissions = permissions;
        }

        internal DatabaseLevelPermissions(NullableBinaryReader reader)
            : this()
        {
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var action = new DatabaseLevelPermissionAction(reader.ReadString());
                m_Permissions[action] = (PermissionStatementType)reader.ReadByte();
            }
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(m_Permissions.Count);
            foreach (var permission in m_Permissions)
            {
                writer.Write(permission.Key.ActionString);
                writer.Write((byte)permission.Value);
            }
        }

        /// <summary>
        /// A later statement on the same action replaces the earlier one, as on the server.
        /// </summary>
        internal void Set(DatabaseLevelPermissionAction action, PermissionStatementType type)
        {
            if (type == PermissionStatementType.Revoke)
                m_Permissions.Remove(action);
            else
                m_Permissions[action] = type;
        }

        public int Count
        {
            get { return m_Permissions.Count; }
        }

        /// <summary>
        /// The same statement on the same actions. With IgnorePermissions all are equal.
        /// </summary>
        public bool Equals(DatabaseLevelPermissions other, Options options)
        {
            if (options.AreAllEnabled(Options.IgnorePermissions))
                return true;
            if (other == null || other.m_Permissions.Count != m_Permissions.Count)
                return false;
            foreach (var permission in m_Permissions)
            {
                PermissionStatementType otherType;
                if (!other.m_Permissions.TryGetValue(permission.Key, out otherType) || otherType != permission.Value)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The statements of a new principal: every permission it holds. Returns whether any
        /// statement was added.
        /// </summary>
        internal bool GetSQL(IDatabaseObject principal, ISqlSectionBuilder sqlBuilder, Options options, bool isNew)
        {
            if (options.AreAllEnabled(Options.IgnorePermissions))
                return false;
            bool added = false;
            foreach (var permission in m_Permissions.OrderBy(p => p.Key.ActionString))
            {
                AddStatement(principal, sqlBuilder, permission.Key, permission.Value);
                added = true;
            }
            return added;
        }

        /// <summary>
        /// The statements that turn the target's permissions into these: changed and new ones,
        /// and a REVOKE for each the target has and these lack.
        /// </summary>
        internal bool GetSQL(IDatabaseObject principal, ISqlSectionBuilder sqlBuilder, DatabaseLevelPermissions target)
        {
            bool added = false;
            foreach (var permission in m_Permissions.OrderBy(p => p.Key.ActionString))
            {
                PermissionStatementType targetType = default(PermissionStatementType);
                if (target != null && target.m_Permissions.TryGetValue(permission.Key, out targetType) && targetType == permission.Value)
                    continue;
                if (target != null && targetType == PermissionStatementType.GrantWithGrant)
                    AddStatement(principal, sqlBuilder, permission.Key, PermissionStatementType.RevokeGrantOption);
                AddStatement(principal, sqlBuilder, permission.Key, permission.Value);
                added = true;
            }
            if (target != null)
            {
                foreach (var permission in target.m_Permissions.OrderBy(p => p.Key.ActionString))
                {
                    if (m_Permissions.ContainsKey(permission.Key))
                        continue;
                    AddStatement(principal, sqlBuilder, permission.Key, PermissionStatementType.Revoke);
                    added = true;
                }
            }
            return added;
        }

        private static void AddStatement(IDatabaseObject principal, ISqlSectionBuilder sqlBuilder, DatabaseLevelPermissionAction action, PermissionStatementType type)
        {
            var grantee = Utils.EncloseInSquareBrackets(principal.Name);
            string sql;
            switch (type)
            {
                case PermissionStatementType.GrantWithGrant:
                    sql = "GRANT " + action.ActionString + " TO " + grantee + " WITH GRANT OPTION";
                    break;
                case PermissionStatementType.Deny:
                    sql = "DENY " + action.ActionString + " TO " + grantee;
                    break;
                case PermissionStatementType.Revoke:
                    sql = "REVOKE " + action.ActionString + " FROM " + grantee;
                    break;
                case PermissionStatementType.RevokeGrantOption:
                    sql = "REVOKE GRANT OPTION FOR " + action.ActionString + " FROM " + grantee + " CASCADE";
                    break;
                default:
                    sql = "GRANT " + action.ActionString + " TO " + grantee;
                    break;
            }
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(sql, BatchType.DataDefinition, ObjectType.Permission));
        }

        public IEnumerator<DatabaseLevelPermission> GetEnumerator()
        {
            return m_Permissions.Select(p => new DatabaseLevelPermission(null, p.Value, p.Key)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
