using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A database role or application role, its owner and its members.
    /// </summary>
    public sealed class Role : DatabaseObjectWithAuthorizationAndExtendedProperties, IPatchUpAfterDeserialization, ISqlComparable, IOwner
    {
        internal Role(string name, bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Name = name;
            Members = new Members(caseSensitive);
            DatabaseLevelPermissions = new DatabaseLevelPermissions();
            Permissions = new Permissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal Role(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            AppRole = reader.ReadBoolean();
            DefaultSchema = reader.ReadString();
            DatabaseLevelPermissions = new DatabaseLevelPermissions(reader);
            Members = new Members(CaseSensitive);
            int memberCount = reader.ReadInt32();
            m_MemberNamesFromDeserialization = new List<string>(memberCount);
            for (int i = 0; i < memberCount; i++)
                m_MemberNamesFromDeserialization.Add(reader.ReadString());
            Permissions = new Permissions(reader);
            ExtendedProperties = new ExtendedProperties(reader);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(CaseSensitive);
            writer.Write(AppRole);
            writer.Write(DefaultSchema);
            DatabaseLevelPermissions.Serialize(writer);
            writer.Write(Members.Count);
            foreach (IOwner member in Members)
                writer.Write(member.FullyQualifiedName);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.Role; }
        }

        public override string AlterAuthorizationClassType
        {
            get { return "ROLE"; }
        }

        public bool AppRole { get; internal set; }

        /// <summary>The public role and the fixed database roles, which every database has.</summary>
        public bool IsSystemObject => s_SystemRoles.Contains(Name, Utils.GetStringComparer(false));

        private static readonly string[] s_SystemRoles =
        {
            "public", "db_owner", "db_accessadmin", "db_securityadmin", "db_ddladmin", "db_backupoperator",
            "db_datareader", "db_datawriter", "db_denydatareader", "db_denydatawriter"
        };

        public string DefaultSchema { get; internal set; }

        /// <summary>
        /// Principals are named without brackets (DATABASE_PRINCIPAL_ID(N'name'), users["name"]).
        /// </summary>
        public override string FullyQualifiedName
        {
            get { return Name; }
        }

        private List<string> m_MemberNamesFromDeserialization;

        /// <summary>
        /// The users and roles in the role.
        /// </summary>
        public Members Members { get; private set; }

        public DatabaseLevelPermissions DatabaseLevelPermissions { get; private set; }

        private string MemberNamesText
        {
            get { return string.Join(", ", Members.Select(m => m.FullyQualifiedName).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray()); }
        }

        /// <summary>
        /// Finds the members named in the snapshot; runs once all users and roles are read.
        /// </summary>
        internal void PatchUpAfterDeserialization2(Database database)
        {
            if (m_MemberNamesFromDeserialization == null)
                return;
            foreach (var memberName in m_MemberNamesFromDeserialization)
            {
                IOwner member = database.Users[memberName];
                if (member == null)
                    member = database.Roles[memberName];
                if (member != null)
                    Members.AddIfNotExists(member);
            }
            m_MemberNamesFromDeserialization = null;
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as Role;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((Role)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Role other, ComparisonContext context)
        {
            var options = context.Options;
            if (!options.AreAllEnabled(Options.IgnoreOwners) && !Utils.IdenticalStrings(Owner, other.Owner, options))
                yield return Difference(x => x.Owner, other);
            if (AppRole != other.AppRole)
                yield return Difference("Application role", x => x.AppRole, other);
            if (AppRole && !Utils.IdenticalStrings(DefaultSchema, other.DefaultSchema, options))
                yield return Difference("Default schema", x => x.DefaultSchema, other);
            if (!options.AreAllEnabled(Options.IgnoreUsers) && !Utils.IdenticalStrings(MemberNamesText, other.MemberNamesText, options))
                yield return Difference("Members", x => x.MemberNamesText, other);
            if (!DatabaseLevelPermissions.Equals(other.DatabaseLevelPermissions, options))
                yield return Difference("Database permissions", x => x.DatabaseLevelPermissions.Count, other);

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in global::ZalriLio.DalbeBex.Engine.ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return AddContext(diff, other);
            }

            if (!options.AreAllEnabled(Options.IgnorePermissions))
            {
                foreach (var diff in Permissions.CompareWith(other.Permissions, context))
                    yield return AddContext(diff, other);
            }
            yield break;
        }

        private EqualityDifference Difference<T>(Expression<Func<Role, T>> expr, Role other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<Role, T>> expr, Role other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, Role other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Role", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            if (AppRole)
                return "CREATE APPLICATION ROLE " + Utils.EncloseInSquareBrackets(Name) +
                    (string.IsNullOrEmpty(DefaultSchema) ? string.Empty : " WITH DEFAULT_SCHEMA=" + Utils.EncloseInSquareBrackets(DefaultSchema));
            return "CREATE ROLE " + Utils.EncloseInSquareBrackets(Name) +
                (string.IsNullOrEmpty(Owner) ? string.Empty : "\r\nAUTHORIZATION " + Utils.EncloseInSquareBrackets(Owner));
        }

        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(this, GetCreateSql(options), options), BatchType.DataDefinition, ObjectType));
            sqlBuilder.AddErrorHandling(options);
            foreach (IOwner member in Members)
            {
                sqlBuilder.AddBatch(new ArbitrarySqlStatement("ALTER ROLE " + Utils.EncloseInSquareBrackets(Name) + " ADD MEMBER " +
                    Utils.EncloseInSquareBrackets(member.Name), BatchType.DataDefinition, ObjectType));
                sqlBuilder.AddErrorHandling(options);
            }
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(writer, options);
            regions.Add(new Region("Role", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
