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
    /// A CLR assembly in the database: its files (bytes kept in the database's assembly store),
    /// permission set and identity.
    /// </summary>
    public sealed class ClrAssembly : DatabaseObjectWithAuthorizationAndExtendedProperties, IPatchUpAfterDeserialization, ISqlComparable
    {
        internal ClrAssembly(int id, bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            ID = id;
            Files = new ClrFiles();
            Visibility = true;
            PermissionSet = PermissionSet.SAFE;
            Permissions = new Permissions(this);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal ClrAssembly(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            PermissionSet = (PermissionSet)reader.ReadInt32();
            CLRName = reader.ReadString();
            Visibility = reader.ReadBoolean();
            StrongName = reader.ReadString();
            MvID = new Guid(reader.ReadString());
            Files = new ClrFiles(reader);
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
            writer.Write((int)PermissionSet);
            writer.Write(CLRName);
            writer.Write(Visibility);
            writer.Write(StrongName);
            writer.Write(MvID.ToString());
            Files.Serialize(writer);
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
            Files.PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.ClrAssembly; }
        }

        public override string AlterAuthorizationClassType
        {
            get { return "ASSEMBLY"; }
        }

        public PermissionSet PermissionSet { get; internal set; }

        public string CLRName { get; internal set; }

        public bool Visibility { get; internal set; }

        public string StrongName { get; internal set; }

        /// <summary>
        /// The module version id of the primary file: changes with every build.
        /// </summary>
        public Guid MvID { get; internal set; }

        /// <summary>
        /// The primary file first, then the added files by name.
        /// </summary>
        public ClrFiles Files { get; private set; }

        /// <summary>
        /// Set while deploying when the assembly has to be dropped and created again.
        /// </summary>
        public bool MustBeRebuilt { get; internal set; }

        /// <summary>
        /// Where ALTER ASSEMBLY ... WITH VISIBILITY was read in scripts.
        /// </summary>
        public ScriptSource ScriptSourceVisibility { get; internal set; }

        private string FileNamesText
        {
            get { return string.Join(", ", Files.Select(f => f.Name).ToArray()); }
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as ClrAssembly;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((ClrAssembly)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(ClrAssembly other, ComparisonContext context)
        {
            var options = context.Options;
            if (!options.AreAllEnabled(Options.IgnoreOwners) && !Utils.IdenticalStrings(Owner, other.Owner, options))
                yield return Difference(x => x.Owner, other);
            if (PermissionSet != other.PermissionSet)
                yield return Difference("Permission set", x => x.PermissionSet, other);
            if (Visibility != other.Visibility)
                yield return Difference(x => x.Visibility, other);
            if (MvID != other.MvID)
                yield return Difference("Module version", x => x.MvID, other);
            if (!string.Equals(FileNamesText, other.FileNamesText, StringComparison.OrdinalIgnoreCase))
                yield return Difference("Files", x => x.FileNamesText, other);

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

        private EqualityDifference Difference<T>(Expression<Func<ClrAssembly, T>> expr, ClrAssembly other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<ClrAssembly, T>> expr, ClrAssembly other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, ClrAssembly other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Assembly", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        /// <summary>
        /// The EXTERNAL NAME of a CLR type: the assembly (or, before it is linked, its name from
        /// the snapshot) and the class, as the CLR modules write it.
        /// </summary>
        internal static string BuildClassMethodReference(ClrAssembly assembly, string assemblyNameFromSerialization, string assemblyClass)
        {
            return (assembly != null ? assembly.FullyQualifiedName : assemblyNameFromSerialization) + "." + Utils.EncloseInSquareBrackets(assemblyClass);
        }

        internal string GetCreateSql(Options options)
        {
            var primary = Files.FirstOrDefault();
            var sb = new System.Text.StringBuilder();
            sb.Append("CREATE ASSEMBLY " + FullyQualifiedName);
            if (!string.IsNullOrEmpty(Owner))
                sb.Append("\r\nAUTHORIZATION " + Utils.EncloseInSquareBrackets(Owner));
            sb.Append("\r\nFROM ");
            if (primary != null && primary.Contents != null)
                SqlScriptsHelper.SQLBinaryWithLinebreaks(primary.Contents, sb);
            else
                sb.Append("0x");
            sb.Append("\r\nWITH PERMISSION_SET=" + PermissionSet);
            return sb.ToString();
        }

        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddCreateTestIfNeeded(this, GetCreateSql(options), options), BatchType.DataDefinition, ObjectType));
            sqlBuilder.AddErrorHandling(options);
        }

        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var writer = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(writer, options);
            regions.Add(new Region("Assembly", writer.ToString()));
            Permissions.ScriptObjectPermissions(writer, regions, options, targetFeatures);
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
