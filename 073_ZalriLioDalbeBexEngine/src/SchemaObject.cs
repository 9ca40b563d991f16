using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object with an id in sys.objects (its object_id).
    /// </summary>
    public interface ISysobjectIdentifiable : IDatabaseObject
    {
        int SysobjectID { get; }
    }

    /// <summary>
    /// An object that may be one SQL Server itself creates (such as the dbo schema or the public
    /// role) rather than one the user made.
    /// </summary>
    public interface IIsSystemObject
    {
        bool IsSystemObject { get; }
    }

    /// <summary>
    /// An object that lives in a schema, so that its full name is [schema].[name].
    /// </summary>
    public abstract class SchemaObject : ScriptableDatabaseObject
    {
        internal SchemaObject()
        {
        }

        public override string FullyQualifiedName => Utils.BuildFullyQualifiedName(Owner, Name);

        /// <summary>
        /// The object's id in sys.objects when it was read from a server; made up for objects read
        /// from scripts.
        /// </summary>
        public int SysobjectID
        {
            get { return ID; }
            internal set { ID = value; }
        }

        public ExtendedProperties ExtendedProperties { get; protected internal set; }
    }

    /// <summary>
    /// A schema: a namespace for objects, owned by a user or a role.
    /// </summary>
    public sealed class Schema : DatabaseObjectWithAuthorization, IOwner, IHasPermissions, IIsSystemObject, Model.ISqlComparable
    {
        private static readonly string[] s_SystemSchemas =
        {
            "dbo", "guest", "INFORMATION_SCHEMA", "sys", "db_owner", "db_accessadmin", "db_securityadmin",
            "db_ddladmin", "db_backupoperator", "db_datareader", "db_datawriter", "db_denydatareader", "db_denydatawriter"
        };

        internal Schema(string name, bool caseSensitive, Database database)
        {
            Name = name;
            CaseSensitive = caseSensitive;
            Database = database;
            Permissions = new Permissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        internal Schema(NullableBinaryReader reader)
        {
            Name = reader.ReadString();
            Owner = reader.ReadString();
            Permissions = new Permissions(reader);
            ExtendedProperties = new ExtendedProperties(reader);
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            ScriptSourceAuthorization = ScriptSourceFromSnapshot.Deserialize(reader);
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            writer.Write(Name);
            writer.Write(Owner);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSourceAuthorization);
        }

        internal void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType => ObjectType.Schema;

        public override string AlterAuthorizationClassType => "SCHEMA";

        public Permissions Permissions { get; private set; }

        public ExtendedProperties ExtendedProperties { get; private set; }

        public bool IsSystemObject => s_SystemSchemas.Contains(Name, Utils.GetStringComparer(false));

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var schema = target as Schema;
            return schema != null && !CompareWith(schema, context).Any();
        }

        IEnumerable<EqualityDifference> Model.ISqlComparable.CompareWith(Model.ISqlComparable target, ComparisonContext context)
        {
            return CompareWith((Schema)target, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(Schema target, ComparisonContext context)
        {
            var options = context.Options;
            if (!Utils.IdenticalStrings(Name, target.Name, options))
                yield return new EqualityDifference("Name", Name, target.Name).AddContext("Schema", Name, target.Name);
            if (!options.AreAllEnabled(Options.IgnoreOwners) && !Utils.IdenticalStrings(Owner, target.Owner, options))
                yield return new EqualityDifference("Owner", Owner, target.Owner).AddContext("Schema", Name, target.Name);
            foreach (var difference in Permissions.CompareWith(target.Permissions, context))
                yield return difference.AddContext("Schema", Name, target.Name);
            foreach (var difference in ExtendedProperties.CompareWith(ExtendedProperties, target.ExtendedProperties, context))
                yield return difference.AddContext("Schema", Name, target.Name);
        }

        /// <summary>
        /// CREATE SCHEMA, with its owner unless the options leave owners out.
        /// </summary>
        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            var sql = new StringBuilder("CREATE SCHEMA ");
            sql.Append(FullyQualifiedName);
            if (!string.IsNullOrEmpty(Owner) && !options.AreAllEnabled(Options.IgnoreOwners))
            {
                sql.Append(" AUTHORIZATION ");
                sql.Append(Utils.EncloseInSquareBrackets(Owner));
            }
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(sql.ToString(), BatchType.DataDefinition, ObjectType));
            sqlBuilder.AddErrorHandling(options);
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(writer, options);
            regions.Add(new Region("Schema", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
