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
    /// A database user: a SQL or Windows login mapped into the database, or a user for a
    /// certificate or asymmetric key.
    /// </summary>
    public sealed class User : ScriptableDatabaseObject, IPatchUpAfterDeserialization, ISqlComparable, IOwner, IHasPermissions
    {
        internal User(string name, bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Name = name;
            UserType = UserType.SqlUser;
            DatabaseLevelPermissions = new DatabaseLevelPermissions();
            ExtendedProperties = new ExtendedProperties(caseSensitive);
            Permissions = new Permissions(this);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal User(NullableBinaryReader reader)
        {
            var version = reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            UserType = (UserType)reader.ReadInt32();
            LoginName = reader.ReadString();
            DefaultSchema = reader.ReadString();
            AsymmetricKey = reader.ReadString();
            Certificate = reader.ReadString();
            DatabaseLevelPermissions = new DatabaseLevelPermissions(reader);
            ExtendedProperties = new ExtendedProperties(reader);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            // The permissions on the user are in snapshots from 13.33 on.
            Permissions = version >= 13.33f ? new Permissions(reader) : new Permissions(this);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(13.33f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(CaseSensitive);
            writer.Write((int)UserType);
            writer.Write(LoginName);
            writer.Write(DefaultSchema);
            writer.Write(AsymmetricKey);
            writer.Write(Certificate);
            DatabaseLevelPermissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            Permissions.Serialize(writer);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.User; }
        }

        public UserType UserType { get; internal set; }

        public string LoginName { get; internal set; }

        public string DefaultSchema { get; internal set; }

        public string AsymmetricKey { get; internal set; }

        public string Certificate { get; internal set; }

        /// <summary>
        /// Principals are named without brackets (DATABASE_PRINCIPAL_ID(N'name'), users["name"]).
        /// </summary>
        public override string FullyQualifiedName
        {
            get { return Name; }
        }

        public global::ZalriLio.DalbeBex.Engine.ExtendedProperties ExtendedProperties { get; private set; }

        public DatabaseLevelPermissions DatabaseLevelPermissions { get; private set; }

        /// <summary>
        /// The permissions granted on the user (IMPERSONATE, ALTER, CONTROL, VIEW DEFINITION).
        /// </summary>
        public Permissions Permissions { get; private set; }

        /// <summary>
        /// Where the CREATE LOGIN for the user's login was read in scripts.
        /// </summary>
        public ScriptSource ScriptSourceCreateLogin { get; internal set; }

        /// <summary>
        /// The CREATE USER statement; with ifNotExists, it runs only when the user is missing.
        /// </summary>
        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options, bool ifNotExists)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("CREATE USER " + Utils.EncloseInSquareBrackets(Name));
            switch (UserType)
            {
                case UserType.CertificateUser:
                    sb.Append(" FOR CERTIFICATE " + Utils.EncloseInSquareBrackets(Certificate));
                    break;
                case UserType.AsymmetricKeyUser:
                    sb.Append(" FOR ASYMMETRIC KEY " + Utils.EncloseInSquareBrackets(AsymmetricKey));
                    break;
                default:
                    if (!string.IsNullOrEmpty(LoginName))
                        sb.Append(" FOR LOGIN " + Utils.EncloseInSquareBrackets(LoginName));
                    else
                        sb.Append(" WITHOUT LOGIN");
                    break;
            }
            if (!string.IsNullOrEmpty(DefaultSchema) && (UserType == UserType.SqlUser || UserType == UserType.WindowsUser))
                sb.Append(" WITH DEFAULT_SCHEMA=" + Utils.EncloseInSquareBrackets(DefaultSchema));
            var sql = sb.ToString();
            if (ifNotExists)
                sql = ExistenceChecker.AddCreateTestIfNeeded(this, sql, options);
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(sql, BatchType.DataDefinition, ObjectType));
            sqlBuilder.AddErrorHandling(options);
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(writer, options, true);
            DatabaseLevelPermissions.GetSQL(this, writer, options, true);
            regions.Add(new Region("User", writer.ToString()));
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as User;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((User)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(User other, ComparisonContext context)
        {
            var options = context.Options;
            if (UserType != other.UserType)
                yield return Difference("User type", x => x.UserType, other);
            if (!Utils.IdenticalStrings(LoginName, other.LoginName, options))
                yield return Difference("Login", x => x.LoginName, other);
            if (!Utils.IdenticalStrings(DefaultSchema, other.DefaultSchema, options))
                yield return Difference("Default schema", x => x.DefaultSchema, other);
            if (!Utils.IdenticalStrings(AsymmetricKey, other.AsymmetricKey, options))
                yield return Difference("Asymmetric key", x => x.AsymmetricKey, other);
            if (!Utils.IdenticalStrings(Certificate, other.Certificate, options))
                yield return Difference(x => x.Certificate, other);
            if (!DatabaseLevelPermissions.Equals(other.DatabaseLevelPermissions, options))
                yield return Difference("Database permissions", x => x.DatabaseLevelPermissions.Count, other);

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in global::ZalriLio.DalbeBex.Engine.ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return AddContext(diff, other);
            }
            yield break;
        }

        private EqualityDifference Difference<T>(Expression<Func<User, T>> expr, User other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<User, T>> expr, User other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, User other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "User", this, other);
        }
    }
}
