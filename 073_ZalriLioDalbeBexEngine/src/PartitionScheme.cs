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
    /// A partition scheme: the filegroup each partition of its partition function goes to.
    /// </summary>
    public sealed class PartitionScheme : ScriptableDatabaseObject, IPatchUpAfterDeserialization, ISqlComparable
    {
        internal PartitionScheme(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            FileGroups = new List<string>();
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal PartitionScheme(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            FunctionFromDeserialization = reader.ReadString();
            AllPartitionsSpecified = reader.ReadBoolean();
            int fileGroupCount = reader.ReadInt32();
            FileGroups = new List<string>(fileGroupCount);
            for (int i = 0; i < fileGroupCount; i++)
                FileGroups.Add(reader.ReadString());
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
            writer.Write(Function != null ? Function.FullyQualifiedName : FunctionFromDeserialization);
            writer.Write(AllPartitionsSpecified);
            writer.Write(FileGroups.Count);
            foreach (var fileGroup in FileGroups)
                writer.Write(fileGroup);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
            if (FunctionFromDeserialization != null && database.PartitionFunctions != null)
            {
                Function = database.PartitionFunctions[FunctionFromDeserialization];
                if (Function != null)
                {
                    Function.DependentPartitionSchemes.AddIfNotExists(this);
                    FunctionFromDeserialization = null;
                }
            }
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.PartitionScheme; }
        }

        public PartitionFunction Function { get; internal set; }
        internal string FunctionFromDeserialization { get; set; }

        public bool AllPartitionsSpecified { get; internal set; }

        public global::ZalriLio.DalbeBex.Engine.ExtendedProperties ExtendedProperties { get; private set; }

        /// <summary>
        /// The filegroups in partition order.
        /// </summary>
        public List<string> FileGroups { get; private set; }

        internal string FunctionName
        {
            get { return Function != null ? Function.FullyQualifiedName : FunctionFromDeserialization; }
        }

        private string FileGroupsText
        {
            get { return string.Join(", ", FileGroups.Select(Utils.EncloseInSquareBrackets).ToArray()); }
        }

        private bool FileGroupsEqual(PartitionScheme other, Options options)
        {
            if (FileGroups.Count != other.FileGroups.Count)
                return false;
            for (int i = 0; i < FileGroups.Count; i++)
            {
                if (!Utils.IdenticalStrings(FileGroups[i], other.FileGroups[i], options))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// ALTER PARTITION SCHEME can only name the next filegroup: the target can become this
        /// scheme by alter when it uses the same function and its filegroups are a prefix of
        /// these, at most one shorter.
        /// </summary>
        internal bool CanUseAlter(PartitionScheme target, Options options)
        {
            if (target == null || !Utils.IdenticalStrings(FunctionName, target.FunctionName, options))
                return false;
            if (target.FileGroups.Count > FileGroups.Count || FileGroups.Count - target.FileGroups.Count > 1)
                return false;
            for (int i = 0; i < target.FileGroups.Count; i++)
            {
                if (!Utils.IdenticalStrings(FileGroups[i], target.FileGroups[i], options))
                    return false;
            }
            return true;
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as PartitionScheme;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((PartitionScheme)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(PartitionScheme other, ComparisonContext context)
        {
            var options = context.Options;
            if (!Utils.IdenticalStrings(FunctionName, other.FunctionName, options))
                yield return Difference("Partition function", x => x.FunctionName, other);
            if (!options.AreAllEnabled(Options.IgnoreFileGroups) && !FileGroupsEqual(other, options))
                yield return Difference("Filegroups", x => x.FileGroupsText, other);

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in global::ZalriLio.DalbeBex.Engine.ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return AddContext(diff, other);
            }
            yield break;
        }

        private EqualityDifference Difference<T>(Expression<Func<PartitionScheme, T>> expr, PartitionScheme other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<PartitionScheme, T>> expr, PartitionScheme other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, PartitionScheme other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Partition scheme", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            return "CREATE PARTITION SCHEME " + FullyQualifiedName + "\r\nAS PARTITION " + FunctionName +
                "\r\n" + (AllPartitionsSpecified ? "ALL " : string.Empty) + "TO (" + FileGroupsText + ")";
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
            regions.Add(new Region("Partition scheme", writer.ToString()));
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }
}
