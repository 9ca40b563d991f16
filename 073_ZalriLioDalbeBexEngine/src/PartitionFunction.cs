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
    /// A partition function: the input type and the boundary values that split rows into
    /// partitions.
    /// </summary>
    public sealed class PartitionFunction : ScriptableDatabaseObject, IPatchUpAfterDeserialization, ISqlComparable
    {
        internal PartitionFunction(bool caseSensitive)
        {
            CaseSensitive = caseSensitive;
            Parameters = new Parameters();
            Values = new object[0];
            DependentPartitionSchemes = new PartitionSchemes(caseSensitive);
            ExtendedProperties = new ExtendedProperties(caseSensitive);
        }

        /// <summary>
        /// Read order mirrors Serialize.
        /// </summary>
        internal PartitionFunction(NullableBinaryReader reader)
        {
            reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            OnRight = reader.ReadBoolean();
            Parameters = new Parameters(reader);
            int valueCount = reader.ReadInt32();
            Values = new object[valueCount];
            for (int i = 0; i < valueCount; i++)
                Values[i] = ReadValue(reader);
            DependentPartitionSchemes = new PartitionSchemes(CaseSensitive);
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
            writer.Write(OnRight);
            Parameters.Serialize(writer);
            writer.Write(Values.Length);
            foreach (var value in Values)
                WriteValue(writer, value);
            ExtendedProperties.Serialize(writer);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
            Parameters.PatchUpAfterDeserialization(database);
        }

        public override ObjectType ObjectType
        {
            get { return ObjectType.PartitionFunction; }
        }

        public bool OnRight { get; internal set; }

        public global::ZalriLio.DalbeBex.Engine.ExtendedProperties ExtendedProperties { get; private set; }

        /// <summary>
        /// The one input parameter (its type is the partitioning column's type).
        /// </summary>
        public Parameters Parameters { get; private set; }

        /// <summary>
        /// The boundary values in order, typed as the input type; null for a NULL boundary.
        /// </summary>
        public object[] Values { get; internal set; }

        /// <summary>
        /// The partition schemes built on this function, filled when schemes are read.
        /// </summary>
        public PartitionSchemes DependentPartitionSchemes { get; private set; }

        private string InputTypeText
        {
            get
            {
                if (Parameters.Count == 0)
                    return string.Empty;
                var p = Parameters[0];
                return p.FullyQualifiedTypeName + StoredProcedure.SizeSuffix(p);
            }
        }

        private string ValuesText
        {
            get { return string.Join(", ", Values.Select(SqlLiteral).ToArray()); }
        }

        private static string SqlLiteral(object value)
        {
            if (value == null)
                return "NULL";
            if (value is string)
                return "N'" + ((string)value).Replace("'", "''") + "'";
            if (value is DateTime)
                return "'" + ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fffffff", System.Globalization.CultureInfo.InvariantCulture) + "'";
            if (value is bool)
                return (bool)value ? "1" : "0";
            if (value is byte[])
                return SqlScriptsHelper.SQLBinary((byte[])value);
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static bool ValuesEqual(object[] first, object[] second)
        {
            if (first.Length != second.Length)
                return false;
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] is byte[] && second[i] is byte[])
                {
                    if (!new ByteArrayComparer().Equals((byte[])first[i], (byte[])second[i]))
                        return false;
                }
                else if (!Equals(first[i], second[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A value is written as its TypeCode and its invariant text; byte arrays as Object with
        /// their bytes.
        /// </summary>
        private static void WriteValue(NullableBinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write((int)TypeCode.Empty);
                return;
            }
            var bytes = value as byte[];
            if (bytes != null)
            {
                writer.Write((int)TypeCode.Object);
                writer.Write(bytes.Length);
                writer.Write(bytes);
                return;
            }
            var typeCode = Type.GetTypeCode(value.GetType());
            writer.Write((int)typeCode);
            writer.Write(typeCode == TypeCode.DateTime
                ? ((DateTime)value).ToBinary().ToString(System.Globalization.CultureInfo.InvariantCulture)
                : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        private static object ReadValue(NullableBinaryReader reader)
        {
            var typeCode = (TypeCode)reader.ReadInt32();
            switch (typeCode)
            {
                case TypeCode.Empty:
                    return null;
                case TypeCode.Object:
                    return reader.ReadBytes(reader.ReadInt32());
                case TypeCode.DateTime:
                    return DateTime.FromBinary(long.Parse(reader.ReadString(), System.Globalization.CultureInfo.InvariantCulture));
                default:
                    return Convert.ChangeType(reader.ReadString(), typeCode, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            var other = target as PartitionFunction;
            return other != null && !CompareWith(other, context).Any();
        }

        IEnumerable<EqualityDifference> ISqlComparable.CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            return CompareWith((PartitionFunction)obj, context);
        }

        internal IEnumerable<EqualityDifference> CompareWith(PartitionFunction other, ComparisonContext context)
        {
            var options = context.Options;
            if (OnRight != other.OnRight)
                yield return Difference("Range right", x => x.OnRight, other);
            if (!Parameters.Equals(other.Parameters, options))
                yield return Difference("Input type", x => x.InputTypeText, other);
            if (!ValuesEqual(Values, other.Values))
                yield return Difference("Boundary values", x => x.ValuesText, other);

            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in global::ZalriLio.DalbeBex.Engine.ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return AddContext(diff, other);
            }
            yield break;
        }

        private EqualityDifference Difference<T>(Expression<Func<PartitionFunction, T>> expr, PartitionFunction other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(expr, this, other), other);
        }

        private EqualityDifference Difference<T>(string name, Expression<Func<PartitionFunction, T>> expr, PartitionFunction other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, PartitionFunction other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Partition function", this, other);
        }

        /// <summary>
        /// The CREATE statement, with an existence test when the options ask for one.
        /// </summary>
        internal string GetCreateSql(Options options)
        {
            return "CREATE PARTITION FUNCTION " + FullyQualifiedName + " (" + InputTypeText + ")\r\nAS RANGE " +
                (OnRight ? "RIGHT" : "LEFT") + "\r\nFOR VALUES (" + ValuesText + ")";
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
            regions.Add(new Region("Partition function", writer.ToString()));
            ExtendedProperties.AddRegion(regions, options, targetFeatures);
            return regions;
        }
    }

    /// <summary>
    /// Collection of <see cref="PartitionFunction"/> objects
    /// </summary>
    public sealed class PartitionFunctions : SerializableDatabaseObjectCollection<PartitionFunction>, IPatchUpAfterDeserialization
    {
        internal PartitionFunctions(NullableBinaryReader reader) : base(reader) { }

        internal PartitionFunctions(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(PartitionFunction value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override PartitionFunction DeserializeItem(NullableBinaryReader reader)
        {
            return new PartitionFunction(reader);
        }

        /// <summary>
        /// Each item is patched before the collection rebuilds its keys.
        /// </summary>
        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (var value in this)
                value.PatchUpAfterDeserialization(database);
            PatchUpAfterDeserialization();
        }
    }
}
