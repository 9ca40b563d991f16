/*
 * Models a SQL Server sequence so it can be read from and written to a binary snapshot, compared
 * with another sequence, and scripted as CREATE SQL. Settings a sequence did not specify are kept
 * as null backing fields, and the public getters fill in defaults for them, some of which come
 * from the type table in DefaultValueForType. The snapshot constructor must be followed by
 * PatchUpAfterDeserialization before comparing, because CompareWith reads the other sequence's
 * Database. Serialize writes fields in exactly the order the snapshot constructor reads them, so
 * the two methods must change together.
 */
using System.Data.SqlTypes;
using System.Linq.Expressions;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A representation of a SQL Sequence
    /// </summary>
    public class Sequence : SchemaObjectWithAuthorization, ISysobjectIdentifiable, ICanExistenceCheck, IPatchUpAfterDeserialization, Model.ISqlComparable
    {
        #region Constructors
        /// <summary>
        /// Creats a new instance of <see cref="Sequence"/>
        /// </summary>
        public Sequence(bool caseSensitive)
        {
            // The ExtendedProperties and Permissions collections are created here and owned by
            // this sequence; Permissions keeps a reference back to it.
            CaseSensitive = caseSensitive;
            ExtendedProperties = new ExtendedProperties(caseSensitive);
            Permissions = new Permissions(this);
        }

        /// <summary>
        /// Creats a new instance of <see cref="Sequence"/> from the snapshot
        /// </summary>
        public Sequence(NullableBinaryReader reader)
        {
            // Permissions and ExtendedProperties come before the format number because Serialize
            // writes them first. Database stays unset until PatchUpAfterDeserialization runs.
            Permissions = new Permissions(reader);
            ExtendedProperties = new ExtendedProperties(reader);
            var version = reader.ReadSingle();
            Name = reader.ReadString();
            Owner = reader.ReadString();
            ID = reader.ReadInt32();
            SysobjectID = reader.ReadInt32();
            CaseSensitive = reader.ReadCaseSensitivityBoolean();
            // Snapshots with a format number below 11.2 store the four range values as Int64.
            // Later snapshots store them as strings that SqlDecimal.Parse reads back.
            if (version < 11.2f)
            {
                Start = reader.ReadInt64();
                Increment = reader.ReadInt64();
                MinValue = reader.ReadInt64();
                MaxValue = reader.ReadInt64();
            }
            else
            {
                Start = SqlDecimal.Parse(reader.ReadString());
                Increment = SqlDecimal.Parse(reader.ReadString());
                MinValue = SqlDecimal.Parse(reader.ReadString());
                MaxValue = SqlDecimal.Parse(reader.ReadString());
            }
            IsCycling = reader.ReadBoolean();
            IsCached = reader.ReadBoolean();
            int cacheSize = reader.ReadInt32();
            // A negative stored size means there was no cache size, because Serialize writes null
            // as -1.
            CacheSize = cacheSize >= 0 ? cacheSize : (int?) null;
            TypeName = reader.ReadString();
            TypeSchemaName = reader.ReadString();
            Precision = reader.ReadByte();
            Scale = reader.ReadByte();
            // The same format split as the range values: Int64 below 11.2, otherwise a parsed
            // string.
            if (version < 11.2f)
            {
                CurrentValue = reader.ReadInt64();
            }
            else
            {
                CurrentValue = SqlDecimal.Parse(reader.ReadString());
            }
            IsExhausted = reader.ReadBoolean();
            Authorization = reader.ReadString();
            // Script-source information is present only in snapshots with a format number of 11.45
            // or higher.
            if (version >= 11.45f)
            {
                DeserializeScriptSources(reader);
            }
        }

        /// <summary>
        /// Reads the two script sources in the same order SerializeScriptInfos writes them.
        /// </summary>
        private void DeserializeScriptSources(NullableBinaryReader reader)
        {
            ScriptSource = ScriptSourceFromSnapshot.Deserialize(reader);
            ScriptSourceAuthorization = ScriptSourceFromSnapshot.Deserialize(reader);
        }
        #endregion

        /// <summary>
        /// Links the deserialized sequence to its owning database and re-attaches the permissions
        /// and extended properties. CompareWith needs Database to be set.
        /// </summary>
        public void PatchUpAfterDeserialization(Database database)
        {
            Database = database;
            Permissions.PatchUpAfterDeserialization(this);
            ((IPatchUpAfterDeserialization)ExtendedProperties).PatchUpAfterDeserialization(database);
        }

        #region Serialization

        /// <summary>
        /// Always writes format number 13.32, so the string form of the decimal values and the
        /// script sources are always written. Values go through the public getters, so any defaults
        /// they resolve are stored as explicit values.
        /// </summary>
        internal void Serialize(NullableBinaryWriter writer)
        {
            Permissions.Serialize(writer);
            ExtendedProperties.Serialize(writer);
            writer.Write(13.32f);
            writer.Write(Name);
            writer.Write(Owner);
            writer.Write(ID);
            writer.Write(SysobjectID);
            writer.Write(CaseSensitive);
            writer.Write(Start.ToString());
            writer.Write(Increment.ToString());
            writer.Write(MinValue.ToString());
            writer.Write(MaxValue.ToString());
            writer.Write(IsCycling);
            writer.Write(IsCached);
            // A null cache size becomes -1, which the reader turns back into null.
            writer.Write(CacheSize ?? -1);
            writer.Write(TypeName);
            writer.Write(TypeSchemaName);
            writer.Write(Precision);
            writer.Write(Scale);
            writer.Write(CurrentValue.ToString());
            writer.Write(IsExhausted);
            writer.Write(Authorization);
            SerializeScriptInfos(writer);
        }

        /// <summary>
        /// Must match DeserializeScriptSources: the object's script source first, then the
        /// authorization one.
        /// </summary>
        private void SerializeScriptInfos(NullableBinaryWriter writer)
        {
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSource);
            ScriptSourceToSnapshot.SerializeScriptSource(writer, ScriptSourceAuthorization);
        }

        #endregion

        public override ObjectType ObjectType
        {
            get { return ObjectType.Sequence; }
        }

        /// <summary>
        /// An equality check that doesn't return information about what was different.
        /// </summary>
        public override bool Equals(IDatabaseObject target, ComparisonContext context)
        {
            // Returns false for anything that is not a Sequence. Any() stops at the first
            // difference, so the lazy comparison does no further work.
            var otherSequence = target as Sequence;
            return otherSequence != null && !CompareWith(otherSequence, context).Any();
        }

        IEnumerable<EqualityDifference> Model.ISqlComparable.CompareWith(Model.ISqlComparable obj,
            ComparisonContext context)
        {
            // The cast throws if obj is not a Sequence.
            return CompareWith((Sequence) obj, context);
        }

        /// <summary>
        /// Checks if two sequences have different definitions and then lists the differences if they are.
        /// </summary>
        public IEnumerable<EqualityDifference> CompareWith(Sequence other, ComparisonContext context)
        {
            // Yields differences lazily. Range, cycling and type values are compared after default
            // resolution, so an unset Increment equals an explicit 1.
            var options = context.Options;
            var features = other.Database.GetSupportedFeatures();

            // An authorization mismatch is reported only when IgnoreSchemaObjectAuthorization is
            // not enabled.
            if (!AuthorizationEquals(other, options))
            {
                if (!options.AreAnyEnabled(Options.IgnoreSchemaObjectAuthorization))
                    yield return Difference(x => x.Authorization, other);
            }

            if (!Start.Equals(other.Start))
                yield return Difference(x => x.Start, other);
            if (!Increment.Equals(other.Increment))
                yield return Difference(x => x.Increment, other);
            if (!MinValue.Equals(other.MinValue))
                yield return Difference("Minimum value", x => x.MinValue, other);
            if (!MaxValue.Equals(other.MaxValue))
                yield return Difference("Maximum value", x => x.MaxValue, other);
            if (IsCycling != other.IsCycling)
                yield return Difference("Is cycling", x => x.IsCycling, other);
            if (IsCached != other.IsCached)
                yield return Difference("Is cached", x => x.IsCached, other);
            // Cache size is compared only when this sequence is cached, so differing sizes on
            // uncached sequences are not reported.
            if (IsCached && CacheSize != other.CacheSize)
                yield return Difference("Cache size", x => x.CacheSize, other);
            // Type names are compared with the string rules taken from options.
            if (!Utils.IdenticalStrings(TypeName, other.TypeName, options))
                yield return Difference("Type name", x => x.TypeName, other);
            if (!Utils.IdenticalStrings(TypeSchemaName, other.TypeSchemaName, options))
                yield return Difference("Type schema name", x => x.TypeSchemaName, other);
            if (Precision != other.Precision)
                yield return Difference(x => x.Precision, other);
            if (Scale != other.Scale)
                yield return Difference(x => x.Scale, other);

            // Extended properties are skipped only when AreAllEnabled holds for
            // IgnoreExtendedProperties. Permissions below are compared in every case.
            if (!options.AreAllEnabled(Options.IgnoreExtendedProperties))
            {
                foreach (var diff in ExtendedProperties.CompareWith(ExtendedProperties, other.ExtendedProperties, context))
                    yield return EqualityDifferenceFactory.AddContext(diff, this, other);
            }

            foreach (var diff in Permissions.CompareWith(other.Permissions, context))
                yield return EqualityDifferenceFactory.AddContext(diff, this, other);
        }

        #region CompareWith utils

        /// <summary>
        /// Builds a difference labelled from the property expression and adds the two sequences as
        /// context.
        /// </summary>
        private EqualityDifference Difference<T>(Expression<Func<Sequence, T>> propertyAccessorExpression,
            Sequence other)
        {
            return
                EqualityDifferenceFactory.AddContext(
                    EqualityDifferenceFactory.Difference(propertyAccessorExpression, this, other), this, other);
        }

        /// <summary>
        /// Builds a difference with an explicit display name, such as "Minimum value", and tags it
        /// with the "Sequence" label.
        /// </summary>
        private EqualityDifference Difference<T>(string name, Expression<Func<Sequence, T>> expr, Sequence other)
        {
            return AddContext(EqualityDifferenceFactory.Difference(name, expr, this, other), other);
        }

        private EqualityDifference AddContext(EqualityDifference diff, Sequence other)
        {
            return EqualityDifferenceFactory.AddContext(diff, "Sequence", this, other);
        }
        #endregion

        /// <summary>
        /// True when the value type changes (its name, schema or precision). Scale and the range
        /// settings are not checked here.
        /// </summary>
        internal bool NeedsRecreate(Sequence other, Options options)
        {
            return !Utils.IdenticalStrings(TypeName, other.TypeName, options) ||
                !Utils.IdenticalStrings(TypeSchemaName, other.TypeSchemaName, options) ||
                Precision != other.Precision;
        }

        /// <summary>
        /// The "Sequence" region holds the CREATE batch plus the authorization SQL, and is added
        /// only if that text is non-empty. Its text is taken before the permissions call. The
        /// builder is then cleared before extended properties add their own region.
        /// </summary>
        public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options,
            IFeatureChecker targetFeatures)
        {
            var regions = new Regions();
            var sqlSection = new StringWriter(options, targetFeatures, sqlSetOptions);
            GetSql(sqlSection, options);
            GetAlterAuthSql(sqlSection, options);
            if (sqlSection.Length != 0) regions.Add(new Region("Sequence", sqlSection.ToString()));
            Permissions.ScriptObjectPermissions(sqlSection, regions, options, targetFeatures);
            sqlSection.Length = 0;
            ExtendedProperties.AddRegion(regions, options, targetFeatures, null);
            return regions;
        }

        /// <summary>
        /// Adds one CREATE SEQUENCE batch built from this sequence, followed by the error-handling
        /// code chosen by options.
        /// </summary>
        internal void GetSql(ISqlSectionBuilder sqlBuilder, Options options)
        {
            sqlBuilder.AddBatch(new CreateSequenceStatement(this, options));
            sqlBuilder.AddErrorHandling(options);
        }

        /// <summary>
        /// The member order gives the index into each row of DefaultValueForType: MinValue 0,
        /// MaxValue 1, Scale 2, Precision 3.
        /// </summary>
        private enum ValueType
        {
            MinValue,
            MaxValue,
            Scale,
            Precision,
        }

        /// <summary>
        /// Looks up the type name case-insensitively and returns the column chosen by valueType.
        /// For example, ("INT", MaxValue) gives index 1 and returns 2147483647. Any name not in the
        /// table, such as a user-defined type, throws.
        /// </summary>
        private static long DefaultValueForType(string type, ValueType valueType)
        {
            var minMaxPrecisionAndScale = new Dictionary<string, long[]>
            {
                { "tinyint", new long[] { 0, 255, SqlType.Byte.DefaultScale(), SqlType.Byte.DefaultPrecision() } },
                { "smallint", new long[] { -32768, 32767, SqlType.Integer16.DefaultScale(), SqlType.Integer16.DefaultPrecision() } },
                { "int", new long[] { -2147483648, 2147483647, SqlType.Integer32.DefaultScale(), SqlType.Integer32.DefaultPrecision() } },
                { "bigint", new long[] { long.MinValue, long.MaxValue, SqlType.Integer64.DefaultScale(), SqlType.Integer64.DefaultPrecision() } },
                { "numeric", new long[] { -999999999999999999L, 999999999999999999L, SqlType.Decimal.DefaultScale(), SqlType.Decimal.DefaultPrecision() } },
                { "decimal", new long[] { -999999999999999999L, 999999999999999999L, SqlType.Decimal.DefaultScale(), SqlType.Decimal.DefaultPrecision() } }
            };

            long[] minMaxAndPrecision;
            if (minMaxPrecisionAndScale.TryGetValue(type.ToLower(), out minMaxAndPrecision))
                return minMaxAndPrecision[(int)valueType];

            throw new DalbeBexException("Sequences with user-defined types are not supported from script folders.");
        }

        /// <summary>
        /// When Start is unset, an ascending sequence starts at MinValue and a descending one at
        /// MaxValue. For example, an int type with no increment has Increment 1, so Start is
        /// -2147483648.
        /// </summary>
        public SqlDecimal Start
        {
            get { return m_Start ?? (Increment > 0 ? MinValue : MaxValue); }
            internal set { m_Start = value; }
        }

        public SqlDecimal Increment
        {
            // An unset increment defaults to 1.
            get { return m_Increment ?? 1L; }
            internal set { m_Increment = value; }
        }

        public SqlDecimal MinValue
        {
            // An unset bound falls back to the type's range from DefaultValueForType, which throws
            // for type names outside its table.
            get { return m_MinValue ?? DefaultValueForType(TypeName, ValueType.MinValue); }
            internal set { m_MinValue = value; }
        }

        public SqlDecimal MaxValue
        {
            get { return m_MaxValue ?? DefaultValueForType(TypeName, ValueType.MaxValue); }
            internal set { m_MaxValue = value; }
        }

        public bool IsCycling
        {
            get { return m_IsCycling ?? false; }
            internal set { m_IsCycling = value; }
        }

        public bool IsCached
        {
            // Caching defaults to on when not specified.
            get { return m_IsCached ?? true; }
            internal set { m_IsCached = value; }
        }

        public int? CacheSize { get; internal set; }

        /// <summary>
        /// An unset type name is treated as bigint, which also decides the default range, precision
        /// and scale.
        /// </summary>
        public string TypeName
        {
            get { return m_TypeName ?? "bigint"; }
            internal set { m_TypeName = value; }
        }

        /// <summary>
        /// Returns the TypeName attribute, along with the scale and precision (the numeric types can be 
        /// parameterized with these two values).
        /// </summary>
        public string TypeNameWithScaleAndPrecision
        {
            // Only numeric and decimal (in any letter case) get the suffix, and TypeName keeps its
            // original case. For example, numeric with precision 10 and scale 2 gives
            // "numeric(10,2)".
            get
            {
                var typeName = TypeName.ToLower();
                if (typeName == "numeric" || typeName == "decimal")
                    return TypeName + "(" + Precision + "," + Scale + ")";
                return TypeName;
            }
        }

        public string TypeSchemaName
        {
            // An unset type schema defaults to sys.
            get { return m_TypeSchemaName ?? "sys"; }
            internal set { m_TypeSchemaName = value; }
        }

        public byte Precision
        {
            // An unset precision or scale comes from the type table and is narrowed to a byte.
            get { return m_Precision ?? (byte)DefaultValueForType(TypeName, ValueType.Precision); }
            internal set { m_Precision = value; }
        }

        public byte Scale
        {
            get { return m_Scale ?? (byte)DefaultValueForType(TypeName, ValueType.Scale); }
            internal set { m_Scale = value; }
        }

        public SqlDecimal CurrentValue
        {
            // An unset current value is reported as the resolved Start.
            get { return m_CurrentValue ?? Start; }
            internal set { m_CurrentValue = value; }
        }

        public bool IsExhausted
        {
            get { return m_IsExhausted ?? false; }
            internal set { m_IsExhausted = value; }
        }

        public int SysobjectID { get; internal set; }

        /// <summary>
        /// Null in any of these backing fields means the value was not specified. The matching
        /// getter then supplies the default, so code that needs to tell "unset" from "default" must
        /// read the fields.
        /// </summary>
        private SqlDecimal? m_Start;
        private SqlDecimal? m_Increment;
        private SqlDecimal? m_MinValue;
        private SqlDecimal? m_MaxValue;
        private bool? m_IsCycling;
        private bool? m_IsCached;
        private string m_TypeName;
        private string m_TypeSchemaName;
        private byte? m_Precision;
        private byte? m_Scale;
        private SqlDecimal? m_CurrentValue;
        private bool? m_IsExhausted;
    }
}
