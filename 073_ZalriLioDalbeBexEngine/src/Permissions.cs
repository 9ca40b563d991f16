using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object on which permissions can be granted, denied or revoked.
    /// </summary>
    public interface IHasPermissions : IDatabaseObject
    {
        Permissions Permissions { get; }
    }

    /// <summary>
    /// One permission statement on a securable: GRANT, DENY (or GRANT WITH GRANT OPTION) of one
    /// action to one principal, on the whole object or on some of its columns.
    /// </summary>
    public sealed class Permission
    {
        internal Permission(IHasPermissions securable, string principal, PermissionLevel permissionLevel, PermissionStatementType statementType, IList<IField> fields = null)
        {
            Securable = securable;
            Principal = principal;
            PermissionLevel = permissionLevel;
            StatementType = statementType;
            Fields = fields ?? new List<IField>();
        }

        public IHasPermissions Securable { get; internal set; }

        public string Principal { get; }

        public PermissionLevel PermissionLevel { get; }

        public PermissionStatementType StatementType { get; }

        /// <summary>
        /// The columns the statement names; empty for a statement on the whole object.
        /// </summary>
        public IList<IField> Fields { get; internal set; }

        /// <summary>
        /// The statement that turns the target's state into the source's: nothing when they agree,
        /// a revoke when the source has no statement, the revoke of the grant option when only that
        /// differs, else the source's statement.
        /// </summary>
        internal static PermissionStatementType GetRequiredPermissionAlterAction(PermissionStatementType source, PermissionStatementType target)
        {
            if (source == target)
                return PermissionStatementType.None;
            if (source == PermissionStatementType.None)
                return PermissionStatementType.Revoke;
            if (source == PermissionStatementType.Grant && target == PermissionStatementType.GrantWithGrant)
                return PermissionStatementType.RevokeGrantOption;
            return source;
        }

        internal static string StatementKeyword(PermissionStatementType type)
        {
            switch (type)
            {
                case PermissionStatementType.Grant:
                case PermissionStatementType.GrantWithGrant:
                    return "GRANT";
                case PermissionStatementType.Deny:
                    return "DENY";
                default:
                    return "REVOKE";
            }
        }
    }

    /// <summary>
    /// The permission statements on one securable (its <see cref="Parent"/>).
    /// </summary>
    public class Permissions : IEnumerable<Permission>
    {
        private readonly List<Permission> m_Permissions = new List<Permission>();

        // Snapshots store column names; the columns are found again once the parent is known.
        private List<List<string>> m_FieldNamesFromSnapshot;

        internal Permissions(IHasPermissions parent)
        {
            Parent = parent;
        }

        internal Permissions(NullableBinaryReader reader)
        {
            int count = reader.ReadInt32();
            m_FieldNamesFromSnapshot = new List<List<string>>(count);
            for (int i = 0; i < count; i++)
            {
                var principal = reader.ReadString();
                var level = new PermissionLevel(reader.ReadString());
                var type = (PermissionStatementType)reader.ReadByte();
                int fieldCount = reader.ReadInt32();
                var fieldNames = new List<string>(fieldCount);
                for (int j = 0; j < fieldCount; j++)
                    fieldNames.Add(reader.ReadString());
                m_Permissions.Add(new Permission(null, principal, level, type));
                m_FieldNamesFromSnapshot.Add(fieldNames);
            }
        }

        public IHasPermissions Parent { get; private set; }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(m_Permissions.Count);
            foreach (var permission in m_Permissions)
            {
                writer.Write(permission.Principal);
                writer.Write(permission.PermissionLevel.ActionString);
                writer.Write((byte)permission.StatementType);
                writer.Write(permission.Fields.Count);
                foreach (var field in permission.Fields)
                    writer.Write(field.Name);
            }
        }

        /// <summary>
        /// Snapshots do not store the securable, so it and the named columns are restored once the
        /// parent is known.
        /// </summary>
        internal void PatchUpAfterDeserialization(IHasPermissions parent)
        {
            Parent = parent;
            for (int i = 0; i < m_Permissions.Count; i++)
            {
                m_Permissions[i].Securable = parent;
                if (m_FieldNamesFromSnapshot != null && m_FieldNamesFromSnapshot[i].Count > 0)
                {
                    var fields = FieldsOf(parent);
                    m_Permissions[i].Fields = m_FieldNamesFromSnapshot[i]
                        .Select(name => fields?.FirstOrDefault(f => Utils.GetStringComparer(parent.Database != null && parent.Database.CaseSensitive).Equals(f.Name, name)))
                        .Where(f => f != null)
                        .ToList();
                }
            }
            m_FieldNamesFromSnapshot = null;
        }

        private static IEnumerable<IField> FieldsOf(IHasPermissions parent)
        {
            var viewOrTable = parent as ViewTableSuperClass;
            return viewOrTable != null ? viewOrTable.Fields.Cast<IField>() : null;
        }

        public virtual void Add(Permission permission)
        {
            if (permission.Securable == null)
                permission.Securable = Parent;
            m_Permissions.Add(permission);
        }

        internal void Add(string principal, PermissionLevel level, PermissionStatementType type, IList<IField> fields = null)
        {
            Add(new Permission(Parent, principal, level, type, fields));
        }

        /// <summary>
        /// Whether the principal is a role of the database (public, a fixed role or one the
        /// database defines) rather than a user.
        /// </summary>
        internal static bool IsRole(Database database, string principal)
        {
            if (principal == null)
                return false;
            if (string.Equals(principal, "public", StringComparison.OrdinalIgnoreCase) || principal.StartsWith("db_", StringComparison.OrdinalIgnoreCase))
                return true;
            return database != null && database.Roles != null && database.Roles[Utils.EncloseInSquareBrackets(principal)] != null;
        }

        public bool Equals(Permissions target, Options options)
        {
            return !CompareWith(target, new ComparisonContext(options)).Any();
        }

        internal IEnumerable<EqualityDifference> CompareWith(Permissions target, ComparisonContext context)
        {
            if (context.Options.AreAllEnabled(Options.IgnorePermissions))
                return Enumerable.Empty<EqualityDifference>();
            return new PermissionsComparison(this, target, context.Options).CompareWith().ToList();
        }

        /// <summary>
        /// The statements that give the target the source's permissions (or, without a target,
        /// this object's permissions), one batch per principal, action and column set.
        /// </summary>
        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options, Permissions target, bool includeFullText, bool includeOthers, string principalFilter, IFeatureChecker targetFeatures, ref bool sqlChanged)
        {
            if (options.AreAllEnabled(Options.IgnorePermissions))
                return;
            var comparison = new PermissionsComparison(this, target, options);
            foreach (var user in comparison.Users.ToList())
            {
                if (principalFilter != null && !Utils.GetStringComparer(false).Equals(principalFilter, user))
                    continue;
                foreach (var level in comparison.PermissionLevels.ToList())
                {
                    bool fullText = level.Equals(new PermissionLevel("VIEW CHANGE TRACKING")) || level.Equals(new PermissionLevel("REFERENCES")) && Parent is FullTextCatalog;
                    if (fullText ? !includeFullText : !includeOthers)
                        continue;
                    var columns = ColumnsWithPermissions(target).ToList();
                    foreach (var field in new IField[] { null }.Concat(columns))
                    {
                        var statement = comparison.WorkRequired(user, field, level);
                        if (statement == PermissionStatementType.None)
                            continue;
                        sqlBuilder.AddBatch(new ArbitrarySqlStatement(StatementSql(statement, level, field, user), BatchType.DataDefinition, ObjectType.Permission));
                        sqlChanged = true;
                    }
                }
            }
        }

        private IEnumerable<IField> ColumnsWithPermissions(Permissions target)
        {
            var all = m_Permissions.SelectMany(p => p.Fields);
            if (target != null)
                all = all.Concat(target.m_Permissions.SelectMany(p => p.Fields));
            var seen = new HashSet<string>(Utils.GetStringComparer(false));
            foreach (var field in all)
            {
                if (seen.Add(field.Name))
                    yield return field;
            }
        }

        private string StatementSql(PermissionStatementType statement, PermissionLevel level, IField field, string principal)
        {
            var sql = new StringBuilder();
            sql.Append(statement == PermissionStatementType.RevokeGrantOption ? "REVOKE GRANT OPTION FOR" : Permission.StatementKeyword(statement));
            sql.Append(' ');
            sql.Append(level.ActionString);
            sql.Append(" ON ");
            var authorization = Parent as IHasAuthorization;
            if (authorization != null && !string.IsNullOrEmpty(authorization.AlterAuthorizationClassType))
            {
                sql.Append(authorization.AlterAuthorizationClassType);
                sql.Append("::");
            }
            sql.Append(Parent.FullyQualifiedName);
            if (field != null)
            {
                sql.Append(" (");
                sql.Append(Utils.EncloseInSquareBrackets(field.Name));
                sql.Append(')');
            }
            sql.Append(" TO ");
            sql.Append(Utils.EncloseInSquareBrackets(principal));
            if (statement == PermissionStatementType.GrantWithGrant)
                sql.Append(" WITH GRANT OPTION");
            if (statement == PermissionStatementType.RevokeGrantOption)
                sql.Append(" CASCADE");
            return sql.ToString();
        }

        /// <summary>
        /// Adds a "Permissions" region holding the statements that grant this object's
        /// permissions, when it has any.
        /// </summary>
        internal void ScriptObjectPermissions(StringWriter writer, Regions regions, Options options, IFeatureChecker targetFeatures)
        {
            regions.AddRange(ScriptObjectPermissions(options, targetFeatures));
        }

        internal IEnumerable<Region> ScriptObjectPermissions(Options options, IFeatureChecker targetFeatures)
        {
            if (!m_Permissions.Any() || options.AreAllEnabled(Options.IgnorePermissions))
                return Enumerable.Empty<Region>();
            var writer = new StringWriter(options, targetFeatures);
            bool changed = false;
            GetSql(writer, options, null, true, true, null, targetFeatures, ref changed);
            var sql = writer.ToString();
            return string.IsNullOrEmpty(sql) ? Enumerable.Empty<Region>() : new[] { new Region("Permissions", sql) };
        }

        public IEnumerator<Permission> GetEnumerator()
        {
            return m_Permissions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
